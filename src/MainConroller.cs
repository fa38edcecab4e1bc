/*
 * Acts as the scene's central controller, found lazily through Instance. Awake initialises static
 * data, the pool, spawner, player, allies and tasks in that order, starts the saved mission level,
 * and wires kill rewards and completion. Finishing a level mission shows the win screen, may
 * unlock the next level and saves gold. Finishing a free quest does the same on the free screen,
 * then switches to task 0 and reactivates quest givers. Pause and Play toggle Time.timeScale and
 * the on-screen stick; several methods call static Android Java methods.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using TelvaVo.VS_Advertising;
using UnityEngine.SceneManagement;

public class MainConroller : MonoBehaviour
{
    private static MainConroller _instance = null;
    public PlayerController player;
    public MonoPull pull;
    public BotController spawn_controller;
    public TaskController task_controller;
    public PopupInfo popup;
    public UnityEngine.UI.Text gold;
    public AllayManager ally_controller;
    public MobileControlRig MCR;
    public WinScreen win_screen, win_free;
    public GameObject lose_screen;
    public TutorialController Tutor;
    public Transform water;
    public UnityEngine.UI.Text lvlText;
    /// <summary>
    /// A quest giver's mission: a random story task that needs no mission group (Kill, Eat or Reach).
    /// </summary>
    public void GetFreeQuest()
    {
        task_controller.freeMission = true;
        // Indices run from 1 to Count - 1, so task 0 is never chosen: with 5 tasks the candidates
        // are 1 to 4.
        int[] free = Enumerable.Range(1, task_controller.tasks.Count - 1).Where(i => task_controller.tasks[i].action_req == TaskAction.Kill
            || task_controller.tasks[i].action_req == TaskAction.Eat || task_controller.tasks[i].action_req == TaskAction.Reach).ToArray();
        task_controller.SetTask(free[Random.Range(0, free.Length)]);
    }

    public static MainConroller Instance
    {
        get
        {
            if (_instance == null)
            {
                // Unity's overloaded null check also treats a destroyed controller as null, so
                // after a scene load the new one is found.
                _instance = GameObject.FindObjectOfType<MainConroller>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        StaticData.Init();
        // Init builds the pools and sets MonoPull.Instance, which InGamePopup uses to return
        // itself.
        pull.Init();
        spawn_controller.Init();
        spawn_controller.OnDeath += RewardForKill;
        player.Init();
        ally_controller.Init();

        task_controller.Init();
        task_controller.SetTask(StaticData.MissionLevel);

        task_controller.OnComplete += () =>
        {
            if (!task_controller.freeMission)
            {
                if (StaticData.MissionLevel == 3 || StaticData.MissionLevel == 5 || StaticData.MissionLevel == 7)
                {
                    AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
                }
                win_screen.Show(task_controller.Current_task.reward, false);
                
                    // The highest level advances only when the finished mission is that level, so
                    // replaying an earlier one unlocks nothing.
                    if (StaticData.MissionLevel == StaticData.HigestLevel)
                {
                    StaticData.HigestLevel++;
                }

                StaticData.AddGold(task_controller.Current_task.reward);
               
                    StaticData.Save();
                   
                GMHZ_Show.Instance.ShowNow();
            }
            else
            {
                win_free.Show(task_controller.Current_task.reward, true);
                StaticData.AddGold(task_controller.Current_task.reward);
                gold.text = StaticData.GoldCurrent.ToString();
                StaticData.Save();
                GMHZ_Show.Instance.ShowNow();
                task_controller.SetTask(0);
                QuestGiversControll.Instance.ActiviteQuestGivers();
            }
        };
        gold.text = StaticData.GoldCurrent.ToString();

        // The timed display is switched on only for mission level 0, which the menu's LoadSurvive
        // selects.
        GMHZ_Show.Instance.show_on_timer = StaticData.MissionLevel == 0;
        GMHZ_Show.Instance.ShowNow();
        // The tutorial shows until the "TutorialCompleted" key holds a non-zero value; a missing
        // key reads as 0.
        if (PlayerPrefs.GetInt("TutorialCompleted", 0) == 0)
        { 
        Tutor.Show();
        }
        LVLUP(StaticData.PlayerLevel);
    }

    public void LVLUP(int lvl)
    {
        lvlText.text = lvl.ToString();
    }

    void RewardForKill(NPCBehaviour sender)
    {
        // The level is read before AddGold so that a level-up caused by this reward shows up in
        // the comparison.
        int prew_lvl = StaticData.PlayerLevel;

        StaticData.AddGold(sender.reward);
        if (StaticData.PlayerLevel > prew_lvl)
        {
            if (StaticData.MissionLevel == 0)
            { GMHZ_Show.Instance.ShowNow(); }
            popup.Show("Level UP!");
            LVLUP(StaticData.PlayerLevel);
        }
        gold.text = StaticData.GoldCurrent.ToString();
        InGamePopup reward_popup = pull.Pop("Popup").GetComponent<InGamePopup>();
        reward_popup.Show(player.transform.position, Color.yellow, "+" + sender.reward.ToString());
        // Translating relative to player.transform pushes the popup 12 units along the player's
        // forward axis.
        reward_popup.transform.Translate(0, 0, 12f, player.transform);

    }

    public void Pause()
    {

        MCR.ShowStick(false);
        // At timeScale 0, FixedUpdate stops and scaled waits such as WaitForSeconds stall until
        // Play sets it back to 1.
        Time.timeScale = 0f;
        show_pause();
    }
    public void Play(bool showStick = true)
    {
        if (showStick)
        {
            MCR.ShowStick(true);
        }
        Time.timeScale = 1f;
    }

    public void Restart()
    {
        // Restoring timeScale before loading keeps a scene loaded from pause from starting frozen.
        Play(false);
        SceneManager.LoadScene("Game");
    }

    public void Menu()
    {
        Play(false);
        SceneManager.LoadScene("Menu");
    }

    public void NextLevel()
    {
        Play(false);
        StaticData.MissionLevel++;
        StaticData.Save();
        SceneManager.LoadScene("Game");
    }

    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        StaticData.MissionLevel = StaticData.HigestLevel;
        SceneManager.LoadScene("Game");
    }



    [ContextMenu("Clear")]
    void Clear()
    {
        PlayerPrefs.DeleteAll();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        StaticData.Save();
    }
    void OnApplicationQuit()
    {
        StaticData.Save();
    }
    public void show_start()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("sstart");
    }
    public void show_pause()
    {
        using AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("sp");
    }
    public void show_fail()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("sf");
    }
    public void show_success()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("ssuc");
    }

    public void Start()
    {
    }
    public void show_resume()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("sres");
    }
}
