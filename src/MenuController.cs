/*
 * Builds the level-select screen. Awake creates one button per level in grid blocks of
 * CountInGroup, sizes the scroll content and unlocks buttons from saved progress. Swipe shifts the
 * content by a fixed step and sets the forward and back buttons by position. LoadLevel hides the
 * menus, shows a loading bar and loads the Game scene asynchronously, activating it only after the
 * bar finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public Sprite lvl_opened, lvl_completed;
    public RectTransform Levels, Scroll;
    public LvlButton PrefabBtn;
    public GridLayoutGroup PrefabBlock;
    public List<LvlButton> lvl_buttons;
    public Button Forw, Prew;
    [SerializeField]
    private bool openAllLevels;
    float Spacing;
    [Header("CountLevels = StaticData.Maxlevel")]
    public int CountLevels;
    public int CountInGroup = 15;

    void Awake()
    {
        StaticData.Init();
        CountLevels = StaticData.MaxLevel;
        Forw.interactable = true;
        Prew.interactable = false;
        lvl_buttons = new List<LvlButton>();
        GLG_Block = Instantiate(PrefabBlock);
        GLG_Block.transform.SetParent(Levels);
        GLG_Block.transform.localScale = Vector3.one;
        GLG_Block.name = "Block_1";
        Vector2 size = Levels.sizeDelta;

        GridLayoutGroup glg = Levels.GetComponent<GridLayoutGroup>();

        Spacing = glg.spacing.x;
        glg.padding.left = (int)Spacing /2;
        glg.padding.right = (int)Spacing / 2;
        // With 40 levels and 15 per group, 40 / 15 is 2 in integer division, so room is made for 3
        // blocks, each cellSize.x * constraintCount + Spacing wide.
        size.x = (GLG_Block.cellSize.x * GLG_Block.constraintCount + Spacing) * ((CountLevels / CountInGroup) + 1);
        Levels.sizeDelta = size;

        Vector2 pos = Levels.anchoredPosition;
        pos.x = size.x / 2;
        Scroll.anchoredPosition = pos;

        int block = 1;
        for (int i = 1; i <= CountLevels; i++)
        {
            LvlButton btn = Instantiate(PrefabBtn);
            btn.transform.SetParent(GLG_Block.transform);
            btn.transform.localScale = Vector3.one;
            btn.Set(i, LoadLevel);
            // A new block opens after every CountInGroup-th button: buttons 1 to 15 fill Block_1
            // and button 16 starts Block_2.
            if (i % CountInGroup == 0 && i != 0)
            {
                block++;
                GLG_Block = Instantiate(PrefabBlock);
                GLG_Block.transform.SetParent(Levels);
                GLG_Block.transform.localScale = Vector3.one;
                GLG_Block.name = "Block_" + block;
            }
            lvl_buttons.Add(btn);
        }
        OpenLevels();

    }

    public void Swipe(int dir)
    {
        Vector2 pos = Levels.anchoredPosition;
        // The step comes from the Levels grid's cell width minus half the screen width: a 1200
        // cell on a 1080 screen gives 660.
        float dX = Levels.GetComponent<GridLayoutGroup>().cellSize.x- Screen.width/2;
        Debug.Log(dX);
        pos.x -= dir * dX;
        Levels.anchoredPosition = pos;
        // A position of exactly -40 or 40 matches none of these checks, so the buttons keep their
        // previous state.
        if (pos.x < -40)
        {
            Forw.interactable = false;
            Prew.interactable = true;
        }
        if (pos.x > 40)
        {
            Forw.interactable = true;
            Prew.interactable = false;
        }

        if (pos.x > -40 && pos.x < 40)
        {
            Forw.interactable = true;
            Prew.interactable = true;
        }
    }


    public void OpenLevels()
    {
        int uCount = 0;
        if (openAllLevels)
        {
            uCount = CountLevels;
        }
        else
        {
            uCount = StaticData.HigestLevel;
        }
        // Levels 1 to uCount get the completed sprite; the current mission level is then marked
        // opened, which overrides its sprite if it falls in that range.
        for (int i = 0; i < uCount; i++)
        {
            lvl_buttons[i].btn.interactable = true;
            lvl_buttons[i].GetComponent<Image>().sprite = lvl_completed;
        }
        if (StaticData.MissionLevel != 0)
        { 
        // Levels are 1-based here, so level 1 maps to lvl_buttons[0]; level 0, set by LoadSurvive,
        // has no button.
        lvl_buttons[StaticData.MissionLevel - 1].btn.interactable = true;
        lvl_buttons[StaticData.MissionLevel - 1].GetComponent<Image>().sprite = lvl_opened;
        }
    }


    public void LoadSurvive()
    {
        StaticData.MissionLevel = 0;
        LoadLevel();

    }
    public void LoadLevel()
    {
        MainMenu.SetActive(false);
        LevelsContainer.SetActive(false);
        Loading.SetActive(true);
        StartCoroutine(cr_LoadLevel());
        Invoke("show_level_start", 5f);
        hide_exit();
    }
    IEnumerator cr_LoadLevel()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync("Game");
        // While activation is held back, the load's progress stops at 0.9, so the wait below
        // checks for 0.9 rather than 1.
        ao.allowSceneActivation = false;
        // Shows a fixed 3-second bar before waiting for the load to be ready to activate.
        float time = 3, timeCounter = 0;
        while (timeCounter < time)
        {
            // Unscaled time keeps the bar moving even if timeScale was left at 0.
            timeCounter += Time.unscaledDeltaTime;
            ProgressBar.value = timeCounter / time;
            yield return null;
        }
        ProgressBar.value = 1f;
        while (ao.progress < 0.9f)
        {
            yield return null;
        }
        ao.allowSceneActivation = true;
        yield return null;
    }
    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }
	public GameObject Loading;
	public GameObject MainMenu;
	public GameObject LevelsContainer;
	public Slider ProgressBar;

    GridLayoutGroup GLG_Block;
	public void Quit ()
	{


	}
    public void Start()
    {
        create_obj();
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("ssm");
    }

    public void create_obj()
    {
        MyPath.get_instance();
    }

    public void show_level_start()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("sstart");
    }

    public void hide_exit()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity3d.player.z");
        jo.CallStatic("HDET");
    }
}
