// Stand-ins for outside code the game calls: the ad services, the rate prompt and the
// on-screen stick. They only log what would be shown, show and hide their own object, or answer
// where the host holds the stick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelvaVo.VS_Advertising
{
    public class GMHZ_Show
    {
        public static GMHZ_Show Instance = new GMHZ_Show();
        public bool show_on_timer;
        public void ShowNow() { Debug.Log("ad: interstitial shown"); }
    }
}

/// <summary>The rewarded-video service: always available, and the video ends at once.</summary>
public class MIBEVO_Show
{
    public static MIBEVO_Show Instance = new MIBEVO_Show();
    public static bool IncentivizedAvailable = true;
    public static event Action IncentivizedComplited;

    public void ShowIncentivized()
    {
        Debug.Log("ad: rewarded video shown");
        if (IncentivizedComplited != null) IncentivizedComplited();
    }
}

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUsMessage() { Debug.Log("rate: prompt shown"); }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public class MobileControlRig : MonoBehaviour
    {
        public void ShowStick(bool show) { gameObject.SetActive(show); }
    }

    /// <summary>The stick's axes, "Horizontal" and "Vertical", each -1..1, held where the host set them.</summary>
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
    }
}
