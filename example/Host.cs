// The host: what the Unity player would do. It registers the Menu and Game scenes, loads the
// scene named by the argument and passes on the user's actions read from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Host
{
    /// <summary>The project's folder, found above the program.</summary>
    public static readonly string Root = Up(AppContext.BaseDirectory);

    static string Up(string dir)
    {
        return File.Exists(Path.Combine(dir, "Game.csproj")) ? dir : Up(Path.GetDirectoryName(dir.TrimEnd('/')));
    }

    public static void Register()
    {
        Application.streamingAssetsPath = Path.Combine(Root, "StreamingAssets");
        SceneManager.Register("Menu", Scenes.Menu);
        SceneManager.Register("Game", Scenes.Game);
    }

    static void Main(string[] args)
    {
        Register();
        Engine.Load(args.Length > 0 ? args[0] : "Menu");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
            Act(line);
        Engine.Quit();
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>One action: wait S, tap X Y, key NAME, press LABEL, send OBJECT METHOD [ARG], move OBJECT X Y Z, stick X Y, screen.</summary>
    public static void Act(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        switch (w[0])
        {
            case "wait": Engine.Run(F(w[1])); return;
            case "tap": Engine.Tap(F(w[1]), F(w[2])); break;
            case "key": Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "stick":
                CrossPlatformInputManager.SetAxis("Horizontal", F(w[1]));
                CrossPlatformInputManager.SetAxis("Vertical", F(w[2]));
                break;
            case "press":
                string label = line.Trim().Substring(6);
                Button button = UnityEngine.Object.FindObjectsOfType<Button>()
                    .FirstOrDefault(b => b.name == label || b.GetComponentsInChildren<Text>().Any(t => t.text == label));
                if (button == null) Console.WriteLine("no button " + label);
                else if (!button.interactable) Console.WriteLine("button " + label + " is locked");
                else button.onClick.Invoke();
                break;
            case "send":
            case "move":
                if (target == null) { Console.WriteLine("no object " + w[1]); return; }
                if (w[0] == "move") target.transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4]));
                else target.SendMessage(w[2], w.Length > 3 ? w[3] : null);
                break;
            case "screen":
                foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(t.name + ": " + t.text);
                foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.WriteLine(t.name + ": " + t.text);
                return;
            default: Console.WriteLine("unknown action " + w[0]); return;
        }
        Engine.Frame();
    }
}
