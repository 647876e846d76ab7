// The host's part that Unity plays for the game: builds the two scenes in code, runs frames,
// takes the player's commands and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Percent;
using Percent.View;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Element counts for array fields that Fill makes, keyed by field name; an unlisted array
    /// field gets three, so costTexts gets costTexts[0] to [4] and an unlisted one [0] to [2].
    /// </summary>
    static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
    {
        { "OverlayImages", 25 }, { "soundImages", 4 }, { "costTexts", 5 }, { "levelTexts", 5 }, { "nameTexts", 5 },
        { "BonusPercentageTexts", 10 }, { "ReturnColors", 5 }, { "popClip", 5 }, { "aniImages", 2 }, { "ResultPanels", 2 },
    };

    static readonly string[] TitleFields = { "HighScoreText", "Title_CoinText", "StartButton", "StoreButton", "CreditButton", "FBLikeButtons", "YoutubeButtons", "MoreGamesButtons", "MainButtons" };
    /// <summary>
    /// Container matches these by prefix and before the title names, which must match exactly, so
    /// OverlayBG and any name starting with MyScore go to the in-game panel.
    /// </summary>
    static readonly string[] InGameFields = { "MyScore", "TargetScore", "StageText", "Ingame_CoinText", "PauseButton", "IngameButtons", "FightImage", "DownBGImage", "OverlayBG" };

    /// <summary>
    /// Set by BuildGame and read by Press, so buttons work only once the Game scene has been built.
    /// </summary>
    static GameManager game;
    /// <summary>
    /// canvas is the scene's root RectTransform and Container's fallback parent; offParent is an
    /// inactive root that the three UIPanels are made under.
    /// </summary>
    static Transform canvas, offParent;
    /// <summary>
    /// Parents by name, for the three UIPanels and the hidden panels; Container looks owners up
    /// here and Show uses the keys to pick panels.
    /// </summary>
    static Dictionary<string, Transform> containers;

    /// <summary>A new launch: the engine and the game's statics back to their start, "Loading" loaded, then "Game".</summary>
    public static void Launch()
    {
        // Numbers in Show, such as positions, then print with "." for decimals on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        // Every static field in the game's assembly that is neither const nor readonly goes to
        // zero or null, so fields with initializers do not get their initial values back; open
        // generic types are skipped because reflection cannot set their static fields.
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        // Scenes are registered as builders, so BuildGame makes the Game scene's objects only when
        // "Game" is loaded.
        Engine.RegisterScene("Loading", () => new GameObject("LoadingSceneManager", typeof(LoadingSceneManager)));
        Engine.RegisterScene("Game", BuildGame);
        Engine.LoadScene("Loading");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        // Runs of spaces are ignored, and a blank line does nothing and keeps the loop going.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        switch (w[0])
        {
            case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "tap": Tap(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            // The name must be a KeyCode member, as in "key Escape"; a frame runs so the press is
            // seen.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); break;
            case "press": Press(w[1], w.Length > 2 ? w[2] : null); break;
            case "pause": Engine.Pause(bool.Parse(w[1])); break;
            case "show": Console.Write(Show()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
        // Checked after every command, not only quit, so anything that asked to quit during it
        // ends the loop.
        if (!Engine.QuitRequested) return true;
        Engine.Quit();
        return false;
    }

    /// <summary>Touches the screen where world point (x, y) shows through the game camera, for one frame.</summary>
    public static void Tap(float x, float y)
    {
        // Viewport coordinates run 0 to 1 across the view; scaling by the screen size gives
        // pixels, so viewport (0.5, 0.25) touches half the width across and a quarter of the
        // height up.
        Vector3 v = StageManager.Instance.mainCam.WorldToViewportPoint(new Vector3(x, y, 0));
        Input.Touch(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
        Engine.Frame();
    }

    /// <summary>What the scene's button of that name does (its OnClick wiring).</summary>
    public static void Press(string button, string arg = null)
    {
        var ui = UIManager.Instance;
        // n stays 0 when arg is null or not a number.
        int.TryParse(arg, out int n);
        // Built on each call; method groups such as game.StartGame bind their target here, so
        // game, ui and ADManager.Instance are read before the name is looked up and outside the
        // try.
        var actions = new Dictionary<string, Action>
        {
            { "start", game.StartGame }, { "next", game.RestartGame }, { "home", game.OnGameHome },
            { "pause", () => ui.SetPausePanel(true) }, { "resume", () => ui.SetPausePanel(false) },
            { "sfx", () => ui.SetMute(true) }, { "bgm", () => ui.SetBGMMute(true) },
            { "homewarning", () => ui.PauseWarningPanel(bool.Parse(arg)) },
            { "store", () => ui.SetStorePanel(true) }, { "storeclose", () => ui.SetStorePanel(false) },
            { "upgrade", () => ui.storeManager.PurchaseByGold(n) }, { "buy", () => ADManager.Instance.PurchaseInapplItems(n) },
            { "restore", ADManager.Instance.RestorePurchase }, { "reward", ADManager.Instance.ShowRewardADS },
            { "leaderboard", ui.ShowLeaderBoard },
            { "credit", () => ui.SetCreditPanel(true) }, { "creditclose", () => ui.SetCreditPanel(false) },
            { "quitno", () => ui.SetQuitPanel(false) }, { "quityes", ui.DoQuit },
            { "rate", ui.OpenRateUs }, { "ratepanel", ui.OpenRateUsByPanel }, { "ratelater", () => ui.SetRateUsPanel(false) },
            { "facebook", ui.OpenFB }, { "youtube", ui.OpenYoutube }, { "moregames", ui.OpenMoreGames },
        };
        if (!actions.TryGetValue(button, out Action action)) { Console.WriteLine("unknown button " + button); return; }
        // A failure inside the action, such as bool.Parse on a missing homewarning argument, goes
        // to Engine.Report instead of ending the run.
        try { action(); }
        catch (Exception e) { Engine.Report(e); }
    }

    /// <summary>The screen: active panels, active texts, the board, both sides' monsters, ducks, banner, GUI labels.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        // One snapshot of active objects, in Engine.Objects order, serves both the panel list and
        // the texts.
        var live = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        // && binds before ||, so a container counts only when its name ends in "Panel"; the three
        // UIPanels come in through their component, OverlayBG and FightImage by name.
        var panels = live.Where(g => g.GetComponent<UIPanels>() != null || containers.ContainsKey(g.name) && g.name.EndsWith("Panel")
            || g.GetComponent<LoadingPanel>() != null || g.GetComponent<TutoHand>() != null || g.name == "OverlayBG" || g.name == "FightImage");
        sb.AppendLine("panels: " + string.Join(", ", panels.Select(g => g.name)));
        foreach (GameObject g in live)
            if (g.GetComponent<Text>() is Text t) sb.AppendLine(g.name + ": " + t.text.Replace("\n", "\\n"));
        StageManager stage = StageManager.Instance;
        // Rows print from y = 9 down, so the top row comes first as on screen.
        if (stage.BlockGrid != null)
            for (int y = 9; y >= 0; y--)
            {
                sb.Append("board ");
                for (int x = 0; x < 10; x++)
                {
                    Block b = stage.BlockGrid[x, y];
                    // An empty or inactive cell prints "."; otherwise the type plus one, with "*"
                    // when selected, so a selected type-2 block prints "3*" and rows can differ in
                    // length.
                    sb.Append(b == null || !b.gameObject.activeInHierarchy ? "." : ((int)b.myType + 1) + (b.isSelected ? "*" : ""));
                }
                sb.AppendLine();
            }
        sb.AppendLine("my monsters: " + string.Join(" ", stage.currentSpawnedMyMonster.Select(m => m.MyMobIndex + ":" + m.myHP)));
        sb.AppendLine("enemy monsters: " + string.Join(" ", stage.currentSpawnedEnemyMonster.Select(m => m.MyMobIndex + ":" + m.myHP)));
        sb.AppendLine("ducks: " + string.Join(" ", stage.ducks.Where(d => d.gameObject.activeInHierarchy).Select(d => d.transform.position)));
        sb.AppendLine("banner: " + (IronSource.Agent.BannerShown ? "shown" : "hidden"));
        sb.AppendLine("labels: " + string.Join(" | ", GUI.labels));
        return sb.ToString();
    }

    /// <summary>
    /// worldPositionStays false keeps local values; the active flag is set after the components are
    /// added, and a null parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Make(name, parent, active, typeof(T)).GetComponent<T>();

    /// <summary>
    /// A root with an active Body sprite child and an empty Shadow child; ducks, block prefabs and
    /// mobs share this shape, and whether it shows follows the root.
    /// </summary>
    static GameObject Creature(string name, bool active)
    {
        GameObject go = Make(name, null, active);
        Add<SpriteRenderer>("Body", go.transform);
        Make("Shadow", go.transform, true);
        return go;
    }

    static Transform Container(string fieldName)
    {
        if (InGameFields.Any(fieldName.StartsWith)) return containers["ingame"];
        if (TitleFields.Contains(fieldName)) return containers["title"];
        // order[i] pairs with owners[i] and the first prefix wins: a name starting Store_ goes to
        // StorePanel, ResultPanels to result, and BGMSoundImage needs its own entry as it does not
        // start with SoundImage.
        string[] order = { "Store_", "Credit_", "Pause_", "Overlay", "Result", "Reward", "Clear", "QuitText", "RateUsText", "SoundImage", "BGMSoundImage" };
        string[] owners = { "StorePanel", "CreditPanel", "PausePanel", "OverlayBG", "result", "result", "result", "QuitPanel", "RateUsPanel", "PausePanel", "PausePanel" };
        for (int i = 0; i < order.Length; i++)
            if (fieldName.StartsWith(order[i])) return containers[owners[i]];
        return canvas;
    }

    /// <summary>Blank placeholders, by reflection, for the serialized fields the scene does not name.</summary>
    static void Fill(MonoBehaviour script, Transform parent = null)
    {
        // DeclaredOnly, so fields inherited from a base class are not filled.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // Only public or [SerializeField] fields that read as null, so anything set before
            // Fill is kept.
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(script) != null) continue;
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Fields of types outside the engine's assembly stay as they are.
            if (type.Assembly != typeof(Engine).Assembly) continue;
            // Colors become white, components become placeholder objects under parent or else
            // under Container of the field name, and other engine objects come from their
            // parameterless constructor, named; array elements choose their container by the
            // field's name.
            Func<string, object> make = name =>
                type == typeof(Color) ? Color.white
                : typeof(Component).IsAssignableFrom(type) ? Placeholder(name, type, parent ?? Container(f.Name))
                : Activator.CreateInstance(type) is UnityEngine.Object o ? Named(o, name) : null;
            if (!f.FieldType.IsArray) { f.SetValue(script, make(f.Name)); continue; }
            Array a = Array.CreateInstance(type, ArraySizes.TryGetValue(f.Name, out int size) ? size : 3);
            for (int i = 0; i < a.Length; i++) a.SetValue(make(f.Name + "[" + i + "]"), i);
            f.SetValue(script, a);
        }
    }

    static object Named(UnityEngine.Object o, string name) { o.name = name; return o; }

    static Component Placeholder(string name, Type type, Transform parent)
    {
        // Every type but Transform, AudioSource and SpriteRenderer counts as UI and gets a
        // RectTransform, so a Text field's object has both.
        bool ui = type != typeof(Transform) && type != typeof(AudioSource) && type != typeof(SpriteRenderer);
        GameObject go = Make(name, parent, true, ui ? new[] { typeof(RectTransform) } : new Type[0]);
        // A Transform or RectTransform field gets the object's own transform rather than an added
        // component.
        return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
    }

    /// <summary>The game scene, built as Unity would load it: every field set before anything wakes.</summary>
    static void BuildGame()
    {
        game = Add<GameManager>("GameManager");
        var canvasRect = (RectTransform)Make("Canvas", null, true, typeof(RectTransform)).transform;
        canvasRect.sizeDelta = new Vector2(1080, 1920);
        game.canvas = canvasRect;
        canvas = canvasRect;
        // Inactive, so the UIPanels made under it start inactive in the hierarchy though their own
        // flags are on.
        offParent = Make("OffPanels", null, false).transform;
        Add<DataManager>("DataManager");
        var sound = Make("SoundManager", null, true, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        // Set before Fill, which keeps non-null fields, so BGM stays this child.
        sound.BGMSource = Add<AudioSource>("BGM", sound.transform);
        Fill(sound);
        var stage = Add<StageManager>("StageManager");
        var ui = Add<UIManager>("UIManager");
        var store = Add<StoreManager>("StoreManager");
        var ads = Add<ADManager>("ADManager");
        Add<PlayGameServiceManager>("PlayGameServiceManager");
        var particles = Add<ParticleManager>("ParticleManager");
        Add<FPSDisplay>("FPSDisplay");
        var cross = Add<CrossPromotion>("CrossPromotion");
        var slide = Make("CrossPromotionList", null, true, typeof(ScrollRect), typeof(SlideToFirst)).GetComponent<SlideToFirst>();
        slide.crossPromotion = cross;
        slide.GetComponent<ScrollRect>().normalizedPosition = new Vector2(1, 0);
        var cam = Add<Camera>("Main Camera");
        // Orthographic size is half the view height: 9.6 shows 19.2 world units, y from -1.15 to
        // 18.05 around the camera's 8.45.
        cam.orthographicSize = 9.6f;
        cam.transform.position = new Vector3(4.5f, 8.45f, -10f);
        stage.mainCam = cam;
        ui.mainCam = cam.transform;

        containers = new Dictionary<string, Transform>();
        string[] names = { "title", "ingame", "result" };
        // Index 0, 1, 2 are title, ingame, result, as in names; each gets the canvas as OnParent
        // and the inactive root as OffParent.
        ui.Panels = new UIPanels[3];
        for (int i = 0; i < 3; i++)
        {
            var panel = Make(names[i], offParent, true, typeof(RectTransform), typeof(UIPanels)).GetComponent<UIPanels>();
            panel.OnParent = canvas;
            panel.OffParent = offParent;
            ui.Panels[i] = panel;
            containers[names[i]] = panel.transform;
        }
        // PausePanel must come before Pause_WarningPanel, because Container sends Pause_ names to
        // PausePanel, which must already be in containers.
        foreach (string hidden in new[] { "QuitPanel", "CreditPanel", "StorePanel", "RateUsPanel", "PausePanel", "Pause_WarningPanel", "OverlayBG", "FightImage" })
        {
            Type type = hidden == "OverlayBG" || hidden == "FightImage" ? typeof(Image) : typeof(RectTransform);
            Transform parent = Container(hidden);
            Component c = Placeholder(hidden, type, parent);
            containers[hidden] = c.transform;
            c.gameObject.SetActive(false);
            // The UIManager public field of the same name gets the object, FightImage its
            // transform; these are set before Fill(ui), so Fill keeps them.
            typeof(UIManager).GetField(hidden).SetValue(ui, hidden == "FightImage" ? c.transform : c);
        }
        ui.storeManager = store;
        Fill(ui);
        // Every store placeholder goes under StorePanel rather than by field name.
        Fill(store, containers["StorePanel"]);

        var loading = Make("LoadingPanel", canvas, false, typeof(RectTransform), typeof(Image), typeof(LoadingPanel)).GetComponent<LoadingPanel>();
        loading.myBG = loading.GetComponent<Image>();
        loading.text = Add<Text>("LoadingText", loading.transform);
        ads.LoadingPanel = loading;
        ads.storeManager = store;

        // Starts inactive; Fill places its placeholders by field name since no parent is given.
        var hand = Make("TutoHand", canvas, false, typeof(RectTransform), typeof(Image), typeof(TutoHand)).GetComponent<TutoHand>();
        hand.myRect = (RectTransform)hand.transform;
        Fill(hand);
        stage.TutorialFinger = hand;
        stage.ducks = Enumerable.Range(0, 3).Select(i => Creature("Duck" + i, true).AddComponent<MainDucks>()).ToArray();

        int blockLayer = LayerMask.NameToLayer("Block");
        // Five inactive block prefabs on the Block layer with a 2D box collider; BlockN has myType
        // N-1, so Show prints N for it.
        stage.BlockObjects = Enumerable.Range(0, 5).Select(i =>
        {
            GameObject go = Creature("Block" + (i + 1), false);
            go.layer = blockLayer;
            go.AddComponent<BoxCollider2D>();
            var block = go.AddComponent<Block>();
            block.myType = (MyBlockType)i;
            return block;
        }).ToArray();
        // MyMobIndex equals the mob's place in MobArray, 0 to 24.
        stage.MobArray = Enumerable.Range(0, 25).Select(i =>
        {
            var mob = Creature("Mob" + i, false).AddComponent<Monster>();
            mob.MyMobIndex = i;
            return mob.transform;
        }).ToArray();
        stage.particleObjects = Enumerable.Range(0, 5).Select(i => Effect("Pop" + (i + 1))).ToArray();
        particles.despawnParticle = Effect("DespawnEffect");
        // Filled last, so only fields still null after all the wiring above get placeholders.
        Fill(stage);
    }

    static Transform Effect(string name)
    {
        var effect = Add<DelayDespawn>(name, null, false);
        effect.delayTime = 1f;
        return effect.transform;
    }
}
