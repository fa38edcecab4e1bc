using UnityEngine;

/// <summary>
/// Mission points are its children, named by number: "16" for p16.
/// </summary>
public class MissionaPoints : MonoBehaviour
{
    public Transform this[string key]
    {
        get { return transform.Find(key); }
    }
}
