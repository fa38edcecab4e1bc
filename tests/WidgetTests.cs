/*
 * xUnit tests that start the "Game" scene through the Play helpers, drive it with Act commands
 * (wait, move, send, press) and check HUD widgets, proximity reactions and debug buttons. Each
 * test calls Start first, so Get, Act and Shown work on a freshly started scene.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class WidgetTests
{
    [Fact]
    public void HudWidgetsShowTheirValues()
    {
        Start("Game");
        var box = Get<MissionBox>("MissionBox");
        box.SetProgress(7, 9);
        Assert.Equal(("7/9", 9f, 7f), (box.progress.text, box.slider.maxValue, box.slider.value));
        box.HideProgress();
        Assert.Equal("", box.progress.text);

        Indicator bar = PlayerController.Instance.health_indicator;
        bar.Value = 0.3f;
        bar.Panic = true;
        Assert.Equal(0.3f, bar.fill.fillAmount);
        Assert.True(bar.anim.GetBool("LOW"));

        var height = Get<HeigthSlider>("HeigthSlider");
        height.value = 0.5f;
        // Setting 0.5 must show 0.75 on the slider, and setting 5 must clamp it to 1.
        Assert.Equal(0.75f, height.slider.value);
        height.value = 5;
        Assert.Equal(1, height.slider.value);
        height.OnPointerDown(null);
        Assert.True(height.Interracting);
        height.OnPointerUp(null);
        // Releasing the pointer ends the interaction, and the slider then reads 0.5.
        Assert.Equal((false, 0.5f), (height.Interracting, height.slider.value));

        HealthIndicator health = Get<NPCBehaviour>("Fish1").indicator;
        health.value = 0.5f;
        Assert.Equal(new Vector3(1, 0.3f, 1), health.sr_fill.transform.localScale);
        // After 0.6 seconds the back sprite's alpha must reach 1, compared to three decimal
        // places.
        Act("wait 0.6");
        Assert.Equal(1, health.sr_back.color.a, 3);

        Act("send Fish1 TakeDamage 5");
        var popup = Get<InGamePopup>("Popup1");
        // The damage popup shows "-5" in a colour whose red is 1 and green is 0.
        Assert.Equal(("-5", 1f, 0f), (popup.text.text, popup.text.color.r, popup.text.color.g));
        Act("wait 1.1");
        // After 1.1 seconds the popup must have deactivated itself.
        Assert.False(popup.gameObject.activeSelf);

        Transform water = GameObject.Find("Water").transform;
        // The water is flipped to -1 first, so the test can see the first press set it to 1 and
        // the second press restore it.
        water.localScale = new Vector3(1, -1, 1);
        Act("press MapButton");
        Assert.Equal((false, 1f, true), (RenderSettings.fog, water.localScale.y, Shown("MapCamera")));
        Act("press MapButton");
        Assert.Equal((true, -1f, false), (RenderSettings.fog, water.localScale.y, Shown("MapCamera")));
    }

    [Fact]
    public void DancerFoodAndAlliesReactToWhatIsNear()
    {
        Start("Game");
        Act("wait 1");
        Assert.InRange(GameObject.Find("Dancer").transform.position.x, 1, 10);
        Act("move DanceTarget 0 50 0", "wait 1");
        Assert.InRange(GameObject.Find("Dancer").transform.position.z, -29, -27);
        Assert.Equal(20, GameObject.Find("Kelp").transform.localPosition.y);

        // GetAlly must show near the two spots at x = -30 and x = 30, and hide at the origin.
        Act("move Player -30 50 27", "wait 0.1");
        Assert.True(Shown("GetAlly"));
        Act("move Player 0 50 0", "wait 0.1");
        Assert.False(Shown("GetAlly"));
        Act("move Player 30 50 27", "wait 0.1");
        Assert.True(Shown("GetAlly"));

        var ally = Get<allyScript>("Ally");
        Act("move Fish1 30 50 32", "wait 0.1");
        Assert.Same(GameObject.Find("Fish1"), Field(ally, "enemy"));
        // Moving Fish1 out of range must clear the ally's enemy, which is read through Field.
        Act("move Fish1 30 50 90", "wait 0.1");
        Assert.Null(Field(ally, "enemy"));
    }

    [Fact]
    public void CurvesDebugButtonsAndTheCoinFlip()
    {
        Start("Game");
        var curves = Get<TransformCurves>("Curves");
        Assert.Equal(2, curves.Time);
        Assert.Equal(5, curves.GetPosition(1).y, 3);
        Assert.Equal(90, curves.GetRotation(3).y);

        Act("send TestUI GetGold", "send TestUI GetMaxLevel", "send TestUI GoToNorth");
        Assert.Equal((10000, 15), (StaticData.GoldCurrent, StaticData.PlayerLevel));
        Assert.Equal(GameObject.Find("Willages/North").transform.position, PlayerController.Instance.position);

        bool heads = Lib.RND.FlipCoin();
        // The last logged line is parsed in the current culture, and heads is expected exactly
        // when that value is above 0.5.
        float rolled = float.Parse(Log.ToString().Trim().Split('\n').Last(), CultureInfo.CurrentCulture);
        Assert.Equal(rolled > 0.5f, heads);
    }
}
