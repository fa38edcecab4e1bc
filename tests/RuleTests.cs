/*
 * Checks StaticData rules directly: gold that also counts as experience, HigestLevel capped at
 * MaxLevel, which matches the non-empty lines of Missions.txt, saving and reloading through
 * PlayerPrefs, and how mission lines are parsed into tasks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests
{
    [Fact]
    public void GoldIsExperienceAndTheHighestLevelStopsAtTheLastMission()
    {
        Start("Menu");
        // 350 gold is expected to give level 3 with 50 experience toward the next level.
        StaticData.AddGold(350);
        Assert.Equal((350, 3, 50), (StaticData.GoldCurrent, StaticData.PlayerLevel, StaticData.Experience));
        // Values above MaxLevel are clamped on assignment.
        StaticData.HigestLevel = StaticData.MaxLevel + 3;
        Assert.Equal(StaticData.MaxLevel, StaticData.HigestLevel);
        Assert.Equal(StaticData.MaxLevel, File.ReadAllLines(Path.Combine(Host.Root, "data", "Missions.txt")).Count(l => l != ""));
    }

    [Fact]
    public void SavedGameComesBackButInitKeepsWhatIsInMemory()
    {
        Start("Menu", "GoldCurrent=70 PlayerLevel=4 MissionLevel=2");
        // Init must keep the in-memory MissionLevel 6 rather than reload the saved 2.
        StaticData.MissionLevel = 6;
        StaticData.Init();
        Assert.Equal((70, 4, 6), (StaticData.GoldCurrent, StaticData.PlayerLevel, StaticData.MissionLevel));
        StaticData.TutorialCompleted = true;
        StaticData.StatLevels[StatType.energy] = 3;
        StaticData.Save();

        Start("Game", "TutorialCompleted=0");
        Assert.True(Shown("Tutorial"));
        // Each line of the saved file must be key=integer; Split and int.Parse throw otherwise.
        foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("PLAYERPREFS")))
            PlayerPrefs.SetInt(line.Split('=')[0], int.Parse(line.Split('=')[1]));
        // With memory cleared, Init has to restore every saved value, including the tutorial flag
        // and energy level 3.
        ForgetSave();
        StaticData.Init();
        Assert.Equal((70, 4, 6, true, 3), (StaticData.GoldCurrent, StaticData.PlayerLevel, StaticData.MissionLevel, StaticData.TutorialCompleted, StaticData.StatLevels[StatType.energy]));
    }

    [Fact]
    public void MissionLinesNeedAKnownActionAndKeepTheirKey()
    {
        Start("Game");
        var tasks = UnityEngine.Object.FindObjectOfType<TaskController>();
        // A count of 0 parses as 0, and a key is kept as written.
        tasks.Mission = new TextAsset("Kill,0Fish,p1\nEat,2Shrimp,p3\n");
        tasks.ParseMissions();
        Assert.Equal(0, tasks.tasks[1].TotalReq);
        Assert.Equal("Shrimp", tasks.tasks[2].task_keys_values[0].task_key);
        tasks.Mission = new TextAsset("Fly,1Fish,p1");
        Assert.Throws<ArgumentException>(() => tasks.ParseMissions());
        // An unknown action throws ArgumentException; a count after the key still leaves the key
        // "x".
        tasks.Mission = new TextAsset("Kill,x1,p16");
        tasks.ParseMissions();
        Assert.Equal("x", tasks.tasks[1].task_keys_values[0].task_key);
    }
}
