/*
 * Plays the Game scene end to end through the helpers imported from Play. Each test calls Start
 * with a scene name and optional saved preferences, then scripts input with Act strings for taps,
 * button presses, stick moves, sends to named objects and timed waits. It reads results back
 * through Text, Shown, Get and the Log buffer. A second Start inside a test is expected to begin a
 * fresh game, as the level dropping back to 1 after an earlier PlayerLevel=3 shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
    /// <summary>
    /// The assertions treat this indicator as a fraction of the maximum, where 1 means full health.
    /// </summary>
    static float Health { get { return PlayerController.Instance.health_indicator.Value; } }

    [Fact]
    public void FirstRunShowsMissionGoldLevelAndTheTutorial()
    {
        // Preferences are space-separated key=value pairs; TutorialCompleted=0 brings up the
        // tutorial, which must also freeze time at scale 0.
        Start("Game", "TutorialCompleted=0 GoldCurrent=250 PlayerLevel=3");
        Assert.Equal("[1] Kill 3Fish p1", Text("Task"));
        Assert.Equal("0/3", Text("Progress"));
        Assert.Equal("250", Text("Gold"));
        Assert.Equal("3", Text("Level"));
        Assert.StartsWith("Welcome to the ocean", Text("TutorMessage"));
        Assert.Equal(0, Time.timeScale);

        // With no preferences the tutorial is skipped, time runs and the level falls back to 1.
        Start("Game");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("1", Text("Level"));
    }

    [Fact]
    public void TutorialWalksThroughOnTapsAndTheButtonsItPointsAt()
    {
        Start("Game", "TutorialCompleted=0");
        // Nine plain taps are expected to reach the step that highlights the whale menu button
        // inside the tutorial.
        for (int i = 0; i < 9; i++) Act("tap 10 10");
        Assert.NotNull(GameObject.Find("Canvas/Tutorial/WhaleMenu"));
        Act("tap 10 10");
        Assert.StartsWith("Here you can see your statistics", Text("TutorMessage"));
        // After this direct engine tap and the button press, the message must still be on the
        // statistics step; only the two scripted taps that follow move it on.
        Engine.Tap(10, 10);
        Act("press WhaleMenu");
        Assert.StartsWith("Here you can see your statistics", Text("TutorMessage"));
        Act("tap 10 10", "tap 10 10");
        Assert.StartsWith("Here you can also upgrade", Text("TutorMessage"));
        Assert.NotNull(GameObject.Find("Canvas/WhaleMenu"));
        // Pressing Upgrades opens the box and reaches the last message; one more tap closes the
        // tutorial, restores time and saves TutorialCompleted as 1.
        Act("press Upgrades");
        Assert.True(Shown("UpgradeBox"));
        Assert.Equal("Good luck hunting!", Text("TutorMessage"));
        Act("tap 10 10");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
    }

    [Fact]
    public void PlayerSwimsWithStickAndSliderThenBitesToDeathAndEatsTheCorpse()
    {
        Start("Game");
        var fish = Get<NPCBehaviour>("Fish1");
        Vector3 at = fish.transform.position;
        // The player starts 8 units behind the fish on z and swims forward for one second, so the
        // range below expects 4 to 4.2 units of travel.
        Act("move Player " + at.x + " " + at.y + " " + (at.z - 8), "stick 0 1", "wait 1", "stick 0 0");
        Assert.InRange(PlayerController.Instance.position.z, at.z - 4, at.z - 3.8f);
        // The first attack leaves the fish at half health and the second kills it, paying 40 gold
        // and counting toward the 3-fish task.
        Act("press Attack");
        Assert.Equal(0.5f, fish.indicator.value);
        Act("press Attack");
        Assert.True(fish.Dead);
        Assert.Equal(("1/3", "40"), (Text("Progress"), Text("Gold")));
        // A shark hit followed by an attack on the corpse eats it, and the popup reports the heal
        // that brings health back to 1.
        Act("send Shark1 AE_Action 0", "press Attack");
        Assert.Equal("Health +20 \n Food +10", Text("PopupText"));
        Assert.Equal(1, Health);
        // One shark hit costs 10 of the default 100 health, and this attack no longer heals, so
        // health ends at 0.9.
        Act("send Shark1 AE_Action 0", "press Attack");
        Assert.Equal(0.9f, Health, 4);

        // One second of full right stick is expected to turn the player to a yaw of 91.5 degrees.
        Act("stick 1 0", "wait 1", "stick 0 0");
        Assert.Equal(91.5f, PlayerController.Instance.transform.eulerAngles.y, 2);
        // Starting at y 98 and rising for a second, the player must stop at exactly 100.
        Act("move Player 0 98 0", "send HeigthSlider set_value 1", "wait 1");
        Assert.Equal(100, PlayerController.Instance.position.y);
        // After sinking at -1 and releasing the slider, the height settles at 96 when rounded to
        // whole units.
        Act("send HeigthSlider set_value -1", "wait 1", "send HeigthSlider OnPointerUp", "wait 1");
        Assert.Equal(96, PlayerController.Instance.position.y, 0);
        Vector3 paused = PlayerController.Instance.position;
        // While paused, a second of forward stick must not move the player at all.
        Act("press Pause", "stick 0 1", "wait 1");
        Assert.Equal(paused, PlayerController.Instance.position);
    }

    [Fact]
    public void SharkHuntsThePlayerCalmsDownAndHitFishFlees()
    {
        // The shark starts calm, turns aggressive and attacks within 3 s once the player is 5
        // units away, and returns to Idle after the player moves far off.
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

        Start("Game");
        // The player faces +x with the shark 10 units ahead and slightly off axis; it is expected
        // to attack within 8 s.
        PlayerController.Instance.transform.rotation = Quaternion.Euler(0, 90, 0);
        Act("move Player 0 50 0", "move Shark1 10 50 0.13", "wait 8");
        Assert.Contains("Attak Shark1", Log.ToString());

        // A fish that takes damage while alive is expected to switch to Panic.
        Act("send Fish1 TakeDamage 5");
        Assert.Equal(NPCBehaviour.States.Panic, Get<NPCBehaviour>("Fish1").state);

        // At z -90 the hunter turns aggressive within 3 s; at z -70 it must be back to Idle within
        // 1.5 s.
        Start("Game", "MissionLevel=4");
        var hunter = Get<NPCBehaviour>("Hunter1");
        Act("move Player 10 50 -90", "wait 3");
        Assert.Equal(NPCBehaviour.States.Agressive, hunter.state);
        Assert.Contains("Attak Hunter1", Log.ToString());
        Act("move Player 10 50 -70", "wait 1.5");
        Assert.Equal(NPCBehaviour.States.Idle, hunter.state);
    }

    [Fact]
    public void PlayerDiesOnceAtZeroHealth()
    {
        // Stat_health=2 gives 110 maximum health, the same value one upgrade shows, so one
        // 10-point shark hit leaves 100/110.
        Start("Game", "Stat_health=2");
        Act("send Shark1 AE_Action 0");
        Assert.Equal(100f / 110, Health, 4);
        // Twelve more hits would take health 20 points below zero; it must clamp at 0, show the
        // lose screen and log the call exactly once despite the extra hits.
        for (int i = 0; i < 12; i++) Act("send Shark1 AE_Action 0");
        Assert.Equal(0, Health);
        Assert.True(Shown("LoseScreen"));
        Assert.Single(Regex.Matches(Log.ToString(), Regex.Escape("z.sf()")));
        // Restart hides the lose screen and refills health to 1.
        Act("press Restart", "wait 0.1");
        Assert.False(Shown("LoseScreen"));
        Assert.Equal(1, Health);
    }

    [Fact]
    public void KilledFishPaysLevelsUpLeavesACorpseAndRespawns()
    {
        Start("Game", "MissionLevel=6");
        var fish = Get<NPCBehaviour>("Fish1");
        // Losing 5 points leaves the indicator at 0.75, which means this fish has 20 maximum
        // health; a floating "-5" text appears.
        Act("send Fish1 TakeDamage 5");
        Assert.Equal(0.75f, fish.indicator.value, 4);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "-5");
        // The kill pays 40 gold with a "+40" text and turns the fish into an Eatable.
        Act("send Fish1 TakeDamage 100");
        Assert.True(fish.Dead);
        Assert.Equal(0, fish.indicator.value);
        Assert.Equal("40", Text("Gold"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+40");
        Assert.Equal(InterractableType.Eatable, fish.interractale_type);
        // Gold reaching 100 means the shark kill paid 60 (100 - 40) and hitting the dead fish paid
        // nothing; those 100 gold also lift the player to level 2.
        Act("send Fish1 TakeDamage 5", "send Shark2 TakeDamage 100");
        Assert.Equal(2, StaticData.PlayerLevel);
        Assert.Equal(("Level UP!", "2"), (Text("PopupText"), Text("Level")));
        Assert.Equal(100, StaticData.GoldCurrent);

        Vector3 corpse = fish.transform.position;
        // After 3.5 s the fish must come back alive, active, somewhere else and with physics
        // running again.
        Act("wait 3.5");
        Assert.False(fish.Dead);
        Assert.True(fish.gameObject.activeSelf);
        Assert.NotEqual(corpse, fish.transform.position);
        Assert.False(fish.rb.isKinematic);
    }

    [Fact]
    public void UpgradesCostGoldAndTheRewardedAdPays()
    {
        // With 150 gold the first health upgrade costs 100, raising health to 110 and the next
        // price to 200, and leaving 50 gold in both the box and the HUD.
        Start("Game", "GoldCurrent=150");
        Act("press Upgrades");
        Assert.Equal(new[] { "100", "100", "+20" }, new[] { Text("HealthValue"), Text("HealthPrice"), Text("EnergyToUp") });
        Act("press BuyHealth");
        Assert.Equal(new[] { "110", "200", "50", "50" }, new[] { Text("HealthValue"), Text("HealthPrice"), Text("BoxGold"), Text("Gold") });
        // With 50 gold the second purchase at 200 must change nothing: level stays 2 and gold
        // stays 50.
        Act("press BuyHealth");
        Assert.Equal(2, StaticData.StatLevels[StatType.health]);
        Assert.Equal(50, StaticData.GoldCurrent);
        // The larger maximum shows up in combat: the same 10-point hit now leaves 90/110.
        Act("send Shark1 AE_Action 0");
        Assert.Equal(90f / 110, Health, 4);
        // The rewarded ad adds 50 gold, and it is expected to pay again after a restart, taking
        // gold from 100 to 150.
        Act("press Earn");
        Assert.Equal("100", Text("BoxGold"));
        Assert.Equal(100, StaticData.GoldCurrent);
        Act("send MainConroller Restart", "wait 0.1", "press Upgrades", "press Earn");
        Assert.Equal(150, StaticData.GoldCurrent);
    }

    [Fact]
    public void PauseStopsTheWorldAndPlayResumesIt()
    {
        Start("Game");
        // Pause sets time scale 0, hides the mobile controls and logs the call.
        Act("press Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("MobileControlRig"));
        Assert.Contains("z.sp()", Log.ToString());
        // Creature positions captured now must be unchanged after two seconds of paused time.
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
        // Only radar images from the third onward are checked; none of them may be visible shortly
        // after start.
        Image[] blips = Get<Radar>("Radar").radarObjects.Skip(2).ToArray();
        Act("wait 0.1");
        Assert.All(blips, b => Assert.Equal(0, b.color.a));
        // Near z 200 both a red and a green blip must appear.
        Act("move Player 0 50 200");
        Assert.Contains(blips, b => b.color.Equals(Color.red));
        Assert.Contains(blips, b => b.color.Equals(Color.green));

        // The private quest list is emptied by reflection and the first spawned object destroyed;
        // a red blip must still be drawn.
        typeof(Radar).GetField("questNPCes", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Get<Radar>("Radar"), new List<NPCBehaviour>());
        Object.Destroy(BotController.Instance.GetSpawnedObjects()[0].gameObject);
        Act("wait 0.1");
        Assert.Contains(blips, b => b.color.Equals(Color.red));
    }

    [Fact]
    public void PoolHandsOutFreeEntriesThenClonesTheTemplate()
    {
        Start("Game");
        MonoPull pool = MonoPull.Instance;
        // Pop hands out the pool's three existing popups in order, then clones the template under
        // Pool/Popup and activates the clone.
        Assert.Equal(new[] { "Popup1", "Popup2", "Popup3", "Popup(Clone)" }, Enumerable.Range(0, 4).Select(i => pool.Pop("Popup").name));
        GameObject clone = GameObject.Find("Pool/Popup/Popup(Clone)");
        Assert.True(clone.activeSelf);
        // Return hides Popup2 and makes it the next entry that Pop hands back.
        pool.Return(GameObject.Find("Popup2"), "Popup");
        Assert.False(Shown("Popup2"));
        Assert.Equal("Popup2", pool.Pop("Popup").name);
        // Returning an object without a pool key is expected to throw InvalidOperationException.
        Assert.Throws<System.InvalidOperationException>(() => pool.Return(GameObject.Find("Kelp")));
    }
}
