/*
 * Plays a mission of each action, Kill, Eat, Save, Reach and Bring, plus the story and free win
 * flows and the authoring helpers. The saved MissionLevel chooses the mission; the task list is
 * indexed by level, with 0 for survival. The Task text shows "[level] Action countKey pLevel", and
 * Current_task.point follows the next target.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MissionTests
{
    /// <summary>
    /// Looks up the scene's TaskController afresh on every read, so it follows scene reloads.
    /// </summary>
    static TaskController Tasks { get { return Object.FindObjectOfType<TaskController>(); } }

    [Fact]
    public void KillMissionCountsOnlyItsKeyAndWins()
    {
        Start("Game");
        // Mission 1 needs 3 Fish, so killing the shark must not advance progress.
        Act("send Fish1 TakeDamage 100");
        Assert.Equal("1/3", Text("Progress"));
        Assert.Equal(3, Tasks.tasks[1].TotalReq);
        Act("send Shark1 TakeDamage 100", "send Fish2 TakeDamage 100");
        Assert.Equal("2/3", Text("Progress"));
        // With two fish down, the task point must move to the remaining Fish3.
        Assert.Same(Get<NPCBehaviour>("Fish3").transform, Tasks.Current_task.point);
        Assert.False(Shown("WinScreen"));
        Act("send Fish3 TakeDamage 100");
        Assert.True(Shown("WinScreen"));
        Assert.Equal(2, StaticData.HigestLevel);
        // Gold is 3 fish at 40, one shark at 60 and the mission 1 reward of 100, and HigestLevel
        // rises to 2.
        Assert.Equal(3 * 40 + 60 + 100, StaticData.GoldCurrent);
    }

    [Fact]
    public void EatMissionCountsEatenCreaturesNotPlainFood()
    {
        Start("Game", "MissionLevel=3");
        // Eating a fish counts and freezes its body; Kelp heals and feeds but leaves progress at
        // 1/2.
        Act("send Fish1 Eated");
        Assert.Equal("1/2", Text("Progress"));
        Assert.True(Get<NPCBehaviour>("Fish1").rb.isKinematic);
        Act("send Kelp Eated");
        Assert.Equal("Health +5 \n Food +10", Text("PopupText"));
        Assert.Equal("1/2", Text("Progress"));
        Act("send Fish2 Eated");
        Assert.True(Shown("WinScreen"));
    }

    [Fact]
    public void SaveMissionCountsQuestCreaturesWhoseCorpsesStay()
    {
        // Mission 4 shows only its own group; killing its hunters counts toward Save, and after 5
        // s both bodies must still be shown.
        Start("Game", "MissionLevel=4");
        Assert.True(Shown("Mission4") && !Shown("Mission5"));
        Act("send Hunter1 TakeDamage 100");
        Assert.Equal("1/2", Text("Progress"));
        Assert.Same(Get<NPCBehaviour>("Hunter2").transform, Tasks.Current_task.point);
        Act("send Hunter2 TakeDamage 100", "wait 5");
        Assert.True(Shown("WinScreen"));
        Assert.True(Shown("Hunter1") && Shown("Hunter2"));
    }

    [Fact]
    public void ReachMissionCompletesInsideItsZone()
    {
        // Reach mission 2 must not finish at z 240 but must at z 300.
        Start("Game", "MissionLevel=2");
        Act("move Player 0 10 240", "wait 0.1");
        Assert.False(Shown("WinScreen"));
        Act("move Player 0 10 300", "wait 0.1");
        Assert.True(Shown("WinScreen"));

        // Offsets of 22 and 19 on z alone put the mission 7 zone's radius between 19 and 22 units.
        Start("Game", "MissionLevel=7");
        Vector3 point = GameObject.Find("MissionPoints/7").transform.position;
        Act("move Player " + point.x + " " + point.y + " " + (point.z + 22), "wait 0.1");
        Assert.False(Shown("WinScreen"));
        Act("move Player " + point.x + " " + point.y + " " + (point.z + 19), "wait 0.1");
        Assert.True(Shown("WinScreen"));
    }

    [Fact]
    public void BringMissionCompletesWhenTheBabyReachesItsMother()
    {
        Start("Game", "MissionLevel=5");
        // After 6 s, standing near the baby is expected to stop it, with both speeds at 0.
        Act("wait 6", "move Player 0 50 -3", "wait 0.1");
        Assert.Equal((0f, 0f), (Get<FollwingAnimals>("Baby").move_speed, Get<FollwingAnimals>("Baby").rotation_speed));
        // Once the player moves away, the baby passes z -30 within 10 s but needs about 8 s more
        // before the win.
        Act("move Player 0 50 -80", "wait 10");
        Assert.False(Shown("WinScreen"));
        Assert.True(GameObject.Find("Baby").transform.position.z < -30);
        Act("wait 8");
        Assert.True(Shown("WinScreen"));
    }

    [Fact]
    public void StoryWinCountsTheMoneyAndNextLoadsTheNextMission()
    {
        // Winning level 3 with HigestLevel 3 prompts for a rating, raises HigestLevel to 4 and
        // saves 50 + 300 reward = 350 gold.
        Start("Game", "MissionLevel=3 HigestLevel=3 GoldCurrent=50");
        Act("send Fish1 Eated", "send Fish2 Eated");
        Assert.Contains("rate: prompt shown", Log.ToString());
        Assert.Contains("z.ssuc()", Log.ToString());
        Assert.Equal("WinScreen", Get<Animator>("WinScreen").playing);
        Assert.Equal(4, StaticData.HigestLevel);
        Assert.Equal(350, PlayerPrefs.GetInt("GoldCurrent"));
        // The money counter climbs part of the way in 0.5 s and shows the full 300 after another
        // second, while time stays frozen.
        Act("send WinScreen AE_ShowMoney", "wait 0.5");
        Assert.InRange(int.Parse(Text("Money")), 1, 299);
        Act("wait 1");
        Assert.Equal(new[] { "300", "350" }, new[] { Text("Money"), Text("Gold") });
        Assert.Equal(0, Time.timeScale);
        // Next loads mission 4, restarts time and saves MissionLevel 4.
        Act("press Next", "wait 0.1");
        Assert.Equal("[4] Save 2Hunter p4", Text("Task"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(4, PlayerPrefs.GetInt("MissionLevel"));
    }

    [Fact]
    public void WinAtTheLastLevelHidesNextAndKeepsTheHighestLevel()
    {
        // At the last level Next is hidden, HigestLevel stays 40 and no rating prompt is logged.
        Start("Game", "MissionLevel=40 HigestLevel=40");
        Tasks.CompleteMission();
        Assert.True(Shown("WinScreen"));
        Assert.False(Shown("Canvas/WinScreen/Next"));
        Assert.Equal(40, StaticData.HigestLevel);
        Assert.DoesNotContain("rate: prompt shown", Log.ToString());
    }

    [Fact]
    public void RestartMenuAndLoadLastLeaveTheWinScreen()
    {
        // Restart replays mission 2, LoadLast jumps to the saved HigestLevel 5 and Menu returns to
        // the menu scene.
        Start("Game", "MissionLevel=2 HigestLevel=5");
        Act("move Player 0 10 300", "wait 0.1", "press Restart", "wait 0.1");
        Assert.False(Shown("WinScreen"));
        Assert.Equal("[2] Reach 1Deep p2", Text("Task"));
        Act("send MainConroller LoadLast", "wait 0.1");
        Assert.Equal("[5] Bring 1Baby p5", Text("Task"));
        Act("send MainConroller Menu", "wait 0.1");
        Assert.NotNull(Object.FindObjectOfType<MenuController>());
    }

    [Fact]
    public void FreeMissionPaysAndGoesBackToSurvival()
    {
        Start("Game", "MissionLevel=0");
        // Pressing GetAlly near the quest giver during survival starts free mission 8 and hides
        // both the giver and the button.
        Act("move Player -40 50 3", "wait 0.1", "press GetAlly");
        Assert.False(Shown("QuestGiver") || Shown("GetAlly"));
        Assert.Equal("[8] Eat 3Fish p8", Text("Task"));
        Act("send Fish1 Eated", "send Fish2 Eated");
        Act("send " + Tasks.Current_task.point.name + " Eated");
        // A free win shows WinFree instead of WinScreen and drops back to survival, with the
        // button returning after 0.1 s.
        Assert.True(Shown("WinFree"));
        Assert.False(Shown("WinScreen"));
        Assert.Equal(650, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Equal("[0] Survive!", Text("Task"));
        Assert.True(Shown("QuestGiver"));
        Act("wait 0.1");
        Assert.True(Shown("GetAlly"));

        // In a story mission the quest giver stays hidden.
        Start("Game", "MissionLevel=1");
        Assert.False(Shown("QuestGiver"));
    }

    [Fact]
    public void AuthoringMenusParseRewardAndPlaceMissions()
    {
        Start("Game");
        TaskController tasks = Tasks;
        // There is one task per level plus task 0 for survival.
        Assert.Equal(StaticData.MaxLevel + 1, tasks.tasks.Count);
        Task save = tasks.tasks[4];
        Assert.Equal(("[4] Save 2Hunter p4", TaskAction.Save, "Hunter", 2), (save.description, save.action_req, save.task_keys_values[0].task_key, save.TotalReq));
        Assert.Same(GameObject.Find("MissionPoints/4").transform, save.point);
        Assert.Same(GameObject.Find("UnderWaterPoint").transform, tasks.tasks[2].point);
        // The first eight rewards are listed here; they match the gold the win tests expect.
        Assert.Equal(new[] { 0, 100, 200, 300, 400, 500, 550, 600 }, tasks.tasks.Take(8).Select(t => t.reward));

        // These helpers repoint the Reach and Bring targets to SOAL level objects, placing task
        // 5's target at the mother.
        tasks.SetCenterInReachMissions();
        tasks.SetPointTarget();
        Assert.Same(tasks.SOAL.levels[2].transform, tasks.tasks[2].point);
        Assert.Same(tasks.SOAL.levels[5].transform, tasks.tasks[5].point);
        Assert.Equal(GameObject.Find("Mother").transform.position, tasks.tasks[5].point.position);
        // ParseDescriptions turns task descriptions back into raw "Action,countKey,pLevel" lines,
        // except survival.
        tasks.ParseDescriptions();
        Assert.Equal(("[0] Survive!", "Kill,3Fish,p1", "Kill,11Shark,p40"), (tasks.tasks[0].description, tasks.tasks[1].description, tasks.tasks[40].description));

        // The player must land 2 units past mission point 1 on z, facing yaw 180.
        tasks.TelepotFromMissionTarget();
        Vector3 point = GameObject.Find("MissionPoints/1").transform.position;
        Assert.Equal(point.z + 2, PlayerController.Instance.position.z, 3);
        Assert.Equal(180, PlayerController.Instance.transform.eulerAngles.y, 3);
    }
}
