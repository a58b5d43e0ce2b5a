// The host: options, the player loop until the game waits for input, and a reset for tests.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Host
{
    public static bool Editor;
    public static bool Finished { get { return EngineLoop.QuitRequested; } }

    // Starts the first scene of the build (the publisher splash with Main) and runs until input is needed.
    public static void Boot(params string[] args)
    {
        string first = "publisher";
        int seed = 0;
        Editor = false;
        Options.StartScene = null;
        Options.Publisher = Publisher.GarriTix;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--editor") Editor = true;
            else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else if (args[i] == "--scene" && i + 1 < args.Length) first = Options.StartScene = args[++i];
            else if (args[i] == "--publisher" && i + 1 < args.Length) Options.Publisher = (Publisher)Enum.Parse(typeof(Publisher), args[++i], true);
        }
        // A desktop has a Documents folder: the game's save folder lives under it.
        var home = Environment.GetEnvironmentVariable("HOME");
        if (!string.IsNullOrEmpty(home)) System.IO.Directory.CreateDirectory(System.IO.Path.Combine(home, "Documents"));
        UnityEngine.Random.InitState(seed);
        Debug.isDebugBuild = Editor;
        EngineLoop.QuitRequested = false;
        Scenes.RegisterAll();
        if (first != "publisher") { SceneManager.Load("publisher"); Settle(0.1f); LoadingScreen.LevelToLoad = first; }
        SceneManager.Load(first);
        Settle(1f);
    }

    static readonly string[] transitional = { "publisher", "splash", "loading" };

    public static bool Busy
    {
        get
        {
            var scene = SceneManager.GetActiveScene().name;
            return LoadingScreen.LoadingNow || transitional.Contains(scene) && Options.StartScene != scene;
        }
    }

    // Runs frames until no scene load is under way, then a little more so that the screen settles.
    public static void Settle(float extra = 1f)
    {
        float limit = 120f;
        while (Busy && limit > 0 && !Finished) { EngineLoop.RunFor(0.1f); limit -= 0.1f; }
        if (!Finished) EngineLoop.RunFor(extra);
    }

    public static class Options { public static string StartScene; public static Publisher Publisher; }

    // Waits as a player would while the game blocks input (Main.BlockUI), at most a few seconds.
    public static void WaitForInput()
    {
        for (int i = 0; i < 600 && Main.main && Main.main.IsUiBlocked && !Finished; i++) EngineLoop.Step();
    }

    // Clears every object and the game's static state so that a test can boot again.
    public static void Reset()
    {
        foreach (var go in EngineLoop.Objects.ToArray()) if (go && go.transform.parent == null) EngineLoop.DestroyNow(go);
        EngineLoop.Objects.Clear();
        Dialogs.Modals.Clear();
        LoadingScreen.LoadingNow = false;
        LoadingScreen.LevelToLoad = "mainmenu";
        Loading.instance = null;
        MapDialog.ShowingDialog = false;
        BoardEditor.Running = false;
        EngineLoop.QuitRequested = false;
        Time.timeScale = 1;
    }
}
