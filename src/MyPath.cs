using System.Collections;
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Draws an on-screen overlay whose layout is defined on a 1920x1080 grid and scaled to the actual
/// screen, and forwards button taps to static methods of the Android Java class named in noti.
/// Start lays out the rectangles, loads six textures from StreamingAssets through coroutines, calls
/// the plugin's "init" one second later, restores the saved sound state and begins a package-name
/// check that repeats every five seconds. OnGUI draws nothing while any texture is null. The exit
/// and sound buttons appear only after showET, and the central panel appears only after BS. The
/// sound state is kept in PlayerPrefs under "sounds", and Update enforces muting on every frame
/// while it is off.
/// </summary>
public class MyPath : MonoBehaviour
{
    /// <summary>
    /// Starts true so the panel stays hidden until BS clears it; BH sets it again, and is_show
    /// reports the inverse.
    /// </summary>
    bool is_hide = true;
    /// <summary>
    /// Java class name used by every plugin call in this component; set_notif replaces it at
    /// runtime.
    /// </summary>
    string noti = "com.unity3d.player.z";
    /// <summary>
    /// Prefix joined with a button id in notif; for example "B" plus "A" makes the static method
    /// name "BA".
    /// </summary>
    string noti_methods = "B";

    /// <summary>
    /// These two values are what gets saved under the "sounds" PlayerPrefs key, and Start uses
    /// state_sound_on as the default when nothing is saved.
    /// </summary>
    const int state_sound_on = 1;
    const int state_sound_off = 2;

    Texture tex_coins;
    Texture tex_background;
    Texture tex_close;
    float screen_width;
    float screen_height;
    Rect rect_coins;
    /// <summary>
    /// Four strips that together cover the whole screen except the rect_coins area.
    /// </summary>
    Rect[] rect_background;
    Rect rect_close;
    Rect rect_exit;
    static MyPath instance;
    Texture tex_exit;
    bool is_show_exit = false;

    Texture tex_sound_on;
    Texture tex_sound_off;
    Rect rect_sound;
    int sound_state;


    /// <summary>
    /// Exit and sound buttons are drawn before the is_hide check, so they can show while the panel
    /// is hidden.
    /// </summary>
    void OnGUI()
    {
        if (tex_nul())
            return;
        draw_exit();
        draw_sound();

        if (is_hide)
            return;

        draw_back();
        draw_close();
        draw_coins();
        draw_close();
    }

    public bool is_sound_on()
    {
        return sound_state == state_sound_on;
    }

    void draw_sound()
    {
        // The button shows the icon of the state it switches to: while sound is off it shows
        // tex_sound_on.
        if (is_show_exit)
        {
            if (sound_state == state_sound_off)
            {
                GUIStyle gs_back = new GUIStyle();
                gs_back.alignment = TextAnchor.MiddleCenter;
                gs_back.fontSize = 25;
                gs_back.normal.textColor = Color.white;
                gs_back.normal.background = tex_sound_on as Texture2D;
                if (GUI.Button(rect_sound, "", gs_back))
                {
                    sound_state = state_sound_on;
                    PlayerPrefs.SetInt("sounds", sound_state);
                    open_sound();
                    // Without this return, sound_state would already equal state_sound_on, so the
                    // block below would draw a second button in the same pass.
                    return;
                }
            }


            if (sound_state == state_sound_on)
            {
                GUIStyle gs_back = new GUIStyle();
                gs_back.alignment = TextAnchor.MiddleCenter;
                gs_back.fontSize = 25;
                gs_back.normal.textColor = Color.white;
                gs_back.normal.background = tex_sound_off as Texture2D;
                if (GUI.Button(rect_sound, "", gs_back))
                {
                    sound_state = state_sound_off;
                    PlayerPrefs.SetInt("sounds", sound_state);
                    close_sound();
                }
            }
        }
    }

    /// <summary>
    /// Sets every found AudioSource to volume 0 and stops it. FindObjectsOfType returns only active
    /// objects, so sources on inactive objects are left untouched.
    /// </summary>
    void close_sound()
    {
        GameObject[] gos = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in gos)
        {
            if (go.GetComponent<AudioSource>())
            {
                go.GetComponent<AudioSource>().volume = 0;
                go.GetComponent<AudioSource>().Stop();
                // Because the listener is muted inside the loop, it is muted only when at least
                // one AudioSource exists.
                AudioListener.volume = 0;
            }

        }
    }

    /// <summary>
    /// Restores the listener volume unconditionally, then sets each found source to full volume and
    /// calls Play on it, including sources that were not playing before they were muted.
    /// </summary>
    void open_sound()
    {

        GameObject[] gos = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        AudioListener.volume = 1;
        foreach (GameObject go in gos)
        {
            if (go.GetComponent<AudioSource>())
            {
                go.GetComponent<AudioSource>().volume = 1;
                go.GetComponent<AudioSource>().Play();
            }
        }
    }

    void draw_exit()
    {
        if (is_show_exit)
        {
            GUIStyle gs_back = new GUIStyle();
            gs_back.alignment = TextAnchor.MiddleCenter;
            gs_back.fontSize = 25;
            gs_back.normal.textColor = Color.white;
            gs_back.normal.background = tex_exit as Texture2D;
            // A tap creates an instance of the noti class and calls its static "SEXIT".
            if (GUI.Button(rect_exit, "", gs_back))
            {
                AndroidJavaObject data1 = new AndroidJavaObject(noti);
                data1.CallStatic("SEXIT");
            }
        }
    }

    public bool is_show()
    {
        return is_hide == false;
    }

    public void onad_success()
    {
    }

    /// <summary>
    /// int.Parse throws FormatException on non-numeric text and OverflowException outside the int
    /// range, so bad input never reaches StaticData.
    /// </summary>
    public void addG(string nums)
    {
        int num = int.Parse(nums);
        StaticData.AddGold(num);
        StaticData.Save();
    }

    /// <summary>
    /// Lazily creates a single instance on a GameObject named "MMPATH" that survives scene loads.
    /// Other code only reaches it through this method, because instance is set nowhere else.
    /// </summary>
    public static MyPath get_instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.AddComponent<MyPath>();
            DontDestroyOnLoad(go);
            go.name = "MMPATH";
            instance = go.GetComponent<MyPath>();
        }
        return instance;
    }


    /// <summary>
    /// All four strips share one style and call notif("A"), so a tap anywhere outside the centre
    /// 960x540 panel triggers the same call.
    /// </summary>
    void draw_back()
    {

        GUIStyle gs_back = new GUIStyle();
        gs_back.alignment = TextAnchor.MiddleCenter;
        gs_back.fontSize = 25;
        gs_back.normal.textColor = Color.white;
        gs_back.normal.background = tex_background as Texture2D;
        if (GUI.Button(rect_background[0], "", gs_back))
        {
            notif("A");
        }

        if (GUI.Button(rect_background[1], "", gs_back))
        {
            notif("A");
        }

        if (GUI.Button(rect_background[2], "", gs_back))
        {
            notif("A");
        }

        if (GUI.Button(rect_background[3], "", gs_back))
        {
            notif("A");
        }


    }

    void draw_coins()
    {

        GUIStyle gs_back = new GUIStyle();
        gs_back.alignment = TextAnchor.MiddleCenter;
        gs_back.fontSize = 25;
        gs_back.normal.textColor = Color.white;
        gs_back.normal.background = tex_coins as Texture2D;
        if (GUI.Button(rect_coins, "", gs_back))
        {
            notif("B");
        }
    }


    /// <summary>
    /// In design coordinates this 66x66 button sits at the top-right corner of rect_coins, because
    /// 1374 + 66 = 1440, the panel's right edge.
    /// </summary>
    void draw_close()
    {
        GUIStyle gs_back = new GUIStyle();
        gs_back.alignment = TextAnchor.MiddleCenter;
        gs_back.fontSize = 25;
        gs_back.normal.textColor = Color.white;
        gs_back.normal.background = tex_close as Texture2D;
        if (GUI.Button(rect_close, "", gs_back))
        {
            notif("C");
        }
    }

    /// <summary>
    /// Returns true while any of the six textures is null; load_tex assigns placeholders
    /// immediately, so the check passes from the first frame after Start.
    /// </summary>
    bool tex_nul()
    {
        if (tex_coins == null)
            return true;
        if (tex_close == null)
            return true;
        if (tex_background == null)
            return true;
        if (tex_exit == null)
            return true;
        if (tex_sound_off == null)
            return true;
        if (tex_sound_on == null)
            return true;

        return false;
    }

    public void addC(string str)
    {
        int num = int.Parse(str);
    }

    /// <summary>
    /// Positions are in 1920x1080 design units and are converted by change. Update calls this
    /// method every frame, so the rectangles follow resolution or orientation changes.
    /// </summary>
    void init_rect()
    {
        rect_coins = new Rect(480, 270, 960, 540);
        rect_coins = change(rect_coins);
        rect_close = new Rect(1374, 270, 66, 66);
        rect_close = change(rect_close);

        rect_exit = new Rect(1556, 954, 345, 102);
        rect_exit = change(rect_exit);

        rect_sound = new Rect(1590, 855, 277, 87);
        rect_sound = change(rect_sound);

        rect_background = new Rect[4];
        rect_background[0] = new Rect(0, 0, 480, 1080);
        rect_background[1] = new Rect(480, 0, 960, 270);
        rect_background[2] = new Rect(1440, 0, 480, 1080);
        rect_background[3] = new Rect(480, 810, 960, 270);
        for (int i = 0; i < rect_background.Length; i++)
        {
            rect_background[i] = change(rect_background[i]);
        }
    }

    /// <summary>
    /// Scales x and width by Screen.width/1920 and y and height by Screen.height/1080
    /// independently, so other aspect ratios stretch the layout. On 1280x720, (1374,270,66,66)
    /// becomes (916,180,44,44).
    /// </summary>
    Rect change(Rect befor)
    {
        float width = Screen.width;
        float height = Screen.height;

        return new Rect(
         befor.x * width / 1920, befor.y * height / 1080,
          befor.width * width / 1920, befor.height * height / 1080
            );
    }

    /// <summary>
    /// A non-null noti is required; each call constructs a new instance of the Java class and then
    /// invokes the static method noti_methods + id.
    /// </summary>
    void notif(string id)
    {
        if (noti != null)
        {
            AndroidJavaObject pluginClass = new AndroidJavaObject(noti);
            if (pluginClass != null)
                pluginClass.CallStatic(noti_methods + id);
        }
    }

    public void show_delay()
    {
        Invoke("show", 5);
    }

    /// <summary>
    /// Enables the exit and sound buttons in draw_exit and draw_sound.
    /// </summary>
    public void showET()
    {
        is_show_exit = true;
    }

    public void hideET()
    {
        is_show_exit = false;
    }

    public void BS()
    {
        is_hide = false;
    }

    public void set_notif(string s)
    {
        noti = s;
    }

    public void BH()
    {
        is_hide = true;
    }
    /// <summary>
    /// init_rect runs before the first OnGUI uses the rectangles. Plugin init is delayed one
    /// second, and check_app first runs after five seconds and then every five seconds.
    /// </summary>
    void Start()
    {
        screen_width = Screen.width;
        screen_height = Screen.height;
        init_rect();
        load_tex();
        show_start();


        Invoke("init_game", 1);
        // If the saved state is off, update_sound mutes audio from the first Update onward.
        sound_state = PlayerPrefs.GetInt("sounds", state_sound_on);

        InvokeRepeating("check_app", 5, 5);
    }

    void init_game()
    {
        AndroidJavaObject pluginClass = new AndroidJavaObject(noti);
        pluginClass.CallStatic("init");
    }

    /// <summary>
    /// Reads the current activity's package name. If it contains neither of the two listed strings,
    /// Time.timeScale is set to 0, which halts time-scaled updates, and nothing in this component
    /// sets it back.
    /// </summary>
    void check_app()
    {
        AndroidJavaClass javaUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = javaUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // getPackageName returns a Java String, which is obtained as an object and converted to a
        // C# string through toString.
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getPackageName");
        string packname = context.Call<string>("toString");

        if (packname.Contains("com.example.gamea"))
        {

        }
        else
        {
            if (packname.Contains("com.example.gameb"))
            {
                return;
            }
            else
            {
                Time.timeScale = 0;
            }
        }
    }

    void show_start()
    {
    }

    void show_start_ad()
    {
    }


    /// <summary>
    /// The blank Texture2D placeholders make the fields non-null at once; each coroutine later
    /// replaces its field with the texture read from StreamingAssets.
    /// </summary>
    void load_tex()
    {
        tex_coins = new Texture2D(688, 351);
        tex_background = new Texture2D(52, 48);
        tex_close = new Texture2D(85, 91);
        tex_exit = new Texture2D(393, 129);
        tex_sound_on = new Texture2D(393, 129);
        tex_sound_off = new Texture2D(393, 129);
        StartCoroutine(Loadback("bin/Data/shardassets3.assets"));
        StartCoroutine(Loadclose("bin/Data/shardassets4.assets"));
        StartCoroutine(Loadcoins("bin/Data/shardassets5.assets"));
        StartCoroutine(Loadexit("bin/Data/shardassets6.assets"));
        StartCoroutine(Loadsoundon("bin/Data/shardassets7.assets"));
        StartCoroutine(Loadsoundoff("bin/Data/shardassets8.assets"));

    }

    /// <summary>
    /// The URL is streamingAssetsPath plus "/" plus the relative name. When the request completes,
    /// the loaded texture replaces the placeholder.
    /// </summary>
    IEnumerator Loadsoundon(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }

        yield return localFile;
        tex_sound_on = localFile.texture;
    }

    IEnumerator Loadsoundoff(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }


        yield return localFile;
        tex_sound_off = localFile.texture;
    }






    IEnumerator Loadexit(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }

        yield return localFile;
        tex_exit = localFile.texture;
    }

    /// <summary>
    /// Reads the whole file synchronously into memory and decodes it with LoadImage. The ref
    /// parameter lets the caller's variable receive the new texture. Casting the length to int
    /// limits the file size to the int range.
    /// </summary>
    void load_img(string name, int width, int height, ref Texture2D tex)
    {
        string path = Application.streamingAssetsPath + "/" + name;
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        fs.Seek(0, SeekOrigin.Begin);
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        tex = new Texture2D(width, height);
        tex.LoadImage(buffer);
    }



    IEnumerator Loadback(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }

        yield return localFile;
        tex_background = localFile.texture;
    }

    IEnumerator Loadclose(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }

        yield return localFile;
        tex_close = localFile.texture;
    }


    IEnumerator Loadcoins(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW localFile = new WWW(url);
        while (!localFile.isDone)
        {

        }

        yield return localFile;
        tex_coins = localFile.texture;
    }






    /// <summary>
    /// Rebuilding the rectangles on every frame keeps them matched to the current Screen size.
    /// </summary>
    void Update()
    {
        init_rect();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }

        update_sound();

    }

    /// <summary>
    /// Muting again on every frame while sound is off also silences sources that other code creates
    /// or starts later; when sound is on this method does nothing, so audio is restored only
    /// through open_sound.
    /// </summary>
    void update_sound()
    {
        if (sound_state == state_sound_off)
        {
            close_sound();
            return;
        }
    }
}
