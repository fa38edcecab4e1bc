using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene the way the program does, from a clean save, and acts as the user.</summary>
static class Play
{
    public static StringWriter Log;

    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
        Host.Register();
    }

    /// <summary>Saved values as "Key=1 Other=2"; the tutorial counts as done unless they say otherwise.</summary>
    public static void Start(string scene, string saved = "")
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        foreach (string pair in saved.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            PlayerPrefs.SetInt(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
        ForgetSave();
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Horizontal", 0);
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Vertical", 0);
        UnityEngine.Random.InitState(7);
        Log = new StringWriter();
        Console.SetOut(Log);
        Engine.Load(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>As at a new start of the program: StaticData.Init reads the saves again.</summary>
    public static void ForgetSave()
    {
        typeof(StaticData).GetField("loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    public static void Act(params string[] actions)
    {
        foreach (string action in actions) Host.Act(action);
    }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static bool Shown(string name) { return GameObject.Find(name) != null; }
    public static object Field(object obj, string name)
    {
        return obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
    }
}
