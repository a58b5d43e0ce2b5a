/*
 * Exercises the main menu's player management and options through scripted commands. It covers
 * creating, choosing and deleting players, the game-mode and difficulty prompts that follow
 * creation, the options form's save and cancel paths, and the demo paywall. Players() builds
 * several players through the same dialogs a user would, answering each new player's prompts so no
 * modal is left open. Open() reports which modal forms are showing, by name. Saved() re-reads the
 * whole save file, so assertions through it check what reached disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : GameTest
{
    // Boots, then makes each player through the create-player dialog (from the players list after the first).
    void Players(params string[] names)
    {
        Boot();
        foreach (var name in names)
        {
            // The first player is made from the create dialog that boot opens when no player
            // exists. Later players need the players list and its New button.
            if (Main.main.Player != null) Run("press MainMenu.ChangePlayer", "click btNew");
            // Relaxed then Casual answer the game-mode and difficulty prompts, leaving no modal
            // open before the next name.
            Run("type interfaceCreatePlayer.edName " + name, "press interfaceCreatePlayer.NewPlayerOk",
                "click btRelaxed", "click btCasual");
        }
    }

    /// <summary>
    /// Returns the names of the open modals in the order Dialogs.Modals holds them, so equality
    /// checks also check that order.
    /// </summary>
    static string[] Open() { return Dialogs.Modals.Select(d => d.name).ToArray(); }
    SaveData Saved() { var s = new SaveData(); JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(SaveFolder, "save.sav")), s); return s; }

    [Fact]
    public void NewPlayerBecomesActiveAsksForTheGameModeAndIsSaved()
    {
        Boot();
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        Assert.Equal("Ann", Main.main.Player.SaveData.Name);
        // Creation makes the player active and saves it at once, and the game-mode prompt is the
        // only modal left.
        Assert.Equal(new[] { "formGameMode" }, Open());
        Assert.Equal("Ann", Saved().playerList.Single().SaveData.Name);
        Assert.Contains("[edWelcome] Welcome, Ann!", Run("show"));
    }

    [Fact]
    public void GameModeThenDifficultyGoToTheActivePlayerAndOptionsShowThem()
    {
        Boot();
        // A timed game mode is followed by the difficulty prompt. Answering it closes every modal
        // and stores both choices on the active player.
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk", "click btTimed");
        Assert.Equal(new[] { "formDifficulty" }, Open());
        Run("click btExpert");
        Assert.Empty(Open());
        Assert.Equal((GameMode.gmTimed, Difficulty.Expert), (Main.main.Player.SaveData.GameMode, Main.main.Player.SaveData.Difficulty));

        // The options form can reopen the game-mode prompt, and its labels then show the new
        // choices.
        Run("press MainMenu.Options", "click btGameMode", "click btRelaxed", "click btCasual");
        var shown = Run("show");
        Assert.Contains("[labelGameMode] Relaxed", shown);
        Assert.Contains("[labelDifficulty] Casual", shown);
    }

    [Fact]
    public void ChangePlayerPicksAnotherAndDeleteRemovesTheChosenOne()
    {
        Players("Ann", "Bob", "Cid");
        // Player1 and Player2 are list rows by position, here the first and second players
        // created.
        Run("press MainMenu.ChangePlayer", "click Player1", "press MainMenu_Players.Ok");
        Assert.Contains("Welcome, Ann!", Run("show"));

        Run("press MainMenu.ChangePlayer", "click Player2", "click btDelete");
        Assert.Equal("Are you sure you want to delete the player Bob?", MainMenu_Players.instance.deleteplayertext.text);
        // Deleting the second player leaves the first and third in order and keeps the first
        // active, since it was the one chosen. The file drops to two players.
        Run("click btYes");
        Assert.Equal(new[] { "Ann", "Cid" }, Main.main.SaveData.playerList.Select(p => p.SaveData.Name));
        Assert.Equal("Ann", Main.main.Player.SaveData.Name);
        Assert.Equal(2, Saved().playerList.Count);

        // Deleting the active player makes the one remaining player active.
        Run("click Player1", "click btDelete", "click btYes", "press MainMenu_Players.Ok");
        Assert.Equal("Cid", Main.main.Player.SaveData.Name);
    }

    [Fact]
    public void OptionsOkSavesAndReloadsTheLevelOnlyWhenTheDifficultyChanged()
    {
        Players("Ann");
        // Ok writes the volume to disk and, with no difficulty change, stays on the main menu.
        Run("press MainMenu.Options", "set interfaceOptions.MusicVolume 0.3", "click btOptionsOk");
        Assert.Equal(0.3f, Saved().MusicVolume);
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);

        LoadingScreen.LoadLevel("level");
        Host.Settle();
        // The output length is remembered so that only lines written after this point are searched
        // for a scene load.
        var start = Output.ToString().Length;
        // Changing the difficulty from a level's options reloads the level scene and saves the new
        // difficulty.
        Run("press LevelInterface.Options", "click btGameMode", "click btRelaxed", "click btExpert", "click btOptionsOk", "wait 2");
        Host.Settle();
        Assert.Contains("[scene] level", Output.ToString().Substring(start));
        Assert.Equal(Difficulty.Expert, Saved().playerList[0].SaveData.Difficulty);
    }

    [Fact]
    public void MainMenuButtonsAndThePaywall()
    {
        Players("Ann");
        var menu = MainMenu.instance;
        // The unlock button shows, while the quit, more-games and level-editor buttons stay
        // hidden.
        Assert.True(menu.btUnlockNow.gameObject.activeSelf);
        Assert.False(menu.btQuit.gameObject.activeSelf || menu.btMoreGames.gameObject.activeSelf || menu.btLevelEditor.activeSelf);
        Assert.Contains("[OpenURL] http://www.gamestore.example/shop", Run("click btBuy"));
        Assert.Contains("[OpenURL] http://www.gamestore.example", Run("press MainMenu.MoreGames"));
        Run("click btExtras");
        Assert.Same(Main.main.formExtras, Dialogs.Modals.Last());
        // The extras form is closed by its own close button. Unlock then opens the paywall scene,
        // which shows the player's level and gold.
        Run("press Dialog@formExtras(Clone).CloseDialog", "click btUnlockNow");

        var shown = Run("show");
        Assert.Contains("scene: paywall", shown);
        Assert.Contains("[labelTitle] Demo version", shown);
        Assert.Contains("[labelLevel] 1", shown);
        Assert.Contains("[labelGold] 0", shown);
        Assert.Contains("[OpenURL] http://www.store.example/shop", Run("click btBuyNow"));
        Run("click btMainMenu");
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Run("click btPlay");
        Assert.Equal("map", SceneManager.GetActiveScene().name);

        // Reset starts a new session, so booting with the editor argument shows the level editor
        // button.
        Host.Reset();
        Boot("--editor");
        Assert.True(MainMenu.instance.btLevelEditor.activeSelf);
    }

    [Fact]
    public void CharacterPickerWrapsBothWays()
    {
        Boot();
        // Stepping back from the starting character wraps to the last one. Two steps forward then
        // land one past the starting character.
        Run("click btPrior");
        Assert.Equal("Owl", Object.FindObjectOfType<SelectPlayer>().labelName.text);
        Run("click btNext", "click btNext");
        Assert.Equal("Cat", Object.FindObjectOfType<SelectPlayer>().labelName.text);
    }

    [Fact]
    public void BlankAndDuplicateNamesAreRefusedAndCancelNeedsAPlayer()
    {
        Boot();
        // Cancel does nothing while no player exists. Ok with an empty name then raises the
        // blank-name error above the still-open create form.
        Run("click btCancel", "press interfaceCreatePlayer.NewPlayerOk");
        Assert.Equal("The player name can't be blank", MainMenu.instance.formError.labelText.text);
        Assert.Equal(new[] { "formCreatePlayer", "formError" }, Open());
        Run("press formError.CloseError", "type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk", "click btRelaxed", "click btCasual");

        // A second player with an existing name is refused. Cancelling then returns to the players
        // list, still with one player.
        Run("press MainMenu.ChangePlayer", "click btNew", "type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        Assert.Equal("A player named Ann already exists", MainMenu.instance.formError.labelText.text);
        Run("press formError.CloseError", "click btCancel");
        Assert.Equal(new[] { "formPlayers" }, Open());
        Assert.Single(Main.main.SaveData.playerList);
    }

    [Fact]
    public void FivePlayersAtMostAndTheLastOneStays()
    {
        Players("A", "B", "C", "D", "E");
        // With five players, New opens no create form, leaving only the players list.
        Run("press MainMenu.ChangePlayer", "click btNew");
        Assert.Equal(new[] { "formPlayers" }, Open());
        // Four confirmed deletes leave one player. Delete on that last player opens no
        // confirmation, and the player stays active.
        for (int i = 0; i < 4; i++) Run("click btDelete", "click btYes");
        Run("click btDelete");
        Assert.Equal(new[] { "formPlayers" }, Open());
        Assert.Same(Main.main.SaveData.playerList.Single(), Main.main.Player);
    }

    [Fact]
    public void OptionsWorkBeforeThereIsAPlayerAndCancelPutsTheVolumeBack()
    {
        Boot();
        // Options open before any player exists. Cancel must put back the music volume read here,
        // close the form and log no exception.
        var music = Main.main.SaveData.MusicVolume;
        Run("press MainMenu.Options", "set interfaceOptions.MusicVolume 0.1", "set interfaceOptions.cbShowHelp true", "press interfaceOptions.Cancel");
        Assert.Equal(music, Main.main.SaveData.MusicVolume);
        Assert.DoesNotContain(Main.main.formOptions, Dialogs.Modals);
        Assert.DoesNotContain("Exception", Output.ToString());
    }

    [Fact]
    public void CancelPutsEverySettingBack()
    {
        Players("Ann");
        Run("press MainMenu.Options");
        // The options form's state lines and label lines are captured so the copy taken after
        // cancelling can be compared line for line.
        var before = Run("show").Split('\n').Where(l => l.StartsWith("options:") || l.Contains("[label")).ToArray();
        // Every setting is changed, including language, game mode and difficulty, before
        // cancelling.
        Run("set interfaceOptions.MusicVolume 0.1", "set interfaceOptions.SFXVolume 0.2", "set interfaceOptions.cbFullScreen off",
            "set interfaceOptions.cbCustomCursor off", "set interfaceOptions.cbShowHelp off", "set interfaceOptions.cbShowHint off",
            "click btFlag", "click German", "click btLanguageClose", "click btGameMode", "click btTimed", "click btExpert", "click btOptionsCancel");
        // Cancel also restores the live language and full-screen mode, not only the stored values.
        Assert.Equal("English (United States)", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.True(Screen.fullScreen);
        Run("press MainMenu.Options");
        Assert.Equal(before, Run("show").Split('\n').Where(l => l.StartsWith("options:") || l.Contains("[label")).ToArray());
    }
}
