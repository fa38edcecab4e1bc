/*
 * Exercises the Menu scene with the Play helpers: the paged level grid, its arrows, starting
 * missions and survival, the sound toggle, overlay taps that reach the Android side, gold added
 * from there and a timed package check. Calls to the Android side are counted from the Log text
 * rather than observed directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>
    /// Returns the first LvlButton whose label is the number; First throws
    /// InvalidOperationException if no label matches.
    /// </summary>
    static LvlButton Level(int n)
    {
        return Object.FindObjectsOfType<LvlButton>().First(b => b.label.text == n.ToString());
    }

    /// <summary>
    /// Counts exact occurrences of the logged call with empty parentheses; Regex.Escape keeps the
    /// dots literal.
    /// </summary>
    static int Calls(string call)
    {
        return Regex.Matches(Log.ToString(), Regex.Escape("android: com.unity3d.player.z." + call + "()")).Count;
    }

    [Fact]
    public void LevelGridHasPagesOf15WithCompletedOpenedAndLockedLevels()
    {
        // Pages of 15, 15 and 10 give 40 level buttons.
        Start("Menu", "MissionLevel=2 HigestLevel=3");
        Assert.Equal(15, GameObject.Find("LevelsContainer/Scroll/Levels/Block_1").transform.childCount);
        Assert.Equal(15, GameObject.Find("LevelsContainer/Scroll/Levels/Block_2").transform.childCount);
        Assert.Equal(10, GameObject.Find("LevelsContainer/Scroll/Levels/Block_3").transform.childCount);
        var menu = Object.FindObjectOfType<MenuController>();
        // HigestLevel=3 opens levels 1 to 3 and locks 4; the current mission 2 shows the opened
        // sprite, 1 and 3 the completed one, and the locked level none.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(i => Level(i).btn.interactable));
        Assert.Equal(new[] { menu.lvl_completed, menu.lvl_opened, menu.lvl_completed, null },
            Enumerable.Range(1, 4).Select(i => Level(i).GetComponent<Image>().sprite));
    }

    [Fact]
    public void SwipeTurnsThePageAndTheArrows()
    {
        Start("Menu");
        var menu = Object.FindObjectOfType<MenuController>();
        // The grid starts at x 600 with Back locked; each Forward shifts it by 600, to 0 and then
        // -600, where Forward is disabled, and two Backs return it to 600.
        Act("press Back");
        Assert.Contains("button Back is locked", Log.ToString());
        Assert.Equal((600f, true, false), (menu.Levels.anchoredPosition.x, menu.Forw.interactable, menu.Prew.interactable));
        Act("press Forward");
        Assert.Equal((0f, true, true), (menu.Levels.anchoredPosition.x, menu.Forw.interactable, menu.Prew.interactable));
        Act("press Forward");
        Assert.Equal((-600f, false, true), (menu.Levels.anchoredPosition.x, menu.Forw.interactable, menu.Prew.interactable));
        Act("press Back", "press Back");
        Assert.Equal((600f, true, false), (menu.Levels.anchoredPosition.x, menu.Forw.interactable, menu.Prew.interactable));
    }

    [Fact]
    public void LockedLevelStaysAndAnOpenOneStartsItsMission()
    {
        Start("Menu");
        // On a fresh menu level 2 is locked, so pressing it only logs and the menu stays.
        Act("press 2");
        Assert.Contains("button 2 is locked", Log.ToString());
        Assert.NotNull(Object.FindObjectOfType<MenuController>());
        // Level 1 starts its mission after about 3 s and makes exactly one HDET call.
        Act("press 1", "wait 3.1");
        Assert.Equal(1, Calls("HDET"));
        Assert.Equal("[1] Kill 3Fish p1", Text("Task"));
    }

    [Fact]
    public void SurviveStartsMissionZeroWithoutArrow()
    {
        // Survive always loads mission 0 and sets MissionLevel to 0, overriding the saved 3.
        Start("Menu", "MissionLevel=3");
        Act("press Survive", "wait 3.1");
        Assert.Equal(0, StaticData.MissionLevel);
        Assert.Equal("[0] Survive!", Text("Task"));
        Assert.False(Shown("Arrow"));
    }

    [Fact]
    public void SoundToggleIsSavedAndAppliedOnTheNextStart()
    {
        Start("Menu");
        // Before showET is sent this tap must change nothing; afterwards it toggles the saved
        // sounds value between 2, which mutes the listener and stops the music, and 1.
        Act("wait 0.1", "tap 1150 600");
        Assert.False(PlayerPrefs.HasKey("sounds"));
        Act("send MMPATH showET", "tap 1150 600");
        Assert.Equal(2, PlayerPrefs.GetInt("sounds"));
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Assert.Equal(0, AudioListener.volume);
        Act("tap 1150 600");
        Assert.Equal((1, 1f, true), (PlayerPrefs.GetInt("sounds"), AudioListener.volume, Get<AudioSource>("Music").isPlaying));

        // A saved sounds value of 2 keeps the music off on the next start.
        Start("Menu", "sounds=2");
        Act("wait 0.1");
        Assert.False(Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void ExitAndCoinsPanelButtonsReachTheAndroidSide()
    {
        Start("Menu");
        // The exit tap only reaches SEXIT after showET has been sent.
        Act("wait 0.1", "tap 1100 660");
        Assert.Equal(0, Calls("SEXIT"));
        Act("send MMPATH showET", "tap 1100 660");
        Assert.Equal(1, Calls("SEXIT"));
        Act("tap 640 360");
        Assert.Equal(0, Calls("BB"));
        // The centre tap reaches BB only after BS; this sequence must give exactly one BB, one BC
        // and one BA.
        Act("send MMPATH BS", "tap 640 360", "tap 930 190", "tap 10 10", "send MMPATH BH", "tap 640 360");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Calls("BB"), Calls("BC"), Calls("BA") });
    }

    [Fact]
    public void OverlayDrawsNothingWithoutItsImages()
    {
        // The path is restored in finally so later tests still find the images even if an
        // assertion fails.
        string images = Application.streamingAssetsPath;
        Application.streamingAssetsPath = "/nowhere";
        try
        {
            Start("Menu");
            Act("send MMPATH showET", "tap 1100 660");
            Assert.Equal(0, Calls("SEXIT"));
        }
        finally { Application.streamingAssetsPath = images; }
    }

    [Fact]
    public void GoldFromTheAndroidSideIsAddedAndSaved()
    {
        Start("Menu");
        // addG parses its argument, adds it to gold and saves it; a non-numeric argument leaves
        // gold unchanged and logs a FormatException.
        Act("wait 0.1", "send MMPATH addG 100");
        Assert.Equal(100, StaticData.GoldCurrent);
        Assert.Equal(100, PlayerPrefs.GetInt("GoldCurrent"));
        Act("send MMPATH addG lots");
        Assert.Equal(100, StaticData.GoldCurrent);
        Assert.Contains("FormatException", Log.ToString());
    }

    [Fact]
    public void PackageCheckFreezesTimeFiveSecondsAfterStart()
    {
        Start("Menu");
        // Time runs normally through 4.9 s and must be frozen by 5.2 s, after the package name was
        // queried.
        Act("wait 4.9");
        Assert.Equal(1, Time.timeScale);
        Act("wait 0.3");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("currentActivity.getPackageName()", Log.ToString());
    }
}
