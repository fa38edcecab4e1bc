/*
 * Keeps the quest givers behind a static Instance set in Awake and turns them all on at once.
 */
using UnityEngine;

public class QuestGiversControll : MonoBehaviour
{
    public static QuestGiversControll Instance;
    public GameObject[] quest_givers;

    void Awake()
    {
        Instance = this;
    }

    public void ActiviteQuestGivers()
    {
        foreach (GameObject giver in quest_givers)
            giver.SetActive(true);
    }
}
