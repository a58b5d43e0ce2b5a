/*
 * Drives the map scene through scripted commands and checks scroll position, stars, level
 * selection, story dialogs and the school store. Most tests go through OpenMap. It creates a
 * player from the main menu, writes progress straight into the in-memory PlayerSaveData, then
 * presses Play, so the map reads that progress as it opens. Assertions check either that live save
 * object or Saved(), which re-reads the save file from disk. A check through Saved() therefore
 * proves the value was written out, not only changed in memory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests : GameTest
{
    // A new player made at the main menu, given this progress, then Play opens the map.
    PlayerSaveData OpenMap(int unlocked, int level, int gold = 0, params string[] seen)
    {
        // Progress is assigned after the player exists and before Play, so the map builds from
        // these values on its first load. The seen dialog tags are appended to whatever the new
        // player already holds.
        Boot();
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        var save = Main.main.Player.SaveData;
        (save.UnlockedLevel, save.Level, save.Gold) = (unlocked, level, gold);
        save.PlayerDialog.Dialogs.AddRange(seen);
        Run("press MainMenu.Play");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
        return save;
    }

    /// <summary>
    /// Single throws unless exactly one MapLevel in the scene has that number, so a missing or
    /// duplicated level button fails the test here.
    /// </summary>
    static MapLevel Level(int n) { return Object.FindObjectsOfType<MapLevel>().Single(l => l.Level == n); }
    static StoreButton Item(string name) { return Map.instance.StoreButtons.StoreButtonsList.Single(b => b.SchoolItem.ItemName == name); }
    /// <summary>
    /// Deserializes a fresh SaveData from the save file, so the result reflects only what was
    /// written to disk, and returns the first player's data. It throws if no file was written yet.
    /// </summary>
    PlayerSaveData Saved() { var s = new SaveData(); JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(SaveFolder, "save.sav")), s); return s.playerList[0].SaveData; }

    [Fact]
    public void MapOpensAtSavedScrollWithStarsAndPlaysTheSelectedLevel()
    {
        Boot();
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        var save = Main.main.Player.SaveData;
        (save.UnlockedLevel, save.MapOffSet) = (4, 2000);
        // Levels 1 to 3 get 3, 2 and 1 stars (4 - n), while level 4 is unlocked but never
        // completed, hence the expected counts 3, 2, 1, 0 below.
        for (int n = 1; n <= 3; n++) { save.LevelInfo(n).SetCompleted(Difficulty.Casual); save.LevelInfo(n).Stars = 4 - n; }
        (save.LevelInfo(2).Movements, save.LevelInfo(2).Time) = (12, 75);
        Run("press MainMenu.Play");
        Assert.Equal(2000, Map.instance.Content.anchoredPosition.y);
        // Counts the active star objects of each of levels 1 to 4 in order.
        Assert.Equal(new[] { 3, 2, 1, 0 }, Enumerable.Range(1, 4).Select(n => new[] { Level(n).Star1, Level(n).Star2, Level(n).Star3 }.Count(s => s.activeSelf)));
        Run("hover MapLevel2", "click MapLevel2");
        Assert.Equal(2, save.Level);
        // 75 seconds shows as 1m 15s: one full minute plus 15 seconds.
        Assert.Equal(("12", "1m 15s"), (Map.instance.labelMovesInfo.text, Map.instance.labelTimeInfo.text));
        // A second click on the already selected level starts it: the loading screen targets the
        // level scene and the chosen level is on disk.
        Host.Click("MapLevel2");
        Assert.Equal("level", LoadingScreen.LevelToLoad);
        Assert.Equal(2, Saved().Level);
    }

    [Fact]
    public void LockedAndDemoLimitedLevelsAreRefused()
    {
        var save = OpenMap(45, 3);
        // Level 46 is past the 45 unlocked, so the click leaves the selected level at 3.
        Run("click MapLevel46");
        Assert.Equal(3, save.Level);
        // Level 41 is within the unlock count yet still refused, this time with the demo-ended
        // dialog.
        Run("click MapLevel41");
        Assert.Equal(3, save.Level);
        Assert.Contains(Dialogs.Modals, d => d == Map.instance.formDemoEnded);
        // Run returns the command output, where the buy button's URL opening is logged.
        Assert.Contains("[OpenURL]", Run("press Map.BuyGame"));
        Run("wait 1", "click MapLevel16", "wait 2");
        Assert.Contains(Dialogs.Modals, d => d == Map.instance.formDemoEnded);
        // Play while the demo dialog is open must neither leave the map nor queue the level scene.
        Host.Press("Map.Play");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
        Assert.NotEqual("level", LoadingScreen.LevelToLoad);
    }

    [Fact]
    public void StoryDialogIsShownOnceAndUnlocksSchoolItems()
    {
        var save = OpenMap(1, 1);
        // The first story dialog appears only after a short wait on a fresh map.
        Run("wait 3");
        Assert.Contains("Welcome to the school of magic", Map.instance.MapDialog.labelDialog.text);
        Run("press MapDialog.NextDialog");
        Assert.Contains("headmistress", Map.instance.MapDialog.labelDialog.text);
        // Skipping records the dialog. The round trip through the school and main menu back to the
        // map checks that it is not shown a second time.
        Run("press MapDialog.SkipDialog", "wait 1", "press SchoolScreen.Map", "press Map.MainMenu", "press MainMenu.Play", "wait 3");
        Assert.Contains("dialog1", Saved().PlayerDialog.Dialogs);
        Assert.False(MapDialog.ShowingDialog);
        Assert.False(Map.instance.SchoolCamera.gameObject.activeSelf);
        // Raising the unlock count on the live save, without reopening the map, is enough for the
        // dialog tied to level 9 to be shown and recorded.
        save.UnlockedLevel = 9;
        Run("wait 3", "press MapDialog.NextDialog", "wait 6");
        Assert.Contains("dialog9", save.PlayerDialog.Dialogs);
        // After that dialog the skull is unlocked but the hat is still locked.
        Assert.Equal((false, true), (Item("skull").SchoolItemSave.Locked, Item("hat").SchoolItemSave.Locked));
    }

    [Fact]
    public void FinalDialogWithEverythingBoughtShowsGameCompleted()
    {
        var items = new[] { "pumpkin", "skull", "hat", "hand", "broom", "cauldron", "coffin" };
        // The item names go in as dialog tags already seen. With level 101 unlocked and every item
        // bought, the map's dialog is the final one.
        OpenMap(101, 1, 0, items);
        foreach (var name in items) Item(name).SchoolItemSave.Bought = 1;
        Run("wait 3");
        Assert.Equal("dialog101", Map.instance.MapDialog.DialogTag);
        Run("press MapDialog.SkipDialog");
        Assert.Equal("credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SchoolStoreBuysChangesAndGoesBackToMap()
    {
        // Starts with 300 gold. After one pumpkin 100 is left, so its price is 200, which matches
        // the next test's shortfall of 150 from 50.
        var save = OpenMap(4, 1, 300);
        Run("press Map.School", "press StoreButtons.Next");
        Assert.Equal(1, StoreButtons.instance.ActiveButtonIndex);
        // From index 1, two steps back pass index 0 and wrap to the last index, 3.
        Run("press StoreButtons.Prior", "press StoreButtons.Prior");
        Assert.Equal(3, StoreButtons.instance.ActiveButtonIndex);
        Run("press StoreButton@pumpkin_Buy.Buy");
        Assert.Equal("Pumpkin", SchoolScreen.instance.formBuy.labelTitle.text);
        Run("press formBuy.Buy", "wait 6");
        Assert.Equal((100, 1), (save.Gold, Item("pumpkin").SchoolItemSave.Bought));
        Assert.Equal(1, Saved().GetSchoolItem("pumpkin", false).Bought);
        // Choosing the third option with Change sets the pumpkin's Bought value on disk to 3 and
        // closes the buy form.
        Run("press MapDialog.NextDialog", "press StoreButton@pumpkin_Buy.Buy", "set formBuy.Item3 on", "press formBuy.Change", "wait 1");
        Assert.Equal(3, Saved().GetSchoolItem("pumpkin", false).Bought);
        Assert.False(SchoolScreen.instance.formBuy.gameObject.activeSelf);
        Run("press SchoolScreen.Map");
        Assert.True(Map.instance.isActiveAndEnabled);
    }

    [Fact]
    public void StoreOpenedAgainShowsFourItemsWhenTheFirstUnboughtIsAmongTheLast()
    {
        var bought = new[] { "pumpkin", "skull", "hat", "hand", "broom" };
        OpenMap(4, 1, 0, bought);
        // Every item is unlocked. The five listed count as bought (1) and the rest as not bought
        // (-1).
        foreach (var b in Map.instance.StoreButtons.StoreButtonsList) (b.SchoolItemSave.Locked, b.SchoolItemSave.Bought) = (false, bought.Contains(b.SchoolItem.ItemName) ? 1 : -1);
        // The store is opened twice because the layout checked is the one shown on reopening.
        Run("press Map.School", "wait 1", "press SchoolScreen.Map", "wait 1", "press Map.School", "wait 1");
        // The last four items sit at these x positions, 111 apart.
        Assert.Equal(new[] { -162.5f, -51.5f, 59.5f, 170.5f }, new[] { "hand", "broom", "cauldron", "coffin" }.Select(n => ((RectTransform)Item(n).transform).anchoredPosition.x));
    }

    [Fact]
    public void BuyingWithTooLittleGoldShowsWhatIsMissing()
    {
        var save = OpenMap(4, 1, 50);
        // With 50 gold against the 200 price, the form reports the 150 shortfall and neither gold
        // nor Bought changes.
        Run("press Map.School", "press StoreButton@pumpkin_Buy.Buy", "press formBuy.Buy");
        Assert.Equal("You need 150 more coins", SchoolScreen.instance.formBuy.labelNeedMore.text);
        Assert.Equal((50, -1), (save.Gold, Item("pumpkin").SchoolItemSave.Bought));
        Run("press formBuy.Close", "wait 1");
        Assert.False(SchoolScreen.instance.formBuy.gameObject.activeSelf);
    }

    [Fact]
    public void MapMenuOpensOptionsQuitMainMenuAndCredits()
    {
        OpenMap(4, 1);
        // Options and then Quit each add their form to the open modals.
        Run("press Map.Menu", "press Map.Options");
        Assert.Contains(Main.main.formOptions, Dialogs.Modals);
        Run("press Map.QuitGame");
        Assert.Contains(Main.main.formQuitGame, Dialogs.Modals);
        Run("press Map.MainMenu");
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Run("press MainMenu.Play", "press Map.Credits");
        Assert.Equal("credits", SceneManager.GetActiveScene().name);
    }
}
