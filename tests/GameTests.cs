using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
    static float Health { get { return PlayerController.Instance.health_indicator.Value; } }

    [Fact]
    public void FirstRunShowsMissionGoldLevelAndTheTutorial()
    {
        Start("Game", "TutorialCompleted=0 GoldCurrent=250 PlayerLevel=3");
        Assert.Equal("[1] Kill 3Fish p1", Text("Task"));
        Assert.Equal("0/3", Text("Progress"));
        Assert.Equal("250", Text("Gold"));
        Assert.Equal("3", Text("Level"));
        Assert.StartsWith("Welcome to the ocean", Text("TutorMessage"));
        Assert.Equal(0, Time.timeScale);

        Start("Game");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TutorialWalksThroughOnTapsAndTheButtonsItPointsAt()
    {
        Start("Game", "TutorialCompleted=0");
        for (int i = 0; i < 9; i++) Act("tap 10 10");
        Assert.NotNull(GameObject.Find("Canvas/Tutorial/WhaleMenu"));
        Act("tap 10 10");
        Assert.StartsWith("Here you can see your statistics", Text("TutorMessage"));
        Act("press WhaleMenu", "tap 10 10", "tap 10 10");
        Assert.StartsWith("Here you can also upgrade", Text("TutorMessage"));
        Assert.NotNull(GameObject.Find("Canvas/WhaleMenu"));
        Act("press Upgrades");
        Assert.True(Shown("UpgradeBox"));
        Assert.Equal("Good luck hunting!", Text("TutorMessage"));
        Act("tap 10 10");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
    }

    [Fact]
    public void SharkHuntsThePlayerCalmsDownAndHitFishFlees()
    {
        Start("Game", "MissionLevel=6");
        var shark = Get<NPCBehaviour>("Shark1");
        Vector3 at = shark.transform.position;
        Assert.Contains(shark.state, new[] { NPCBehaviour.States.Idle, NPCBehaviour.States.Walk });
        Act("move Player " + at.x + " " + at.y + " " + (at.z - 5), "wait 3");
        Assert.Equal(NPCBehaviour.States.Agressive, shark.state);
        Assert.True(Health < 1);
        Assert.Contains("Attak Shark1", Log.ToString());
        Act("move Player 0 50 -300", "wait 2");
        Assert.Equal(NPCBehaviour.States.Idle, shark.state);

        Act("send Fish1 TakeDamage 5");
        Assert.Equal(NPCBehaviour.States.Panic, Get<NPCBehaviour>("Fish1").state);
    }

    [Fact]
    public void PlayerDiesOnceAtZeroHealth()
    {
        Start("Game", "Stat_health=2");
        Act("send Shark1 AE_Action 0");
        Assert.Equal(100f / 110, Health, 4);
        for (int i = 0; i < 12; i++) Act("send Shark1 AE_Action 0");
        Assert.Equal(0, Health);
        Assert.True(Shown("LoseScreen"));
        Assert.Single(Regex.Matches(Log.ToString(), Regex.Escape("z.sf()")));
        Act("press Restart", "wait 0.1");
        Assert.False(Shown("LoseScreen"));
        Assert.Equal(1, Health);
    }

    [Fact]
    public void KilledFishPaysLevelsUpLeavesACorpseAndRespawns()
    {
        Start("Game", "MissionLevel=6");
        var fish = Get<NPCBehaviour>("Fish1");
        Act("send Fish1 TakeDamage 5");
        Assert.Equal(0.75f, fish.indicator.value, 4);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "-5");
        Act("send Fish1 TakeDamage 100");
        Assert.True(fish.Dead);
        Assert.Equal(0, fish.indicator.value);
        Assert.Equal("40", Text("Gold"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+40");
        Assert.Equal(InterractableType.Eatable, fish.interractale_type);
        Act("send Fish1 TakeDamage 5", "send Shark2 TakeDamage 100");
        Assert.Equal(2, StaticData.PlayerLevel);
        Assert.Equal("Level UP!", Text("PopupText"));
        Assert.Equal(100, StaticData.GoldCurrent);

        Vector3 corpse = fish.transform.position;
        Act("wait 3.5");
        Assert.False(fish.Dead);
        Assert.True(fish.gameObject.activeSelf);
        Assert.NotEqual(corpse, fish.transform.position);
        Assert.False(fish.rb.isKinematic);
    }

    [Fact]
    public void UpgradesCostGoldAndTheRewardedAdPays()
    {
        Start("Game", "GoldCurrent=150");
        Act("press Upgrades");
        Assert.Equal(new[] { "100", "100", "+20" }, new[] { Text("HealthValue"), Text("HealthPrice"), Text("EnergyToUp") });
        Act("press BuyHealth");
        Assert.Equal(new[] { "110", "200", "50", "50" }, new[] { Text("HealthValue"), Text("HealthPrice"), Text("BoxGold"), Text("Gold") });
        Act("press BuyHealth");
        Assert.Equal(2, StaticData.StatLevels[StatType.health]);
        Assert.Equal(50, StaticData.GoldCurrent);
        Act("send Shark1 AE_Action 0");
        Assert.Equal(90f / 110, Health, 4);
        Act("press Earn");
        Assert.Equal("100", Text("BoxGold"));
        Assert.Equal(100, StaticData.GoldCurrent);
    }

    [Fact]
    public void PauseStopsTheWorldAndPlayResumesIt()
    {
        Start("Game");
        Act("press Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("MobileControlRig"));
        Assert.Contains("z.sp()", Log.ToString());
        Vector3[] before = Object.FindObjectsOfType<NPCBehaviour>().Select(n => n.transform.position).ToArray();
        Act("wait 2");
        Assert.Equal(before, Object.FindObjectsOfType<NPCBehaviour>().Select(n => n.transform.position));
        Act("press Play");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("MobileControlRig"));
    }

    [Fact]
    public void RadarColoursCreaturesNearThePlayer()
    {
        Start("Game", "MissionLevel=6");
        Image[] blips = Get<Radar>("Radar").radarObjects.Skip(2).ToArray();
        Act("wait 0.1");
        Assert.All(blips, b => Assert.Equal(0, b.color.a));
        Act("move Player 0 50 200");
        Assert.Contains(blips, b => b.color.Equals(Color.red));
        Assert.Contains(blips, b => b.color.Equals(Color.green));
    }

    [Fact]
    public void PoolHandsOutFreeEntriesThenClonesTheTemplate()
    {
        Start("Game");
        MonoPull pool = MonoPull.Instance;
        Assert.Equal(new[] { "Popup1", "Popup2", "Popup3", "Popup(Clone)" }, Enumerable.Range(0, 4).Select(i => pool.Pop("Popup").name));
        GameObject clone = GameObject.Find("Pool/Popup/Popup(Clone)");
        Assert.True(clone.activeSelf);
        pool.Return(GameObject.Find("Popup2"), "Popup");
        Assert.False(Shown("Popup2"));
        Assert.Equal("Popup2", pool.Pop("Popup").name);
        Assert.Throws<System.InvalidOperationException>(() => pool.Return(GameObject.Find("Kelp")));
    }
}
