/*
 * Shows the mission win screen. Show first calls the named Java class, then activates the screen;
 * only a non-free win plays the animation and hides Next at the maximum level. An animation event
 * starts the money count-up, which ends by showing the exact reward, refreshing the main gold
 * label and pausing the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
    public Text money;
    public Animator anim;

    public GameObject Next;

    private int reward;
    private float money_anim_time = 1;

    [ContextMenu("Show")]
    public void Show(int reward, bool free)
    {
        show_show_win();
        if (!free)
        {
            gameObject.SetActive(true);
            this.reward = reward;
            anim.Play("WinScreen");

            if(StaticData.MissionLevel == StaticData.MaxLevel)
            {
                Next.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(true);
            this.reward = reward;
        }
    }

    public void HideStick()
    {
        MainConroller.Instance.MCR.ShowStick(false);
    }
    
    public void Pause()
    {
        MainConroller.Instance.Pause();
    }

    public void AE_ShowMoney()      // Animation Event
    {
        StartCoroutine("cr_MoneyTick");
    }

    /// <summary>
    /// Counts up linearly over money_anim_time seconds; for example, a reward of 300 at t = 0.5
    /// shows 150. The exact reward is set after the loop because the last frame stops below 100
    /// percent.
    /// </summary>
    IEnumerator cr_MoneyTick()
    {
        float t = 0;
        int val_at_tick = 0;

        while (t < money_anim_time)
        {
            float percent = t / money_anim_time;
            val_at_tick = (int)(reward * percent);
            money.text = val_at_tick.ToString();

            t += Time.deltaTime;

            yield return null;
        }

        money.text = reward.ToString();
        MainConroller.Instance.gold.text = StaticData.GoldCurrent.ToString();
        yield return null;
        Pause();
    }
    /// <summary>
    /// Calls the static method on the named Java class with no arguments; the object is disposed
    /// when the method returns.
    /// </summary>
    public void show_show_win()
    {
        using AndroidJavaObject activityContext = new AndroidJavaObject("com.unity3d.player.z");
        activityContext.CallStatic("ssuc");
    }
}
