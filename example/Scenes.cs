// The two scenes, built as their scene files would be: objects, components, field values and
// the buttons' listeners.
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Scenes
{
    /// <summary>
    /// Makes a named object and hangs it under parent without keeping world position, so x, y and z
    /// become an offset from the parent; the active flag is set last. Parent must be a GameObject
    /// or a Component, since anything else fails the cast to Component; with null the object is a
    /// root at world x, y, z.
    /// </summary>
    static GameObject Obj(string name, Object parent = null, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent is GameObject p ? p.transform : ((Component)parent).transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Like Obj but at the parent's origin, returning the new component so callers can set its
    /// fields at once.
    /// </summary>
    static T Add<T>(string name, Object parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static RectTransform UI(string name, Object parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<RectTransform>();
    }

    static Text Label(string name, Object parent, string text = "")
    {
        Text t = UI(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Adds a child label named Text that shows the button's own name, so Pause reads Pause;
    /// without click no listener is added, as for Earn, Clicker and WhaleMenu.
    /// </summary>
    static Button Btn(string name, Object parent, UnityAction click = null)
    {
        Button b = UI(name, parent).gameObject.AddComponent<Button>();
        Label("Text", b, name);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    /// <summary>
    /// Writes a private instance field by reflection. A wrong name gives a null field, and SetValue
    /// then throws NullReferenceException; a value of another type makes SetValue throw
    /// ArgumentException; private fields declared on a base class are not found.
    /// </summary>
    static void Set(object obj, string field, object value)
    {
        obj.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(obj, value);
    }

    public static void Menu()
    {
        var menu = Add<MenuController>("MenuController");
        menu.lvl_opened = new Sprite { name = "lvl_opened" };
        menu.lvl_completed = new Sprite { name = "lvl_completed" };

        // The holder is inactive, so the templates under it are inactive in the hierarchy, and the
        // engine gives their scripts no Awake, Start or Update while they stay there.
        var prefabs = Obj("Prefabs", null, false);
        // The button template gets its Button, an Image and a child label, and LvlButton stores
        // the Button and the label.
        menu.PrefabBtn = UI("LvlButton", prefabs).gameObject.AddComponent<LvlButton>();
        menu.PrefabBtn.btn = menu.PrefabBtn.gameObject.AddComponent<Button>();
        menu.PrefabBtn.gameObject.AddComponent<Image>();
        menu.PrefabBtn.label = Label("Text", menu.PrefabBtn);
        menu.PrefabBlock = UI("Block", prefabs).gameObject.AddComponent<GridLayoutGroup>();
        menu.PrefabBlock.cellSize = new Vector2(100, 100);
        menu.PrefabBlock.constraintCount = 5;

        menu.MainMenu = UI("MainMenu", null).gameObject;
        Btn("Survive", menu.MainMenu.transform, menu.LoadSurvive);
        menu.LevelsContainer = UI("LevelsContainer", null).gameObject;
        menu.Scroll = UI("Scroll", menu.LevelsContainer.transform);
        menu.Levels = UI("Levels", menu.Scroll);
        GridLayoutGroup grid = menu.Levels.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(1240, 600);
        grid.spacing = new Vector2(20, 20);
        // Moves the grid by one cell width less half the screen: 1240 - 1280 / 2 = 600 on a
        // 1280-wide screen; Screen.width / 2 is integer division, so a 1281-wide screen also gives
        // 640.
        menu.Levels.anchoredPosition = new Vector2(grid.cellSize.x - Screen.width / 2, 0);
        // Both lambdas capture menu, so Forward calls Swipe(1) and Back calls Swipe(-1) on the
        // same controller.
        menu.Forw = Btn("Forward", menu.LevelsContainer.transform, () => menu.Swipe(1));
        menu.Prew = Btn("Back", menu.LevelsContainer.transform, () => menu.Swipe(-1));
        menu.Loading = UI("Loading", null, false).gameObject;
        menu.ProgressBar = UI("ProgressBar", menu.Loading.transform).gameObject.AddComponent<Slider>();
        Add<AudioSource>("Music").Play();
    }

    /// <summary>
    /// Builds one creature of type T with the defaults shared by fish, sharks and hunters. Its
    /// single task key is what BotController.FindWithKey matches through task_keys. The result is
    /// typed as NPCBehaviour, so callers that need T's own fields cast back, as the shark maker
    /// does.
    /// </summary>
    static NPCBehaviour Creature<T>(string name, Object parent, string key, bool active, float x = 0, float y = 0, float z = 0) where T : NPCBehaviour
    {
        T npc = Obj(name, parent, active, x, y, z).AddComponent<T>();
        npc.tag = "Animal";
        npc.task_keys = new[] { key };
        npc.anim = npc.gameObject.AddComponent<Animator>();
        npc.gameObject.AddComponent<Rigidbody>();
        // The trigger sphere, radius 2, is kept as InteractableTrigger; the engine's sphere test
        // counts it as touching when centres are closer than 2 plus the other collider's radius.
        npc.InteractableTrigger = npc.gameObject.AddComponent<SphereCollider>();
        npc.InteractableTrigger.isTrigger = true;
        npc.InteractableTrigger.radius = 2;
        npc.anim_ref = npc.gameObject.AddComponent<AnimationEventRef>();
        npc.head = Obj("Head", npc, true, 0, 0, 1).transform;
        // The health indicator is a child with back and fill sprites, and only the fill is
        // stretched, to 2 by 0.3.
        npc.indicator = Add<HealthIndicator>("Health", npc);
        npc.indicator.sr_back = Add<SpriteRenderer>("Back", npc.indicator);
        npc.indicator.sr_fill = Add<SpriteRenderer>("Fill", npc.indicator);
        npc.indicator.sr_fill.transform.localScale = new Vector3(2, 0.3f, 1);
        // These names match the AudioSource children that Game puts under Sounder.
        npc.hit_snd = "hit";
        npc.attack_snd = "attack";
        npc.coward = true;
        npc.damage = 0;
        npc.mobility = 0.5f;
        npc.rotation_speed = 2;
        npc.walk_speed = 2;
        npc.min_state_time = 1;
        npc.max_state_time = 3;
        npc.dash_speed = 5;
        npc.attack_cd = 1;
        npc.attack_range = 3.5f;
        npc.calm_down_distance = 40;
        npc.dead_timer = 3;
        npc.max_hp = 20;
        npc.reward = 40;
        npc.eatable_corpse = true;
        // The values pair health with 20 and hunger with 10, in the same StatValuePair form as the
        // kelp's.
        npc.values = new[] { new StatValuePair { type = StatType.health, value = 20 }, new StatValuePair { type = StatType.hunger, value = 10 } };
        return npc;
    }

    /// <summary>A pool: its first child the template, then free entries named key1, key2, …</summary>
    static void Pool(MonoPull pull, string key, System.Func<string, Object, bool, Component> make)
    {
        // The group is named after the key and hangs under the pool's object, and make builds
        // every entry inactive.
        var group = Obj(key, pull);
        make(key, group, false);
        // For key Fish this makes Fish1, Fish2 and Fish3, so each key has four objects: three
        // entries beyond the template, one more than the spawner's count of 2.
        for (int i = 1; i <= 3; i++) make(key + i, group, false);
    }

    /// <summary>
    /// Both win screens come from here and start hidden; their buttons call NextLevel, Restart and
    /// Menu on the given controller, and only Next is kept.
    /// </summary>
    static WinScreen Win(string name, Component canvas, MainConroller main)
    {
        var win = UI(name, canvas, false).gameObject.AddComponent<WinScreen>();
        win.money = Label("Money", win);
        win.anim = win.gameObject.AddComponent<Animator>();
        win.Next = Btn("Next", win, main.NextLevel).gameObject;
        Btn("Restart", win, main.Restart);
        Btn("Menu", win, main.Menu);
        return win;
    }

    /// <summary>
    /// The Buy lambda captures stat, so each item raises its own one; Health, Energy and Hunger are
    /// given 0, 1 and 2, the order of StatType's members.
    /// </summary>
    static UpgradeItem Item(string name, UpgradeBox box, int stat)
    {
        var item = UI(name, box).gameObject.AddComponent<UpgradeItem>();
        item.price_label = Label(name + "Price", item);
        item.ToUpText = Label(name + "ToUp", item);
        item.valueText = Label(name + "Value", item);
        item.button = Btn("Buy" + name, item, () => box.IncreaseStat(stat)).gameObject;
        return item;
    }

    /// <summary>
    /// Objects are made before the fields that point at them, and the task controller parses its
    /// missions before the Reach loop reads its tasks.
    /// </summary>
    public static void Game()
    {
        var main = Add<MainConroller>("MainConroller");
        Add<AudioSource>("Music").Play();
        // Water sits at height 100, the same value given to the player's water_level.
        main.water = Obj("Water", null, true, 0, 100, 0).transform;
        Obj("UnderWaterPoint", null, true, 0, 10, 300);
        var villages = Obj("Willages");
        Obj("North", villages.transform, true, 0, 50, 500);
        Obj("East", villages.transform, true, 500, 50, 0);
        Obj("South", villages.transform, true, 0, 50, -500);
        var canvas = UI("Canvas", null);

        main.player = Obj("Player", null, true, 0, 50, 0).AddComponent<PlayerController>();
        main.player.tag = "Player";
        main.player.base_speed = 4;
        main.player.water_level = 100;
        // The nose tip is 2 units along the player's local z and carries the searcher and a
        // trigger sphere of default radius.
        main.player.playerNoseTip = Obj("NoseTip", main.player, true, 0, 0, 2).transform;
        main.player.sercher = main.player.playerNoseTip.gameObject.AddComponent<InterractableSercher>();
        main.player.playerNoseTip.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        main.player.damage = 10;
        main.player.camera = Obj("Camera", main.player, true, 0, 3, -10).AddComponent<Camera>();
        // The engine's sphere test treats a capsule as max(radius, height / 2), here max(1, 2 / 2)
        // = 1.
        main.player.gameObject.AddComponent<CapsuleCollider>().radius = 1;
        main.player.gameObject.AddComponent<Rigidbody>();
        main.player.health_indicator = UI("HealthBar", canvas).gameObject.AddComponent<Indicator>();
        main.player.health_indicator.fill = UI("Fill", main.player.health_indicator).gameObject.AddComponent<Image>();
        main.player.health_indicator.anim = main.player.health_indicator.gameObject.AddComponent<Animator>();
        // The sensor is a child of the player, so the engine's physics skips its pairs with the
        // player's own colliders; its trigger reaches 5 units.
        var sensor = Add<neutralToAlly>("AllySensor", main.player);
        sensor.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        // The assignment above discards the collider, so it is fetched back to set its radius.
        sensor.GetComponent<SphereCollider>().radius = 5;
        sensor.btnGetAlly = Btn("GetAlly", canvas, sensor.GetOverHere).gameObject;
        sensor.btnGetAlly.SetActive(false);
        sensor.box = Add<StatisticBox>("StatisticBox", canvas);

        // Pools are built before the spawner, whose Start pops Fish and Shark entries by these
        // keys.
        main.pull = Add<MonoPull>("Pool");
        Pool(main.pull, "Popup", (name, group, active) =>
        {
            var popup = Obj(name, group, active).AddComponent<InGamePopup>();
            popup.text = Add<TextMesh>("Text", popup);
            popup.text.gameObject.AddComponent<Renderer>();
            popup.TTL = 1;
            popup.speed = 1;
            popup.fade_time = 0.5f;
            return popup;
        });
        Pool(main.pull, "Fish", (name, group, active) => Creature<NPCBehaviour>(name, group, "Fish", active));
        Pool(main.pull, "Shark", (name, group, active) =>
        {
            // The cast is needed because Creature returns NPCBehaviour; the shark then becomes
            // aggressive and not cowardly, with damage 10, 50 hp, reward 60 and a corpse that
            // cannot be eaten.
            var shark = (NPCAgressiveBehaviour)Creature<NPCAgressiveBehaviour>(name, group, "Shark", active);
            shark.agressive = true;
            shark.coward = false;
            shark.damage = 10;
            shark.max_hp = 50;
            shark.reward = 60;
            shark.agrro_range_sqr = 400;
            shark.eatable_corpse = false;
            return shark;
        });

        // With two keys and count 2, BotController.Start pops four creatures, each at a random
        // point within 20 units of (0, 50, 200).
        main.spawn_controller = Obj("Spawner", null, true, 0, 50, 200).AddComponent<BotController>();
        main.spawn_controller.bots = new[] { "Fish", "Shark" };
        main.spawn_controller.count = 2;
        main.spawn_controller.radius = 20;

        var sounder = Add<Sounder>("Sounder");
        foreach (string sound in new[] { "hit", "attack", "die" })
            Add<AudioSource>(sound, sounder);

        var soal = Add<SetObjActiveOnLevel>("MissionObjects");
        soal.radius = 10;
        // Sized MaxLevel + 1, so indices 0 to MaxLevel exist; only 0, 4, 5 and Reach tasks get an
        // object and the rest stay null. MaxLevel must be at least 5 for index 5.
        soal.levels = new GameObject[StaticData.MaxLevel + 1];
        soal.levels[4] = Obj("Mission4", soal, false);
        for (int i = 1; i <= 2; i++)
        {
            // Mission4 sits at the origin, so Hunter1 and Hunter2 stand at (10, 50, -100) and (20,
            // 50, -100), inactive along with it.
            NPCBehaviour hunter = Creature<NPCBehaviour>("Hunter" + i, soal.levels[4].transform, "Hunter", true, i * 10, 50, -100);
            hunter.isQuest = true;
            hunter.coward = false;
            hunter.damage = 5;
            hunter.gameObject.AddComponent<NPCAutoBattleRange>().agrro_range_sqr = 400;
        }
        // The baby is 40 units along z from Mission5, at world (0, 50, -20); the mother is a root
        // at (0, 50, -60) outside the mission object, so she stays active.
        soal.levels[5] = Obj("Mission5", soal, false, 0, 50, -60);
        var baby = Obj("Baby", soal.levels[5].transform, true, 0, 0, 40).AddComponent<FollwingAnimals>();
        baby.anim = baby.gameObject.AddComponent<Animator>();
        baby.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        var mother = Obj("Mother", null, true, 0, 50, -60);
        mother.tag = "Mother";
        mother.AddComponent<SphereCollider>().radius = 3;

        var popupInfo = UI("PopupInfo", canvas).gameObject.AddComponent<PopupInfo>();
        popupInfo.text = Label("PopupText", popupInfo);
        main.popup = popupInfo;
        var box = UI("MissionBox", canvas).gameObject.AddComponent<MissionBox>();
        box.task = Label("Task", box);
        box.progress = Label("Progress", box);
        box.slider = UI("ProgressSlider", box).gameObject.AddComponent<Slider>();

        var tasks = Add<TaskController>("TaskController");
        tasks.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        tasks.popup = popupInfo;
        tasks.task_box = box;
        tasks.arrow = Obj("Arrow").transform;
        tasks.MP = Add<MissionaPoints>("MissionPoints");
        // Points are children named 1 to MaxLevel at (i * 40, 40, 100), so point 3 is at (120, 40,
        // 100); point 5 is then moved onto the mother, and Find returns null when no point 5
        // exists.
        for (int i = 1; i <= StaticData.MaxLevel; i++)
            Obj(i.ToString(), tasks.MP, true, i * 40, 40, 100);
        tasks.MP.transform.Find("5").position = mother.transform.position;
        tasks.MPKVP = tasks.gameObject.AddComponent<MissionParseKeyValuePairs>();
        tasks.lvlFiled = UI("LevelField", canvas).gameObject.AddComponent<InputField>();
        tasks.FollowNPC = baby.gameObject;
        // The whole file is read into the TextAsset before ParseMissions, and SetReward and the
        // Reach loop run only after parsing.
        tasks.Mission = new TextAsset(File.ReadAllText(Path.Combine(Host.Root, "data", "Missions.txt")));
        tasks.ParseMissions();
        tasks.SetReward();
        main.task_controller = tasks;
        // From index 1, each Reach task gets a mission object at its point, replacing any entry
        // already at that index, such as Mission4 or Mission5; tasks.Count - 1 must not exceed
        // MaxLevel.
        for (int i = 1; i < tasks.tasks.Count; i++)
            if (tasks.tasks[i].action_req == TaskAction.Reach)
            {
                soal.levels[i] = Obj("Mission" + i, soal, false);
                soal.levels[i].transform.position = tasks.tasks[i].point.position;
            }

        main.gold = Label("Gold", canvas);
        main.lvlText = Label("Level", canvas);
        main.MCR = UI("MobileControlRig", canvas).gameObject.AddComponent<MobileControlRig>();
        main.win_screen = Win("WinScreen", canvas, main);
        main.win_free = Win("WinFree", canvas, main);
        main.lose_screen = UI("LoseScreen", canvas, false).gameObject;
        Btn("Restart", main.lose_screen.transform, main.Restart);
        Btn("Menu", main.lose_screen.transform, main.Menu);
        Btn("Pause", canvas, main.Pause);
        Btn("Play", canvas, () => main.Play());

        // The box starts hidden; the Upgrades button made for the tutorial opens it through Show,
        // and Close hides it.
        var upgrades = UI("UpgradeBox", canvas, false).gameObject.AddComponent<UpgradeBox>();
        upgrades.health = Item("Health", upgrades, 0);
        upgrades.energy = Item("Energy", upgrades, 1);
        upgrades.hunger = Item("Hunger", upgrades, 2);
        upgrades.gold = Label("BoxGold", upgrades);
        upgrades.crit = UI("Crit", upgrades).gameObject.AddComponent<Image>();
        upgrades.earnButton = UI("EarnButton", upgrades).gameObject;
        upgrades.spinButton = UI("SpinButton", upgrades).gameObject;
        upgrades.earn = Btn("Earn", upgrades.earnButton);
        Btn("Close", upgrades, () => upgrades.gameObject.SetActive(false));

        var tutor = UI("Tutorial", canvas, false).gameObject.AddComponent<TutorialController>();
        tutor.message = Label("TutorMessage", tutor);
        tutor.arrow = UI("TutorArrow", tutor);
        tutor.popup = UI("TutorPopup", tutor);
        tutor.window = UI("TutorWindow", tutor);
        tutor.clicker = Btn("Clicker", tutor);
        tutor.whale_menu = Btn("WhaleMenu", canvas).GetComponent<RectTransform>();
        tutor.upgrages = Btn("Upgrades", canvas, upgrades.Show).GetComponent<RectTransform>();
        // Sixteen arrow positions; index 3, for example, is (30, 100, 45).
        tutor.arrow_values = new Vector3[16];
        for (int i = 0; i < 16; i++) tutor.arrow_values[i] = new Vector3(i * 10, 100, i * 15);
        tutor.popup_positions = new[] { new Vector2(0, 200), new Vector2(0, -200) };
        main.Tutor = tutor;

        var radar = UI("Radar", canvas).gameObject.AddComponent<Radar>();
        radar.gameObject.AddComponent<Image>();
        UI("PlayerBlip", radar).gameObject.AddComponent<Image>();
        // Forty blip images plus the player blip sit under the radar, which also gets the pool
        // object and the mission objects.
        for (int i = 0; i < 40; i++) UI("Blip" + i, radar).gameObject.AddComponent<Image>();
        radar.pull = main.pull.gameObject;
        radar.questBots = soal.gameObject;

        var slider = UI("HeigthSlider", canvas).gameObject.AddComponent<HeigthSlider>();
        slider.slider = slider.gameObject.AddComponent<Slider>();
        slider.slider.value = 0.5f;
        main.player.height_slider = slider;
        Btn("Attack", canvas, main.player.Attack);
        var map = UI("Map", canvas, false).gameObject.AddComponent<MapBox>();
        map.water = main.water;
        map.map_camera = Obj("MapCamera", null, false);
        map.map_camera.AddComponent<Camera>();
        Btn("MapButton", canvas, () => map.gameObject.SetActive(!map.gameObject.activeSelf));
        Add<TestUI>("TestUI");

        var givers = Add<QuestGiversControll>("QuestGivers");
        // The giver sits in Mission0 at (-40, 50, 0), tagged misGiver and listed among the quest
        // givers, so it starts inactive with its parent.
        soal.levels[0] = Obj("Mission0", soal, false);
        var giver = Obj("QuestGiver", soal.levels[0], true, -40, 50, 0);
        giver.tag = "misGiver";
        giver.AddComponent<SphereCollider>();
        givers.quest_givers = new[] { giver };

        var allies = Add<AllayManager>("Allies");
        allies.StartPos = Obj("AllyStart", allies, true, 0, 50, 20).transform;
        allies.hChild = Obj("AllyChild", allies, false);
        main.ally_controller = allies;
        // The ally is a root with a trigger sphere of radius 3; the neutral object has only a
        // default sphere and its tag.
        var ally = Obj("Ally", null, true, 30, 50, 30).AddComponent<allyScript>();
        ally.tag = "ally";
        ally.isAlly = true;
        ally.anim = ally.gameObject.AddComponent<Animation>();
        ally.gameObject.AddComponent<Rigidbody>();
        ally.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        ally.GetComponent<SphereCollider>().radius = 3;
        var neutral = Obj("Neutral", null, true, -30, 50, 30);
        neutral.tag = "neutral";
        neutral.AddComponent<SphereCollider>();

        var dancer = Obj("Dancer", null, true, 0, 50, -30).AddComponent<NPCDance>();
        dancer.speed = 2;
        dancer.rotation_speed = 2;
        dancer.target = Obj("DanceTarget", null, true, 10, 50, -30).transform;
        var kelp = Obj("Kelp", null, true, 20, 30, 20).AddComponent<Food>();
        kelp.values = new[] { new StatValuePair { type = StatType.health, value = 5 }, new StatValuePair { type = StatType.hunger, value = 10 } };
        kelp.task_keys = new[] { "Kelp" };
        kelp.gameObject.AddComponent<kostilFood>();
        var curves = Add<TransformCurves>("Curves");
        // The curve fields are private, so Set fills them: time 2, with position_y keyed from 0 to
        // 10 and rotation_y from 0 to 90 between time 0 and time 2.
        Set(curves, "time", 2f);
        Set(curves, "position_y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 10)));
        Set(curves, "rotation_y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 90)));
    }
}
