using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved game. Init reads PlayerPrefs once; later calls keep what is in memory, so a level
/// chosen in the menu survives the Game scene's Init.
/// </summary>
public static class StaticData
{
    // The number of missions in Missions.txt.
    public const int MaxLevel = 40;

    public static int GoldCurrent;
    public static int MissionLevel = 1;
    public static int PlayerLevel = 1;
    public static int Experience;
    public static bool TutorialCompleted;
    public static Dictionary<StatType, int> StatLevels = new Dictionary<StatType, int>
    {
        { StatType.health, 1 }, { StatType.energy, 1 }, { StatType.hunger, 1 }
    };

    static int higestLevel = 1;
    static bool loaded;

    /// <summary>
    /// Never past MaxLevel, since the menu indexes its buttons with it.
    /// </summary>
    public static int HigestLevel
    {
        get { return higestLevel; }
        set { higestLevel = Mathf.Min(value, MaxLevel); }
    }

    public static void Init()
    {
        if (loaded)
            return;
        loaded = true;
        GoldCurrent = PlayerPrefs.GetInt("GoldCurrent", 0);
        MissionLevel = PlayerPrefs.GetInt("MissionLevel", 1);
        HigestLevel = PlayerPrefs.GetInt("HigestLevel", 1);
        PlayerLevel = PlayerPrefs.GetInt("PlayerLevel", 1);
        Experience = PlayerPrefs.GetInt("Experience", 0);
        TutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted", 0) == 1;
        foreach (StatType type in new List<StatType>(StatLevels.Keys))
            StatLevels[type] = PlayerPrefs.GetInt("Stat_" + type, 1);
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("GoldCurrent", GoldCurrent);
        PlayerPrefs.SetInt("MissionLevel", MissionLevel);
        PlayerPrefs.SetInt("HigestLevel", HigestLevel);
        PlayerPrefs.SetInt("PlayerLevel", PlayerLevel);
        PlayerPrefs.SetInt("Experience", Experience);
        PlayerPrefs.SetInt("TutorialCompleted", TutorialCompleted ? 1 : 0);
        foreach (var stat in StatLevels)
            PlayerPrefs.SetInt("Stat_" + stat.Key, stat.Value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Gold is experience too: each PlayerLevel * 100 of it is spent on the next level.
    /// </summary>
    public static void AddGold(int gold)
    {
        GoldCurrent += gold;
        Experience += gold;
        while (Experience >= PlayerLevel * 100)
        {
            Experience -= PlayerLevel * 100;
            PlayerLevel++;
        }
    }

    public static int GetUpgradePrice(StatType type)
    {
        return StatLevels[type] * 100;
    }
}
