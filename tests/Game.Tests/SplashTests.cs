/*
 * Checks the splash, loading, rate-prompt and cross-promotion screens by booting the game with
 * arguments and driving it with Run command strings. Each check reads the text Run returns,
 * Output, the active scene, the modal dialog list or PlayerPrefs. Host.Reset followed by Boot
 * counts as a new start, and the tests expect PlayerPrefs and files under persistentDataPath to
 * survive it. The cross-promotion tests point GAME_STUDIO_SERVER at a folder built by Server and
 * clear it in finally, so later tests boot without it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void PublisherSplashShowsTheThreeImagesInTurnThenSplash()
    {
        Boot("--scene", "publisher");
        Assert.Contains("[PublisherSplash] splash1.jpg", Run("show"));
        // The waits follow one another: the second image is expected after 3 more, the third after
        // 2 more, and the splash scene after 3 more.
        Assert.Contains("[PublisherSplash] splash2.jpg", Run("wait 3", "show"));
        Assert.Contains("[PublisherSplash] splash3.jpg", Run("wait 2", "show"));
        Run("wait 3");
        Assert.Equal("splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SplashGoesToTheMainMenuOnAClick()
    {
        Boot("--scene", "splash");
        Run("key Mouse0", "wait 5");
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadingFillsTheBarShowsTheTermThenOpensTheSceneWithInputOn()
    {
        Boot();
        Assert.Contains("[loading] bar 100%, \"Loading...\", opened mainmenu, input enabled", Output.ToString());
    }

    [Fact]
    public void RateNowOnTheThirdStartOpensTheStoreAndIsRemembered()
    {
        // Each pass resets the host before booting, so the loop makes three separate starts, and
        // the prompt is expected only after the third.
        for (int start = 1; start <= 3; start++) { Host.Reset(); Boot("--publisher", "GoogleAndroidFree"); Run("wait 3"); }
        Assert.Contains(Dialogs.Modals, d => d.name == "formRate");
        Assert.Contains("[OpenURL] market://details?id=" + Application.identifier, Run("press formRate.RateNow"));
        // Choosing RateNow stores DontAsk as 1, which is the flag that keeps the prompt from
        // coming back.
        Assert.Equal(1, PlayerPrefs.GetInt("DontAsk"));
    }

    [Fact]
    public void CrossPromotionShowsTheServersListAndOpensItsAddresses()
    {
        // One free game on publisher value 0. GameListKeepsThePublishersGamesWithTheirLinks shows
        // that this is the value a default boot lists.
        Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", Server(("Test Game", 0, true)));
        try
        {
            Boot("--scene", "crosspromotion");
            Assert.Contains("downloaded list: Test Game; shown: Test Game with its banner; buttons: btPlayFree", Run("show"));
            var opened = Run("press crosspromotion_games.Right", "press crosspromotion_games.Left", "press crosspromotion_games.PlayItFree",
                "press crosspromotion.SendEmail", "press crosspromotion.Facebook", "press crosspromotion.Twitter");
            // The first address is the link Server writes for game index 0; the other three are
            // the screen's fixed buttons.
            foreach (var url in new[] { "http://test.example/0", "mailto:support@studio.example", "https://www.facebook.com/", "https://twitter.com/" })
                Assert.Contains("[OpenURL] " + url, opened);
            Run("press crosspromotion.Close");
            Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
            // The banner's target comes from the MoreGames/moregames.txt line that Server writes,
            // not from games.txt.
            Assert.Contains("[OpenURL] http://test.example/banner", Run("press CrossPromotion.Click"));
        }
        finally { Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", null); }
    }

    // A failed download keeps what was cached: an image missing on the server is not saved empty (and is
    // fetched once it is there), and with the server gone the list downloaded before is still shown.
    [Fact]
    public void FailedCrossPromotionDownloadsKeepTheCachedCopies()
    {
        var server = Server(("Test Game", 0, true));
        var image = Path.Combine(server, "crosspromotion", "avatar", "a0");
        // Renaming avatar a0 makes that image missing on the server while games.txt still names
        // it, so its download fails on the first boot.
        File.Move(image, image + ".bak");
        var cached = Path.Combine(Application.persistentDataPath, "crosspromotion", "iconsbanners", "a0.png");
        Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", server);
        try
        {
            Boot("--scene", "crosspromotion");
            Assert.False(File.Exists(cached));
            // With the image back, a fresh start is expected to fetch it and write the cached png.
            File.Move(image + ".bak", image);
            Host.Reset();
            Boot("--scene", "crosspromotion");
            Assert.True(File.Exists(cached));
            // Deleting the whole crosspromotion folder also removes games.txt, so this boot's list
            // download fails and the list saved before must be shown.
            Directory.Delete(Path.Combine(server, "crosspromotion"), true);
            Host.Reset();
            Boot("--scene", "crosspromotion");
            Assert.Contains("downloaded list: Test Game;", Run("show"));
        }
        finally { Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", null); }
    }

    // The prompt comes on the 3rd start, then every 8 starts after a "remind later"; "no thanks" stops it for good.
    [Theory]
    [InlineData("RemindLater", true)]
    [InlineData("NoThanks", false)]
    public void RatePromptComesBackOnlyAfterRemindLater(string answer, bool showsAgain)
    {
        // Counts one start: it resets, boots, waits 3 for the prompt and reports whether formRate
        // is among the modal dialogs.
        bool Start() { Host.Reset(); Boot(); Run("wait 3"); return Dialogs.Modals.Any(d => d.name == "formRate"); }
        Assert.False(Start());
        Assert.False(Start());
        Assert.True(Start());
        Run("press formRate." + answer);
        // Starts 4 to 10 are seven starts with no prompt. The next call is start 11, that is 3 +
        // 8, where only RemindLater brings the prompt back.
        for (int start = 4; start < 11; start++) Assert.False(Start());
        Assert.Equal(showsAgain, Start());
    }

    // Only the games with an entry for this build's publisher are listed; each takes that entry's link and price.
    [Fact]
    public void GameListKeepsThePublishersGamesWithTheirLinks()
    {
        // Two games on publisher value 0, one free and one paid, and one game on value 13. Only
        // the first two are expected in the list.
        Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", Server(("Free Game", 0, true), ("Paid Game", 0, false), ("Phone Game", 13, true)));
        try
        {
            Boot("--scene", "crosspromotion");
            var games = crosspromotion_games.instance;
            // Sorting the names keeps the check independent of the order the avatars were built
            // in.
            Assert.Equal(new[] { "Free Game", "Paid Game" }, games.Avatars.Select(a => a.Game.Name).OrderBy(n => n));
            var paid = games.Avatars.Single(a => a.Game.Name == "Paid Game").Game;
            Assert.False(paid.IsFree());
            // The paid game is index 1 in the list given to Server, so it takes the link ending in
            // /1.
            Assert.Equal("http://test.example/1", paid.GetLink());
            // Its only platform entry has publisher value 0, and the test expects that entry not
            // to count as GoogleAndroidFree.
            Assert.False(paid.HavePlatform(Publisher.GoogleAndroidFree));
        }
        finally { Environment.SetEnvironmentVariable("GAME_STUDIO_SERVER", null); }
    }

    // A studio server in a folder: crosspromotion/games.txt and its images for the screen, MoreGames/moregames.txt for the banner.
    string Server(params (string name, int publisher, bool free)[] list)
    {
        var root = Path.Combine(Home, "server");
        Directory.CreateDirectory(Path.Combine(root, "crosspromotion", "avatar"));
        var games = list.Select((g, i) =>
        {
            // Game i gets a one-byte avatar named a{i} and banner named b{i}, the names its JSON
            // entry refers to.
            foreach (var image in new[] { "a" + i, "b" + i }) File.WriteAllBytes(Path.Combine(root, "crosspromotion", "avatar", image), new byte[] { 1 });
            // The JSON is built by plain concatenation with no escaping, so game names must not
            // contain quotes or backslashes.
            return "{\"Name\":\"" + g.name + "\",\"AvatarImageName\":\"a" + i + "\",\"BannerImageName\":\"b" + i + "\",\"Platforms\":[{\"GamePlatform\":" + g.publisher
                + ",\"Link\":\"http://test.example/" + i + "\",\"Free\":" + (g.free ? "true" : "false") + "}]}";
        });
        File.WriteAllText(Path.Combine(root, "crosspromotion", "games.txt"), "{\"Games\":[" + string.Join(",", games) + "]}");
        Directory.CreateDirectory(Path.Combine(root, "MoreGames"));
        // Each moregames.txt line holds an image name and its link, separated by a semicolon. Here
        // image a0 opens the banner address.
        File.WriteAllText(Path.Combine(root, "MoreGames", "moregames.txt"), "a0;http://test.example/banner\n");
        File.WriteAllBytes(Path.Combine(root, "MoreGames", "a0"), new byte[] { 1 });
        return root;
    }
}
