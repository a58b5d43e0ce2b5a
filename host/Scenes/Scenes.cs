// The scenes of the build, each built in code: only the objects and links that the game's code looks up.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>
    /// Guards RegisterAll so that later calls register nothing twice.
    /// </summary>
    static bool registered;

    /// <summary>
    /// Registers the four core scenes first, then the dialog prefabs, then everything the other
    /// scene files register.
    /// </summary>
    public static void RegisterAll()
    {
        if (registered) return;
        registered = true;
        SceneManager.Register("publisher", Publisher);
        SceneManager.Register("splash", Splash);
        SceneManager.Register("loading", LoadingScene);
        SceneManager.Register("mainmenu", MainMenuScene);
        FormPrefabs();
        // Each scene file registers its own scenes, prefabs and commands in a static Register... method.
        foreach (var m in typeof(Scenes).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            if (m.Name.StartsWith("Register") && m.Name != "RegisterAll" && m.GetParameters().Length == 0) m.Invoke(null, null);
    }

    // The first scene: the publisher splash, and Main with its Config, canvas, cursor and loading panel (kept across scenes).
    static void Publisher()
    {
        var main = Build.Add<Main>("Main");
        // Main starts as a demo that is not the full game, with the game locked. The level editor
        // and publisher settings come from Host.
        main.Config = new GameConfig { FullGame = false, Demo = true, LevelEditor = Host.Editor, Publisher = Host.Options.Publisher };
        main.SaveData = new SaveData { UnlockedGame = false };
        main.gameObject.AddComponent<DarkTonic.MasterAudio.MasterAudio>();
        var canvas = Build.Add<Canvas>("Canvas", main.transform);
        main.Canvas = canvas;
        main.BlackFront = Build.Add<Image>("BlackFront", canvas.transform, false);
        main.BlockUI = (RectTransform)Build.Obj("BlockUI", canvas.transform, false).transform;
        var version = Build.Obj("VersionPanel", canvas.transform, false);
        main.BuildVersion = Build.Add<TextMeshProUGUI>("BuildVersion", version.transform);
        main.BuildFPS = Build.Add<TextMeshProUGUI>("BuildFPS", version.transform);
        main.GameCursor = Build.Add<GameCursor>("GameCursor", canvas.transform);
        main.GameCursor.Image = main.GameCursor.gameObject.AddComponent<Image>();
        Build.Add<ParticleSystem>("Trail", main.GameCursor.transform);
        main.Loading = Build.Add<Loading>("Loading", canvas.transform);
        main.Loading.CanvasGroup = main.Loading.gameObject.AddComponent<CanvasGroup>();
        main.Loading.label = Build.Add<TextMeshProUGUI>("label", main.Loading.transform);
        main.Loading.FillBar = Build.Add<Image>("FillBar", main.Loading.transform);
        MainDialogs(main, canvas.transform);
        RateForm(main, canvas.transform);

        var splash = Build.Add<PublisherSplash>("PublisherSplash");
        EngineLoop.LeftEmpty.UnionWith(new[] { "PublisherSplash.Splash1", "PublisherSplash.Splash2", "PublisherSplash.Splash3" });
        var black = Build.Obj("Black", splash.transform);
        black.AddComponent<SpriteRenderer>();
        // The SpriteRenderer is added to Black before the SpriteFadeInOut on the same object.
        splash.Black = black.AddComponent<SpriteFadeInOut>();
        splash.SplashSprites = Build.Add<SpriteRenderer>("SplashSprites", splash.transform);
        var camera = Build.Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
    }

    /// <summary>
    /// A C# partial void with no implementing declaration is never called. MenuDialogs.cs supplies
    /// the body, so MainDialogs runs it.
    /// </summary>
    static partial void MainDialogsMore(Main main, Transform canvas);
    static void MainDialogs(Main main, Transform canvas) { MainDialogsMore(main, canvas); }

    static void Splash()
    {
        var splash = Build.Add<Splash>("Splash");
        splash.Logo = Build.Add<SpriteRenderer>("Logo", splash.transform);
        Build.Add<Camera>("Main Camera").tag = "MainCamera";
    }

    static void LoadingScene()
    {
        Build.Add<LoadingScreen>("LoadingScreen");
        Build.Add<Camera>("Main Camera").tag = "MainCamera";
    }

    // The dialogs Main places under its canvas at start-up.
    static void FormPrefabs()
    {
        // CanvasGroup and Dialog are added before OptionsForm, because OptionsFormMore reads the
        // Dialog to set its OK and escape buttons.
        Build.Prefab("Prefabs/formOptions", root => { root.AddComponent<CanvasGroup>(); root.AddComponent<Dialog>(); OptionsForm(root); }, false);
        Build.Prefab("Prefabs/formQuitGame", root =>
        {
            root.AddComponent<CanvasGroup>();
            var dialog = root.AddComponent<Dialog>();
            var quit = root.AddComponent<formQuitGame>();
            // In the quit prefab, OK quits and escape calls CloseQuitGame. Both are bound to the
            // prefab's own formQuitGame.
            dialog.OkButton = PrefabButton("btQuitGame", root.transform, quit.QuitGame);
            dialog.EscapeButton = PrefabButton("btCloseQuitGame", root.transform, quit.CloseQuitGame);
        }, false);
        Build.Prefab("Prefabs/formExtras", root =>
        {
            root.AddComponent<CanvasGroup>();
            var dialog = root.AddComponent<Dialog>();
            // The extras prefab only has an escape button, wired to its own Dialog's CloseDialog.
            dialog.EscapeButton = PrefabButton("btClose", root.transform, dialog.CloseDialog);
        }, false);
    }

    // A prefab's button calls its component's own method, so that the clone's button calls the clone.
    static Button PrefabButton(string name, Transform parent, UnityEngine.Events.UnityAction handler)
    {
        // Returns the button so callers can store it as a dialog's OkButton or EscapeButton.
        var button = Build.Add<Button>(name, parent);
        button.onClick.AddListener(handler);
        return button;
    }

    /// <summary>
    /// Same pattern as MainDialogsMore: OptionsForm forwards to the body in MenuDialogs.cs.
    /// </summary>
    static partial void OptionsFormMore(GameObject root);
    static void OptionsForm(GameObject root) { OptionsFormMore(root); }
}
