// The start: builds the game's scene in code, as the game's scene would hold it (blank placeholders for missing art
// and sound), registers it as scene 0 and loads it, then takes the host's events from standard input, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.VFX;

public static class Host
{
    /// <summary>
    /// Instance members of any access, so reflection reaches private fields such as _androidGameId
    /// and the private SetEnCountList method; static members are not matched.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Handles one host event per input line until input ends or Engine.Quit is set; game time
    /// advances only when a line runs frames (wait, key or click), never between lines.
    /// </summary>
    public static void Main(string[] args)
    {
        // Set before the scene loads, so Awake calls that read PlayerPrefs use this file; setting
        // FilePath also drops any entries cached from the previous path.
        if (args.Length > 0) PlayerPrefs.FilePath = args[0];
        StartGame();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void StartGame()
    {
        // Registration must precede loading, since LoadScene looks the builder up in its table;
        // loading runs BuildScene, then Awake on active scripts, while Start waits for the first
        // frame.
        Engine.RegisterScene(0, BuildScene);
        Engine.LoadScene(0);
    }

    #region 场景
    /// <summary>
    /// Objects enter Engine.Objects in creation order and Engine.Find returns the first match, so
    /// the names given here are all distinct; SceneManager.LoadScene(0) later reruns this from
    /// scratch after OnDestroy.
    /// </summary>
    static void BuildScene()
    {
        var manager = New("GameManager");
        var gameManager = manager.AddComponent<GameManager>();
        var counter = manager.AddComponent<NumberCount>();
        counter.EnCount = new List<string>();
        typeof(NumberCount).GetMethod("SetEnCountList", Members).Invoke(counter, null); // 右键菜单 设置英文计数
        New("Stats").AddComponent<Text>().gameObject.AddComponent<TestShowText>();
        New("TimeAndDate").AddComponent<TimeAndDateManager>();
        var camera = New("MainCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().transform.position = new Vector3(0, 5, -10);

        // 玩家
        var player = New("Player");
        player.tag = "Player";
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // A Collider lets the host's send command pass this object as a collider argument.
        player.AddComponent<Collider>();
        var controller = player.AddComponent<PlayerController>();
        controller.LVLUPVFX = player.AddComponent<VisualEffect>();
        controller.LVLUPSound = New("LVLUPSound").AddComponent<AudioSource>();
        controller.AttackFX1 = Sprite("AttackFX1", 0);
        controller.AttackFX2 = Sprite("AttackFX2", 0);
        // One second of silence: 44100 samples at 44100 Hz give length 1.
        controller.AttackSoundN = Clip("AttackSoundN", 1);
        controller.AttackSoundC = Clip("AttackSoundC", 1);
        var pm = player.AddComponent<PlayerManager>();
        pm.ATK = 10;
        pm.ATK_R = 1;
        pm.CT = 0.05f;
        pm.CT_R = 1;
        pm.CTM = 2;
        // Both reward panels start inactive; the reward objects made under them below are active
        // themselves but not activeInHierarchy, so show skips them until a panel is turned on.
        pm.LVLUPRewardShow = New("LVLUPRewardShow", null, false);
        pm.GiftRewardShow = New("GiftRewardShow", null, false);
        // Each name fills two fields, e.g. ATK sets LVLUPRewardATK and GiftRewardATK; a name with
        // no matching PlayerManager field makes SetMember throw and the scene build fail.
        foreach (var reward in new[] { "ATK", "CT", "CTM", "ATKR", "CTR" })
        {
            SetMember(pm, "LVLUPReward" + reward, New("LVLUPReward" + reward, pm.LVLUPRewardShow));
            SetMember(pm, "GiftReward" + reward, New("GiftReward" + reward, pm.GiftRewardShow));
        }
        Button("ATKButton", pm.AddLVPtoATK);
        Button("CTButton", pm.AddLVPtoCT);
        Button("CTMButton", pm.AddLVPtoCTM);
        Button("ResetLVPButton", pm.ResetLVP);

        // 音乐
        var bgm = New("BGM").AddComponent<AudioSource>();
        var sound = bgm.gameObject.AddComponent<SoundManager>();
        sound.audioMixer = new AudioMixer();
        sound.BGMS = new[] { Clip("BGM1", 5), Clip("BGM2", 6), Clip("BGM3", 7) };
        sound.GameEndBGM = New("GameEndBGM").AddComponent<AudioSource>();
        var bossBGM = New("BossBGM").AddComponent<AudioSource>();
        var bossBGM2 = New("BossBGM2").AddComponent<AudioSource>();
        bossBGM.volume = bossBGM2.volume = 0;

        // Boss 房间与 Boss
        var bossRoom = New("BossRoom");
        bossRoom.transform.position = new Vector3(0, 0, -1000);
        bossRoom.AddComponent<Collider>();
        var boss = New("Boss", bossRoom);
        boss.AddComponent<Animator>();
        boss.AddComponent<AudioSource>();
        var bossManager = boss.AddComponent<BossManager>();
        var bossHealth = New("BossHealth", boss);
        bossManager.Health_text = New("BossHealthText", bossHealth).AddComponent<Text>();
        bossManager.Health_bar = New("BossHealthBar", bossHealth).AddComponent<Image>();
        bossManager.BossBGM = bossBGM;
        bossManager.BossBGM2 = bossBGM2;
        bossManager.SwordVFX = New("SwordVFX", boss).AddComponent<VisualEffect>();
        bossManager.BossAttackFX = Sprite("BossAttackFX", 0);
        bossManager.BossAttackFX.gameObject.AddComponent<AudioSource>();
        bossManager.BossAttackSE3 = New("BossAttackSE3").AddComponent<AudioSource>();
        bossManager.WhiteScreen = New("WhiteScreen").AddComponent<Image>();
        bossManager.WhiteScreen.color = new Color(1, 1, 1, 0);
        bossManager.DeadSE3 = New("DeadSE3").AddComponent<AudioSource>();
        bossManager.ScreenAnim = New("Screen").AddComponent<Animator>();
        var bossRoomManager = bossRoom.AddComponent<BossRoomManager>();
        bossRoomManager.Boss = boss;
        bossRoomManager.BGM = bgm;
        bossRoomManager.BossBGM = bossBGM;
        bossRoomManager.BossBGM2 = bossBGM2;

        // 两个房间交替向前跳
        var room1 = Room("Room1", 1, 0, true, bossRoom, boss);
        var room2 = Room("Room2", 2, 37.5f, false, bossRoom, boss);
        room1.JumpTarget = room2.transform;
        room2.JumpTarget = room1.transform;

        // 天空
        var sky = New("Sky").AddComponent<SkyController>();
        sky.DaySprite = new[] { Sprite("DaySky", 1) };
        sky.EveningSprite = new[] { Sprite("EveningSky", 1) };
        sky.NightSprite = new[] { Sprite("NightSky", 1) };
        sky.Light1 = New("Light1").AddComponent<Light>();
        sky.Light2 = New("Light2").AddComponent<Light>();
        sky.DayColor = new Color(1, 1, 1, 1);
        sky.EveningColor = new Color(1, 0.6f, 0.4f, 1);
        sky.NightColor = new Color(0.3f, 0.3f, 0.6f, 1);

        // 广告与礼包
        var ads = New("Ads").AddComponent<AdsInitializer>();
        SetMember(ads, "_androidGameId", "1234567");
        SetMember(ads, "_iOSGameId", "7654321");
        var gift = New("Gift").AddComponent<GiftManager>();
        gift.PM = pm;
        gift.GiftCDTime_text = New("GiftCDText").AddComponent<Text>();
        // AdsImage starts inactive; the Button made for the name AdsImage below lands on this same
        // object, found by name, so click refuses it until it is activated.
        gift.AdsImage = New("AdsImage", null, false);
        gift.AdsImage.AddComponent<Image>();
        SetMember(gift, "GiftButton", Button("GiftButton", gift.ShowAd));
        SetMember(gift, "_showAdButton", Button("AdsImage", gift.ShowAd));

        // 语言
        var language = New("Language");
        language.AddComponent<LeanLocalization>();
        var dropDown = language.AddComponent<LanguageDropDown>();
        dropDown.LDD = language.AddComponent<Dropdown>();
        dropDown.LDD.onValueChanged.AddListener(dropDown.ChooseLanguage);

        // 设置
        var setting = New("Setting").AddComponent<SettingManager>();
        setting.SettingUI = New("SettingButton");
        setting.SettingPanelUI = New("SettingPanel", null, false);
        setting.HelpPanelUI = New("HelpPanel", null, false);
        setting.QuitPanelUI = New("QuitPanel", null, false);
        // HelpButton and ClearSaveButton sit under SettingPanel, QuitButton under QuitPanel, so
        // click refuses them while that panel is inactive; HelpButton swaps SettingPanel for
        // HelpPanel.
        Button("HelpButton", () => { setting.HelpPanelUI.SetActive(true); setting.SettingPanelUI.SetActive(false); }, setting.SettingPanelUI);
        Button("ClearSaveButton", gameManager.ClearSave, setting.SettingPanelUI);
        Button("QuitButton", setting.QuitGame, setting.QuitPanelUI);

        // 商店链接
        var links = New("Demo").AddComponent<demo>();
        Button("FXLinkButton", links.GoURL_FX);
        Button("CharacterLinkButton", links.GoURL_3D_Character);
        Button("FreeLinkButton", links.GoURL_Free);
    }

    /// <summary>
    /// Builds one room with its enemy as a child, the enemy's health UI under an inactive object,
    /// and groups of numbered children; every name starts with the room's name, keeping both rooms'
    /// objects distinct.
    /// </summary>
    static RoomManager Room(string name, int index, float z, bool notJumpFirst, GameObject bossRoom, GameObject boss)
    {
        var room = New(name);
        room.transform.position = new Vector3(0, 0, z);
        room.AddComponent<Collider>();
        var enemy = New(name + "Enemy", room);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        var enemyManager = enemy.AddComponent<EnemyManager>();
        enemyManager.Renderer = enemy.AddComponent<Renderer>();
        enemyManager.mat = new Material();
        enemyManager.AlphaMat = new Material();
        enemyManager.matColors = new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1) };
        enemyManager.AttackVFX = enemy.AddComponent<VisualEffect>();
        var health = New(name + "EnemyHealth", enemy, false);
        enemyManager.Health_text = New(name + "EnemyHealthText", health).AddComponent<Text>();
        enemyManager.Health_bar = New(name + "EnemyHealthBar", health).AddComponent<Image>();
        var manager = room.AddComponent<RoomManager>();
        manager.RoomIndex = index;
        manager.RoomPoint = room.transform;
        manager.RoomEnemy = enemy;
        manager.Things_5050 = Things(name + "Thing5050_", 3, room);
        manager.Things_595 = Things(name + "Thing595_", 2, room);
        manager.Doors = Things(name + "Door", 2, room);
        manager.Towers = Things(name + "Tower", 2, room);
        manager.NotJumpFrist = notJumpFirst;
        manager.BossRoom = bossRoom.transform;
        manager.Boss = boss;
        manager.RoomEvent = new UnityEvent();
        return manager;
    }

    /// <summary>
    /// A null parent leaves the object at top level; passing active false hides the object and
    /// every child below it, since activeInHierarchy checks each parent.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Children are named name0 to name(count-1) in order, e.g. Room1Door0 and Room1Door1; count 0
    /// gives an empty array.
    /// </summary>
    static GameObject[] Things(string name, int count, GameObject room)
    {
        return Enumerable.Range(0, count).Select(i => New(name + i, room)).ToArray();
    }

    static SpriteRenderer Sprite(string name, float alpha)
    {
        var sprite = New(name).AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 1, 1, alpha);
        return sprite;
    }

    // 空白的音频占位
    static AudioClip Clip(string name, int seconds)
    {
        // Mono at 44100 Hz with 44100 × seconds samples, so the length comes out in seconds: 5
        // gives 220500 samples and length 5.
        return AudioClip.Create(name, 44100 * seconds, 1, 44100, false);
    }

    static Button Button(string name, UnityAction onClick, GameObject parent = null)
    {
        // An object already bearing the name is reused and parent is then ignored; each call adds
        // a new Button, and click uses the first Button on the object.
        var button = (Engine.Find(name) ?? New(name, parent)).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void SetMember(object target, string member, object value)
    {
        // Fields only, not properties; GetField gives null for an unknown name and the call then
        // throws.
        target.GetType().GetField(member, Members).SetValue(target, value);
    }
    #endregion

    #region 宿主事件
    /// <summary>
    /// Words split on spaces with empty ones dropped, so extra spaces are harmless and a blank line
    /// does nothing; any exception, such as a missing word, a bad number or an unknown object, is
    /// printed and reading goes on.
    /// </summary>
    public static void Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    // Invariant culture, so 0.5 parses alike under every locale.
                    Engine.Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    // Enum.Parse is case-sensitive and accepts only KeyCode names; the key counts
                    // as down for exactly one frame.
                    Engine.PressKey(Enum.Parse<KeyCode>(w[1]));
                    break;
                case "click":
                    var button = Get(w[1]).GetComponent<Button>() ?? throw new ArgumentException(w[1] + " has no Button");
                    // A hidden or non-interactable button is refused without running a frame;
                    // otherwise the click runs inside one frame, after time advances and before
                    // Update.
                    if (button.gameObject.activeInHierarchy && button.interactable) Engine.Frame(button.onClick.Invoke);
                    else Console.WriteLine(w[1] + " is not active or not interactable");
                    break;
                case "send":
                    // With no fourth word the message gets null; otherwise an object of that name
                    // carrying a Collider passes the Collider, and any other word, found or not,
                    // passes as a string, e.g. send Player M Room1 passes Room1's Collider.
                    Get(w[1]).SendMessage(w[2], w.Length < 4 ? null : Engine.Find(w[3])?.GetComponent<Collider>() ?? (object)w[3]);
                    break;
                case "set":
                    // Form: set Object Component.member value, e.g. set Player PlayerManager.ATK
                    // 20; the component matches by short type name, the first match wins, and a
                    // path without a dot throws.
                    var path = w[2].Split('.');
                    var component = Get(w[1]).GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == path[0]) ?? throw new ArgumentException(w[1] + " has no " + path[0]);
                    var field = component.GetType().GetField(path[1], Members);
                    var property = component.GetType().GetProperty(path[1], Members);
                    var type = field?.FieldType ?? property?.PropertyType ?? throw new ArgumentException(path[0] + " has no member " + path[1]);
                    // A field wins when both a field and a property bear the name;
                    // Convert.ChangeType takes only simple types such as int, float, bool and
                    // string.
                    var value = Convert.ChangeType(w[3], type, CultureInfo.InvariantCulture);
                    if (field != null) field.SetValue(component, value);
                    else property.SetValue(component, value);
                    break;
                case "show":
                    if (w.Length > 1) ShowObject(Get(w[1]));
                    else Show();
                    break;
                default:
                    Console.WriteLine("unknown word: " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("can't take \"" + line + "\": " + e.Message);
        }
    }

    static GameObject Get(string name)
    {
        return Engine.Find(name) ?? throw new ArgumentException("no GameObject " + name);
    }

    static void Show()
    {
        // Only objects active in the hierarchy, so children of inactive panels are left out.
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            if (o.GetComponent<Text>() is Text text) Console.WriteLine(o.name + ": " + text.text);
            if (o.GetComponent<Image>() is Image image) Console.WriteLine(o.name + " fill: " + Format(image.fillAmount));
        }
        Console.WriteLine("timeScale: " + Format(Time.timeScale));
    }

    static void ShowObject(GameObject o)
    {
        Console.WriteLine(o.name + " active: " + o.activeInHierarchy);
        foreach (var c in o.GetComponents<Component>())
        {
            var type = c.GetType();
            // DeclaredOnly keeps inherited members such as gameObject, transform and name out, so
            // only each component class's own public members are listed.
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            foreach (var f in type.GetFields(flags)) Console.WriteLine("  " + type.Name + "." + f.Name + " = " + Format(f.GetValue(c)));
            foreach (var p in type.GetProperties(flags)) Console.WriteLine("  " + type.Name + "." + p.Name + " = " + Format(p.GetValue(c)));
        }
    }

    static string Format(object value)
    {
        // Strings are excluded so they print whole; other sequences print as bracketed lists,
        // formatted element by element, e.g. a float array of 1.5 and 2 gives [1.5, 2]; null
        // prints empty.
        if (value is IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
    #endregion
}
