/*
 * Public methods that raise the player level by one, add 10000 gold, or move the object named
 * Player onto one of three village points found by scene path; Win does nothing.
 */
using UnityEngine;

public class TestUI : MonoBehaviour
{
    public void GetMaxLevel()
    {
        StaticData.PlayerLevel += 1;
    }

    public void GetGold()
    {
        StaticData.AddGold(10000);
    }


    public void GoToNorth()
    {
        GameObject.Find("Player").transform.position = GameObject.Find("Willages/North").transform.position;
    }

    public void GoToEast()
    {
        GameObject.Find("Player").transform.position = GameObject.Find("Willages/East").transform.position;
    }

    public void GoToSouth()
    {
        GameObject.Find("Player").transform.position = GameObject.Find("Willages/South").transform.position;
    }

    public void Win()
    {
    }
}
