/*
 * Drives the level editor with text commands and checks what the editor leaves on the board:
 * painting tools, level settings, objective caps, level files and play-testing. Every test calls
 * OpenEditor first, which boots with the editor flag, creates a player only when none is loaded,
 * sets the player's level and clicks into the editor scene. The helpers read Board.board afresh on
 * each call, so after a load, a scene change or a Host.Reset they see the new board and not an old
 * one. Tests that save check both the board and the files written under the levels folder of
 * SaveFolder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>
    /// Ends in a slash so that Levels + "042e.txt" yields a path inside the folder without another
    /// Path.Combine.
    /// </summary>
    string Levels { get { return Path.Combine(SaveFolder, "levels/"); } }
    static BoardInfo Info { get { return Board.board.Info; } }
    static BoardTab Tab(int col, int row) { return Board.board.Tabs[col, row]; }
    /// <summary>
    /// Gives NoToken when the cell holds no token, so assertions can compare kinds without a null
    /// check.
    /// </summary>
    static TipoToken Kind(int col, int row) { return Tab(col, row).Token ? Tab(col, row).Token.Info.TipoToken : TipoToken.NoToken; }

    // The designer's build: a player made at the main menu (or the saved one), at this level, then the editor.
    void OpenEditor(int level = 1)
    {
        Boot("--editor");
        // The player is made and its mode buttons clicked only when none is loaded, so a second
        // call does not make another player.
        if (Main.main.Player == null) Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk", "click btRelaxed", "click btCasual");
        // Set before entering the editor, because the editor opens the player's current level, as
        // the first test checks with level 2.
        Main.main.Player.SaveData.Level = level;
        // Fails on the menu output if the editor button is not offered, before any click is tried.
        Assert.Contains("btLevelEditor", Run("show"));
        Run("click btLevelEditor");
        Assert.Equal("editor", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EditorOpensThePlayersLevelFromTheSaveFolderElseABlankBoard()
    {
        OpenEditor(2);
        // No file exists yet for level 2, so the editor starts a blank, unsaved board: level -1
        // with 15 columns and 12 rows.
        Assert.Equal((-1, 15, 12), (Info.Level, Info.TotalColunas, Info.TotalLinhas));
        Assert.Contains("level new (casual)", Run("show"));
        // The outer ring of cells is hidden while the inner area, columns 1 to 13 and rows 1 to
        // 10, is visible.
        Assert.True(Tab(1, 1).Visible && Tab(13, 10).Visible && !Tab(0, 0).Visible);
        // Saves the rock as level 2, so the second OpenEditor(2) after Host.Reset must find it in
        // the save folder.
        Run("click btRock", "paint 2 2", "press BoardEditor.SaveAs", "slot 2");
        Host.Reset();
        OpenEditor(2);
        Assert.Equal((2, TipoToken.Rock), (Info.Level, Kind(2, 2)));
    }

    [Fact]
    public void EachToolPaintsWithTheLeftButtonAndTheRightButtonClears()
    {
        OpenEditor();
        var tools = new (string tool, TipoToken kind)[]
        {
            ("btToken", TipoToken.Token), ("btKey", TipoToken.Key1), ("btLock", TipoToken.Lock1), ("btMetal", TipoToken.Metal), ("btRock", TipoToken.Rock),
            ("btGate", TipoToken.Gate), ("btImp", TipoToken.Imp), ("btPowerUp1", TipoToken.PowerUp01), ("btPowerUp2", TipoToken.PowerUp02),
            ("btPowerUp3a", TipoToken.PowerUp03A), ("btPowerUp3b", TipoToken.PowerUp03B), ("btPowerUpHammer", TipoToken.PowerUpHammer),
            ("btPowerUpLighning", TipoToken.PowerUpLightning), ("btPowerUpStake", TipoToken.PowerUpStake), ("btPowerUpTorch", TipoToken.PowerUpTorch),
            ("btPowerUpWand", TipoToken.PowerUpWand), ("btPowerUpWhirlwind", TipoToken.PowerUpWhirlwind),
        };
        for (int i = 0; i < tools.Length; i++)
        {
            // Places the 17 tools left to right on row 1 (columns 1 to 13) and wraps to row 3,
            // skipping a row: i = 14 gives column 1 + 14 % 13 = 2 and row 1 + 14 / 13 * 2 = 3.
            int col = 1 + i % 13, row = 1 + i / 13 * 2;
            Run("click " + tools[i].tool, $"paint {col} {row}");
            Assert.Equal(tools[i].kind, Kind(col, row));
        }
        // Cell (3, 1) holds the Lock1 from btLock (i = 2); the right button must leave it empty.
        Run("paint 3 1 right");
        Assert.Equal(TipoToken.NoToken, Kind(3, 1));

        // btTab with the right button hides cell (7, 5), and "item chest_closed click" picks that
        // item as the brush before (8, 5) is painted.
        Run("click btChain", "paint 2 5", "click btIce", "paint 3 5", "click btBigRock", "paint 6 7", "click btGold", "paint 4 5",
            "click btNoSpawn", "paint 5 5", "click btEmpty", "paint 6 5", "click btTab", "paint 7 5 right", "item chest_closed click", "paint 8 5");
        Assert.Equal((TabObstacle.Chain, TabObstacle.Ice, TabObstacle.BigRock), (Tab(2, 5).Token.PresoPattern, Tab(3, 5).Token.PresoPattern, Tab(6, 7).Token.PresoPattern));
        // GoldTile is an int and reads 1 after one gold paint, while NoSpawn, Emptyatstart and
        // Visible are flags.
        Assert.Equal((1, true, true, false), (Tab(4, 5).GoldTile, Tab(5, 5).NoSpawn, Tab(6, 5).Emptyatstart, Tab(7, 5).Visible));
        Assert.Equal("chest_closed", Tab(8, 5).Token.ItemSprite.sprite.name);

        // A digit key sets the cell's Locked number and F sets TokenFixo on its token; Q then puts
        // Locked back to 0.
        Run("cellkey 9 9 3", "cellkey 2 5 F");
        Assert.Equal((3, true), (Tab(9, 9).Locked, Tab(2, 5).Token.TokenFixo));
        Run("cellkey 9 9 Q");
        Assert.Equal(0, Tab(9, 9).Locked);
    }

    [Fact]
    public void LevelSettingsChangeTheBoardInfo()
    {
        OpenEditor();
        // One step forward and two back leave the background one before where it started, at 6.
        Run("press BoardEditor.NextBackground", "press BoardEditor.PriorBackground", "press BoardEditor.PriorBackground",
            "press BoardEditor.LessMoviments", "press BoardEditor.MoreTime", "press BoardEditor.MoreLevelGold");
        Assert.Equal((6, 99, 121, 251), (Info.Background, Info.MovementsLimit, Info.TimeLimit, Info.LevelGold));
        // With automatic scoring on, the star move thresholds follow the movement limit: a limit
        // of 99 gives 99, 79 and 69.
        Assert.Equal((99, 79, 69), (Info.Star1Moves, Info.Star2Moves, Info.Star3Moves));
        Run("press BoardEditor.Plus1Star", "press BoardEditor.Minus3StarTime", "press BoardEditor.LessTime");
        // Changing a threshold by hand turns off both automatic flags; Plus1Star raises Star1Moves
        // by 10, from 99 to 109.
        Assert.Equal((109, 71, false, false), (Info.Star1Moves, Info.Star3Time, Info.AutoCalculateScore, Info.AutoCalculateScoreTime));
        // Ticking the box again recomputes the thresholds from the limit, so Star1Moves returns to
        // 99.
        Run("click cbAutoCalculate");
        Assert.Equal(99, Info.Star1Moves);

        // Each name toggles a token: token7 is added and token2 removed; the objective slot Token2
        // then shows token3, the second entry of the list.
        Run("tokens token7 token2");
        Assert.Equal(new[] { "token1", "token3", "token4", "token5", "token7" }, Info.AvailableTokens);
        Assert.Equal("token3", Board.board.Objectives.Token2.spriteId);
        Run("press BoardEditor.ShuffleTokens");
        // Shuffling may reorder the tokens but must keep five of them, all distinct.
        Assert.Equal((5, 5), (Info.AvailableTokens.Count, Info.AvailableTokens.Distinct().Count()));

        // Two plus presses and one minus leave one chest; clicking Key2 locks the second key only.
        Run("press BoardEditor.MoreLevelItems", "item chest_closed plus", "item chest_closed plus", "item chest_closed minus", "click Key2");
        Assert.Equal((5, 1, true, false), (Info.MaxLevelItems, Board.board.LevelItems.GetItem("chest_closed").Qtde, Board.board.Key2Locked, Board.board.Key1Locked));
    }

    [Fact]
    public void ObjectivesAreCappedToWhatTheBoardHolds()
    {
        OpenEditor();
        // Two rocks are painted, so the Rock objective can count at most 2.
        Run("click btRock", "paint 2 2", "paint 3 2", "click btObjectives");
        Run(Enumerable.Repeat("press EditorBoardObjective@Rock.Plus", 3).Concat(new[] { "press EditorBoardObjective@Token1.Plus", "press EditorBoardObjective@Gate.Plus" }).ToArray());
        // Three Plus presses stop at 2; Token1 takes 1, while Gate stays 0 with no gate on the
        // board.
        Assert.Equal((2, 1, 0), (Board.board.Objectives.Rock.Qtde, Board.board.Objectives.Token1.Qtde, Board.board.Objectives.Gate.Qtde));
        // Clearing one rock lowers the cap and the Rock count follows it down to 1; two Minus
        // presses then stop at 0, not below.
        Run("paint 3 2 right");
        Assert.Equal(1, Board.board.Objectives.Rock.Qtde);
        Run("press EditorBoardObjective@Rock.Minus", "press EditorBoardObjective@Rock.Minus");
        Assert.Equal(0, Board.board.Objectives.Rock.Qtde);
    }

    [Fact]
    public void SaveAsSaveLoadAndNextPriorGoThroughTheLevelFiles()
    {
        OpenEditor();
        // RightArrow on a board with no level number opens the save form instead of moving on,
        // with no level files listed yet.
        Run("click btRock", "paint 2 2", "key RightArrow");
        Assert.Contains("formSave casual: 150 slots, files: ; this level: ", Run("show"));
        Assert.Equal((-1, TipoToken.Rock), (Info.Level, Kind(2, 2)));
        // Slot 8 keeps the rock alone; after the gate is added, SaveAs to slot 7 stores both.
        Run("slot 8", "click btGate", "paint 3 3", "press BoardEditor.SaveAs", "slot 7");
        Assert.Contains("formSave casual: 150 slots, files: 8; this level: 7", Run("press BoardEditor.SaveAs", "show"));
        Run("slot 7 expert");
        // File names are the level number padded to three digits, with an e before the extension
        // for the expert copy.
        Assert.Equal(new[] { "007.txt", "007e.txt", "008.txt" }, Directory.GetFiles(Levels).Select(Path.GetFileName).OrderBy(n => n));

        // btSave writes over the level last saved, here 7 expert, and btNew leaves an unsaved
        // board with level -1.
        Run("click btImp", "paint 4 4", "click btSave", "click btNew");
        Assert.Equal(-1, Info.Level);
        var listed = Run("press BoardEditor.Load", "show");
        Assert.Contains("formLoad casual: 2 slots", listed);
        Assert.Contains("formLoad expert: 1 slots, files: 007;", listed);
        Run("slot 7 expert");
        Assert.Equal((7, true, TipoToken.Imp), (Info.Level, Info.Expert, Kind(4, 4)));
        // The casual level 7 has the gate but not the imp, so btSave touched only the expert file.
        Run("press BoardEditor.Load", "slot 7");
        Assert.Equal((7, false, TipoToken.Gate, TipoToken.NoToken), (Info.Level, Info.Expert, Kind(3, 3), Kind(4, 4)));

        // The metal is still there after going to 8 and back, so moving away saved level 7 first.
        Run("click btMetal", "paint 5 5", "key RightArrow");
        Assert.Equal((8, TipoToken.Rock, TipoToken.NoToken), (Info.Level, Kind(2, 2), Kind(3, 3)));
        Run("key LeftArrow");
        Assert.Equal((7, TipoToken.Metal), (Info.Level, Kind(5, 5)));
        // No level 6: level 7 is loaded again.
        Assert.DoesNotContain("Exception", Run("key LeftArrow", "wait 1"));
        Assert.Equal((7, TipoToken.Metal), (Info.Level, Kind(5, 5)));
    }

    [Fact]
    public void PlayTestsTheBoardAsALevelAndBackToEditorLeavesProgressAlone()
    {
        OpenEditor();
        // Play starts the level scene on the board just saved in slot 12.
        Run("click btRock", "paint 2 2", "press BoardEditor.SaveAs", "slot 12", "press BoardEditor.Play");
        var save = Main.main.Player.SaveData;
        Assert.Equal(("level", 12), (SceneManager.GetActiveScene().name, save.Level));
        Assert.True(Object.FindObjectOfType<Level>().btBackToEditor.activeSelf);
        // The played board keeps the editor's width, 13 columns inside the border, and the rock at
        // (2, 2).
        Assert.Equal((13, TipoToken.Rock), (Info.TotalColunas - 2, Kind(2, 2)));
        Run("press Level.BackToEditor");
        Assert.Equal(("editor", 12, TipoToken.Rock), (SceneManager.GetActiveScene().name, Info.Level, Kind(2, 2)));
        // Play-testing neither unlocks further levels nor marks level 12 completed.
        Assert.Equal((1, false), (save.UnlockedLevel, save.LevelInfo(12).Completed));
    }

    [Fact]
    public void SavedBoardLoadsBackCellForCellWithItsSettingsAndObjectives()
    {
        OpenEditor();
        Run("click btChain", "paint 2 2", "cellkey 2 2 F", "click btIce", "paint 3 3", "cellkey 3 3 F", "click btKey", "paint 4 4", "click btLock", "paint 5 5",
            "cellkey 6 6 1", "click btGold", "paint 7 7", "click btMetal", "paint 8 8", "click btGate", "paint 9 9", "click btNoSpawn", "paint 10 2",
            "click btTab", "paint 13 10 right", "press BoardEditor.LessMoviments", "press BoardEditor.Plus2StarTime", "press BoardEditor.NextBackground",
            "click btObjectives", "press EditorBoardObjective@Gate.Plus", "press EditorBoardObjective@Token3.Plus", "press EditorBoardObjective@Token3.Plus",
            "press BoardEditor.SaveAs", "slot 42 expert");
        // Serializes the whole board through BoardSaveLoad, so one string comparison covers every
        // cell and setting.
        string Saved() => JsonUtility.ToJson(new BoardSaveLoad(Board.board));
        var before = Saved();
        // Expert level 42 is written as 042e.txt.
        Assert.True(File.Exists(Levels + "042e.txt"));
        // btNew first, so a board equal to the saved one can only come from loading the file.
        Run("click btNew", "press BoardEditor.Load", "slot 42 expert");
        Assert.Equal(before, Saved());
        Assert.Equal((42, true, 1, 2), (Info.Level, Info.Expert, Board.board.Objectives.Gate.Qtde, Board.board.Objectives.Token3.Qtde));
        // (6, 6) was locked with key 1 and (13, 10) hidden by the right button on btTab.
        Assert.Equal((TabObstacle.Chain, true, TipoToken.Key1, 1, false), (Tab(2, 2).Token.PresoPattern, Tab(2, 2).Token.TokenFixo, Kind(4, 4), Tab(6, 6).Locked, Tab(13, 10).Visible));
    }
}
