/*
 * An empty component that the game scene attaches and stores on the task controller.
 */
using UnityEngine;

public class MissionParseKeyValuePairs : MonoBehaviour
{
}
