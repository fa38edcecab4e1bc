// Stands in for the Unity engine's player loop: lifecycle messages, coroutines, invokes, the
// physics step, input, scene loads, time, the screen and the saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host does to the engine: frames, time, touches and keys.</summary>
    public static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static int hold;
        internal static int frame;
        internal static double now;
        static double fixed_time;
        internal static string next_scene;
        internal static AsyncOperation next_load;
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<MonoBehaviour> Scripts()
        {
            return all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>Awake and OnEnable for what became active, OnDisable for what did not stay so.</summary>
        internal static void Refresh(GameObject g, bool tree = true)
        {
            // While a scene builder runs (hold above 0) nothing wakes, so Awake and OnEnable come
            // after the whole scene is built; Unity calls them inside AddComponent on an active
            // object.
            if (hold > 0 || g.destroyed) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                if (g.activeInHierarchy)
                {
                    if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
                    if (mb.enabled && !mb.on_enabled && g.activeInHierarchy) { mb.on_enabled = true; mb.Send("OnEnable"); }
                }
                else mb.StopAllCoroutines();
                if (mb.on_enabled && (!mb.enabled || !g.activeInHierarchy)) { mb.on_enabled = false; mb.Send("OnDisable"); }
            }
            if (tree)
                foreach (Transform child in g.transform.children.ToArray())
                    Refresh(child.gameObject);
        }

        public static void Frame()
        {
            frame++;
            // Each frame is always 1/60 s times timeScale here; Unity measures real frame time.
            Time.deltaTime = 1f / 60 * Time.timeScale;
            now += Time.deltaTime;
            foreach (var mb in Scripts())
                if (!mb.started && Live(mb)) { mb.started = true; mb.Send("Start"); }
            fixed_time += Time.deltaTime;
            while (fixed_time >= Time.fixedDeltaTime - 1e-6)
            {
                fixed_time -= Time.fixedDeltaTime;
                foreach (var mb in Scripts()) if (mb.started && Live(mb)) mb.Send("FixedUpdate");
                PhysicsStep();
            }
            // No LateUpdate is sent here, though Unity sends it after Update.
            foreach (var mb in Scripts()) if (mb.started && Live(mb)) mb.Send("Update");
            foreach (var mb in Scripts())
            {
                foreach (Coroutine c in mb.routines.ToArray())
                    if (MonoBehaviour.Due(c)) MonoBehaviour.Step(c);
                mb.routines.RemoveAll(c => c.done);
            }
            foreach (var mb in Scripts()) if (!mb.destroyed) mb.RunInvokes();
            foreach (var mb in Scripts()) if (Live(mb)) mb.Send("OnGUI");
            Input.Clear();
            foreach (Object o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            if (next_scene != null && (next_load == null || next_load.allowSceneActivation)) LoadNow();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }

        public static void Tap(float x, float y) { Input.tap = new Vector2(x, y); Input.mouse_up = true; }
        public static void Press(KeyCode key) { Input.keys.Add(key); }

        /// <summary>Loads a scene at once: what is not kept is destroyed, then the scene's builder runs.</summary>
        public static void Load(string scene) { next_scene = scene; LoadNow(); }

        /// <summary>The app closes: scripts hear OnApplicationQuit and the preferences are written.</summary>
        public static void Quit()
        {
            foreach (var mb in Scripts()) if (mb.awoken) mb.Send("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object, kept ones too, and sets time back to its start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in all.ToArray()) if (g.transform.parent == null) Kill(g);
            Time.timeScale = 1;
            now = fixed_time = 0;
            next_scene = null;
            doomed.Clear();
        }

        static void LoadNow()
        {
            string scene = next_scene;
            next_scene = null;
            foreach (GameObject g in all.ToArray())
                if (g.transform.parent == null && !g.keep) Kill(g);
            hold++;
            scenes[scene]();
            hold--;
            foreach (GameObject g in all.ToArray())
                if (g.transform.parent == null) Refresh(g);
            if (next_load != null) next_load.isDone = true;
            next_load = null;
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.Tree().Reverse().ToArray())
                {
                    foreach (Component part in t.gameObject.components.ToArray()) Kill(part);
                    t.gameObject.destroyed = true;
                    all.Remove(t.gameObject);
                }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                return;
            }
            if (o is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.on_enabled) { mb.on_enabled = false; mb.Send("OnDisable"); }
                if (mb.awoken) mb.Send("OnDestroy");
            }
            o.destroyed = true;
            if (o is Component c && !c.go.destroyed && !(c is Transform)) c.go.components.Remove(c);
        }

        /// <summary>Each collider is a sphere about its object; pairs on one root are skipped.</summary>
        static void PhysicsStep()
        {
            Collider[] cols = all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if (cols[i].transform.Root() != cols[j].transform.Root()
                        && Vector3.Distance(cols[i].transform.position, cols[j].transform.position) < cols[i].Radius + cols[j].Radius)
                        touching.Add((cols[i], cols[j]));
            foreach (var pair in touching)
                Contact(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts)
                if (!touching.Contains(pair) && cols.Contains(pair.Item1) && cols.Contains(pair.Item2))
                    Contact(pair, "Exit");
            contacts = touching;
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            // Trigger messages are sent here with no Rigidbody on either object; Unity needs one
            // on at least one side.
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            // Solid pairs get Enter and Exit but never OnCollisionStay, which Unity sends each
            // physics step while they touch.
            if (!trigger && phase == "Stay") return;
            pair.a.gameObject.SendMessage(trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? pair.b : new Collision(pair.b));
            pair.b.gameObject.SendMessage(trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? pair.a : new Collision(pair.a));
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 here, while Unity lets it be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)Engine.now; } }
        public static float unscaledDeltaTime { get { return 1f / 60; } }
    }

    public enum KeyCode { None, Backspace, Return, Escape, Space }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouse_up;
        internal static Vector2? tap;
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouse_up; }
        internal static void Clear() { keys.Clear(); mouse_up = false; tap = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen stays 1280 by 720 until SetResolution; Unity reports the real window size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Application
    {
        public static string streamingAssetsPath { get; set; }
        /// <summary>
        /// A fixed value here, not the identifier from the build's player settings.
        /// </summary>
        public static string identifier { get { return "com.DefaultCompany.Game"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
        public static void LogException(Exception e) { LogError(e); }
    }

    /// <summary>Kept in the file named by PLAYERPREFS (default playerprefs.txt), read at first use, written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllLines(Path, Values.Select(p => p.Key + "=" + p.Value)); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
        public float progress { get { return isDone ? 1 : 0.9f; } }
    }

    public static class GUI
    {
        /// <summary>True for the first button drawn this frame whose rect holds the tap; the tap is used up.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // Nothing is drawn, and the text and style are ignored.
            if (Input.tap == null || !position.Contains(Input.tap.Value)) return false;
            Input.tap = null;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's builder for a scene: it makes the objects the scene file would.</summary>
        public static void Register(string name, Action build) { Engine.scenes[name] = build; }
        public static void LoadScene(string name) { Engine.next_scene = name; }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            Engine.next_scene = name;
            return Engine.next_load = new AsyncOperation();
        }
    }
}
