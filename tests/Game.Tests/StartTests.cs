/*
 * Checks the first start and the save cycle: reaching the main menu, reading and writing save.sav,
 * the saved language, a corrupt save, debug keys, keyboard control of dialogs and quitting.
 * RestartWithSave boots once so the save folder exists, resets, writes the given JSON and boots
 * again so the game reads it. The quit check starts Host.dll as a separate process, because
 * quitting ends that process.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartReachesMainMenuAndAsksForAPlayer()
    {
        Boot();
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Assert.True(Directory.Exists(SaveFolder));
        Assert.Contains(Dialogs.Modals, d => d.name == "formCreatePlayer");
        Assert.Same(Main.main.Canvas.transform, Main.main.formQuitGame.transform.parent);
        Assert.Equal("English (United States)", I2.Loc.LocalizationManager.CurrentLanguage);
    }

    string RestartWithSave(string json)
    {
        Boot();
        var file = Path.Combine(SaveFolder, "save.sav");
        Host.Reset();
        File.WriteAllText(file, json);
        Boot();
        return file;
    }

    [Fact]
    public void SaveIsReadBackOnTheNextStartAndWrittenWhenFocusIsLost()
    {
        // Bob is read as the player because ActivePlayerIndex is 1. The test expects SfxVolume to
        // drive MasterAudio's master level and CustomCursor false to leave the system cursor
        // visible.
        var file = RestartWithSave("{\"playerList\":[{\"SaveData\":{\"Name\":\"Ann\"}},{\"SaveData\":{\"Name\":\"Bob\",\"Gold\":40}}]," +
            "\"ActivePlayerIndex\":1,\"MusicVolume\":0.25,\"SfxVolume\":0.5,\"CustomCursor\":false,\"FullScreen\":false}");
        Assert.Equal("Bob", Main.main.Player.SaveData.Name);
        Assert.Equal(0.25f, Main.main.SaveData.MusicVolume);
        Assert.Equal(0.5f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
        Assert.True(Cursor.visible);
        Assert.False(Screen.fullScreen);
        Assert.DoesNotContain(Dialogs.Modals, d => d.name == "formCreatePlayer");

        // Only MusicVolume changes. Losing focus ("blur") must write it, and the fields that were
        // only loaded, the index and Bob's 40 gold, must be written back unchanged.
        Main.main.SaveData.MusicVolume = 0.75f;
        Run("blur");
        var saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(file));
        Assert.Equal(0.75f, saved.MusicVolume);
        Assert.Equal(1, saved.ActivePlayerIndex);
        Assert.Equal(40, saved.playerList[1].SaveData.Gold);
    }

    [Fact]
    public void TheSavedLanguageIsAppliedAtTheNextStartAndKept()
    {
        // Only GameLanguage is set, so every other field is left at its default.
        var file = RestartWithSave("{\"GameLanguage\":\"German\"}");
        Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);
        Run("blur");
        Assert.Equal("German", JsonUtility.FromJson<SaveData>(File.ReadAllText(file)).GameLanguage);
    }

    [Fact]
    public void BrokenSaveIsLoggedAndTheGameGoesOn()
    {
        // Malformed JSON must be logged while the start goes on. With no players loaded,
        // formCreatePlayer is still asked for.
        RestartWithSave("{ not json");
        Assert.Contains("Error Loading Game", Output.ToString());
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Assert.Contains(Dialogs.Modals, d => d.name == "formCreatePlayer");
    }

    [Fact]
    public void VersionPanelKeyWorksAndSpeedKeysOnlyInTheDesignersBuild()
    {
        Boot();
        var panel = Main.main.BuildVersion.transform.parent.gameObject;
        Run("key LeftControl+LeftAlt+V");
        Assert.True(panel.activeSelf);
        Assert.Contains("fps", Main.main.BuildFPS.text);
        // F5 changes nothing in a normal boot. After --editor turns on CheatMode, it switches
        // timeScale to 5 and back to 1.
        Run("key F5");
        Assert.Equal(1f, Time.timeScale);

        Host.Reset();
        Boot("--editor");
        Assert.True(Main.main.Config.CheatMode);
        Run("key F5");
        Assert.Equal(5f, Time.timeScale);
        Run("key F5");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ReturnPressesTheTopDialogsOkButton()
    {
        Boot();
        // Pressing OK at once on the new create-player form is expected to put formError last,
        // that is on top, of the modal list.
        Run("press interfaceCreatePlayer.NewPlayerOk");
        var error = MainMenu.instance.formError.GetComponent<Dialog>();
        Assert.Same(error, Dialogs.Modals.Last());
        // Return is expected to close only the top dialog, removing it from the list and
        // deactivating it.
        Run("key Return");
        Assert.DoesNotContain(error, Dialogs.Modals);
        Assert.False(error.gameObject.activeSelf);
    }

    [Fact]
    public void QuitGameEndsTheProgram()
    {
        var host = Path.Combine(System.AppContext.BaseDirectory, "Host.dll");
        // Standard input and output are redirected so commands can be typed in and the log read
        // back. HOME points at the test home so the child process writes there.
        var start = new ProcessStartInfo("dotnet", "\"" + host + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["HOME"] = Home;
        using (var p = Process.Start(start))
        {
            p.StandardInput.WriteLine("press MainMenu.Quit");
            p.StandardInput.WriteLine("press formQuitGame.QuitGame");
            // ReadToEnd returns only once the child closes its output, and WaitForExit then gives
            // it 60 seconds to exit.
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            Assert.Contains("Application ending after", output);
        }
    }
}
