/*
 * An empty component that the game scene places on the canvas.
 */
using UnityEngine;

public class StatisticBox : MonoBehaviour
{
}
