// The splash screens' show lines, the loading screen's trace, the rate prompt (on Main), the cross-promotion
// screen (started with --scene crosspromotion) and its banner on the main menu.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    // The studio's server can't be had: GAME_STUDIO_SERVER names a folder, a file:// address or a server on
    // this machine (http://127.0.0.1:PORT/) in its place; by default the data shipped in StreamingAssets.
    public static string StudioServer
    {
        get
        {
            var url = Environment.GetEnvironmentVariable("GAME_STUDIO_SERVER");
            if (string.IsNullOrEmpty(url)) url = "file://" + Application.streamingAssetsPath;
            return url.EndsWith("/") ? url : url + "/";
        }
    }

    static void RegisterSplashScenes()
    {
        SceneManager.Register("crosspromotion", CrossPromotionScene);
        Build.Prefab("Avatar", root => root.AddComponent<crosspromotion_avatar>());
        Host.ShowHooks.Add(ShowSplashes);
        EngineLoop.AfterUpdate += () => { if (SceneManager.GetActiveScene().name == "loading" && Loading.instance) loadingBar = Mathf.Max(loadingBar, Loading.instance.FillBar.fillAmount); };
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (lastScene == "loading" && Loading.instance && Main.main)
                Console.WriteLine("[loading] bar " + Mathf.RoundToInt(loadingBar * 100) + "%, \"" + Loading.instance.label.text + "\", opened " + scene.name + ", input " + (Main.main.IsUiBlocked ? "blocked" : "enabled"));
            lastScene = scene.name;
            loadingBar = 0;
        };
    }

    static string lastScene;
    static float loadingBar;

    // Main's rate prompt: RateControl with formRate under Main's canvas; no prompt over the passing screens or a board.
    static void RateForm(Main main, Transform canvas)
    {
        var rate = Build.Add<RateControl>("RateControl", main.transform);
        rate.LevelsToIgnore.AddRange(new[] { "publisher", "splash", "loading", "level" });
        var dialog = Build.Dialog("formRate", canvas);
        rate.formRate = dialog.gameObject.AddComponent<formRate>();
        rate.formRate.btRateNow = dialog.OkButton = Build.Button("btRateNow", dialog.transform, rate.formRate.RateNow);
        dialog.EscapeButton = Build.Button("btRemindLater", dialog.transform, rate.formRate.RemindLater);
        Build.Button("btNoThanks", dialog.transform, rate.formRate.NoThanks);
    }

    // The banner that slides in on the main menu with the studio's other games.
    static void CrossBanner()
    {
        var banner = Build.Add<CrossPromotion>("CrossPromotion");
        banner.baseurl = StudioServer + "MoreGames/";
        banner.CrossSprite = banner.gameObject.AddComponent<SpriteRenderer>();
    }

    static void CrossPromotionScene()
    {
        var canvas = Build.Add<Canvas>("Canvas").transform;
        var cross = Build.Add<crosspromotion>("crosspromotion", canvas);
        cross.UpdateUrl = StudioServer + "crosspromotion/";
        cross.CrossGroup = cross.gameObject.AddComponent<CanvasGroup>();
        cross.Email = "support@studio.example";
        cross.FacebookURL = "https://www.facebook.com/studio.example";
        cross.TwitterURL = "https://twitter.com/studio_example";
        Build.Add<crosspromotion_games>("crosspromotion_games", cross.transform);
        Build.Add<Camera>("Main Camera").tag = "MainCamera";
    }

    static void ShowSplashes()
    {
        var publisher = UnityEngine.Object.FindObjectOfType<PublisherSplash>();
        if (publisher)
        {
            var sprite = publisher.SplashSprites.sprite;
            int n = Array.IndexOf(new[] { publisher.Splash1, publisher.Splash2, publisher.Splash3 }, sprite) + 1;
            Console.WriteLine("  [PublisherSplash] " + (n == 0 ? "no splash" : string.IsNullOrEmpty(sprite.name) ? "splash" + n + ".jpg" : "placeholder " + sprite.name));
        }
        var banner = UnityEngine.Object.FindObjectOfType<CrossPromotion>();
        if (banner && banner.Ready)
            Console.WriteLine("  [CrossPromotion] game " + (banner.ActiveGame + 1) + " of " + banner.CrossGames.Count + ": " + banner.CrossGames[banner.ActiveGame].Link);
        var games = crosspromotion_games.instance;
        if (games)
        {
            var current = games.CurrentAvatar;
            var buttons = new[] { games.btPlayFree, games.btMoreInfo, games.btPlayNow }.Where(b => b.gameObject.activeSelf).Select(b => b.name);
            Console.WriteLine("  [crosspromotion] " + (games.CrossFromGameNotInternet ? "bundled" : "downloaded") + " list: " + string.Join(", ", games.Avatars.Select(a => a.Game.Name))
                + (current ? "; shown: " + current.Game.Name + (games.Banner.sprite && games.Banner.sprite == current.BannerSprite ? " with its banner" : "") + "; buttons: " + string.Join(", ", buttons) : ""));
        }
    }
}
