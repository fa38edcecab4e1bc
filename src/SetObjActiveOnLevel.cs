using System.Linq;
using UnityEngine;

/// <summary>
/// Holds a group of objects per mission number and keeps only the current mission's active.
/// </summary>
public class SetObjActiveOnLevel : MonoBehaviour
{
    public GameObject[] levels;
    public float radius;

    void Start()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i] != null)
                levels[i].SetActive(i == StaticData.MissionLevel);
        }
    }

    /// <summary>
    /// Inactive creatures count too, since SetTask asks before Start has activated the group.
    /// </summary>
    public Transform FindInMissiongOjectsNPCWithKey(string key)
    {
        Transform group = GetPointTarget(StaticData.MissionLevel);
        if (group == null)
            return null;
        NPCBehaviour npc = group.GetComponentsInChildren<NPCBehaviour>(true).FirstOrDefault(x => x.isQuest && x.task_keys.Contains(key));
        return npc == null ? null : npc.transform;
    }

    public float GetRadius()
    {
        return radius;
    }

    public Transform GetCenterInReachMission(int i)
    {
        return GetPointTarget(i);
    }

    public Transform GetPointTarget(int i)
    {
        return i < levels.Length && levels[i] != null ? levels[i].transform : null;
    }

    public void TeleportFollowNPC()
    {
        MainConroller.Instance.task_controller.FollowNPC.transform.position = PlayerController.Instance.position;
    }
}
