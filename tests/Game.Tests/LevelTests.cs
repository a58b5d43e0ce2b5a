/*
 * Plays levels through the command runner and checks matching, scoring, stars, gold, purchases,
 * dialogs and help against the live Board.board. Play creates a player at the main menu, writes
 * the wanted progress into its SaveData, loads the level scene and waits through the intro,
 * returning that SaveData so tests can read what the game records. Grid copies the playfield into
 * an int array with a wall around it, RunAt finds runs of three in that copy, and Swaps tries
 * every neighbour pair on it, so a test can pick a swap that clears cells or one that clears none
 * before sending it with "swap" or Drag. Paint instead overwrites every token to set up a known
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    // A new player (made at the main menu) with this progress starts the level, and the intro plays.
    PlayerSaveData Play(int level, GameMode mode = GameMode.gmChallenge, int gold = 0, bool help = false)
    {
        Boot("--seed", "1");
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        var save = Main.main.Player.SaveData;
        (save.Level, save.UnlockedLevel, save.GameMode, save.Gold, save.ShowHelp) = (level, level, mode, gold, help);
        LoadingScreen.LoadLevel("level");
        Host.Settle();
        // Right after loading the level is not yet Playing; the wait lets the intro run before
        // tests act.
        Run("wait 3");
        return save;
    }

    static Board B { get { return Board.board; } }
    static Token At(int c, int r) { return B.Tabs[c, r].Token; }
    /// <summary>
    /// Only plain tokens free of any obstacle give their TokenID; empty cells, other kinds and
    /// chained or iced tokens give -1 and never join a run in the model.
    /// </summary>
    static int Id(int c, int r) { var t = At(c, r); return t && t.Info.TipoToken == TipoToken.Token && t.PresoPattern == TabObstacle.None ? t.TokenID : -1; }
    /// <summary>
    /// Matches open modals by name, skipping entries that test false.
    /// </summary>
    static bool Open(string dialog) { return Dialogs.Modals.Any(d => d && d.name == dialog); }

    // The cells a run of three or more through (c, r) covers on this grid of token kinds, with the kind.
    static List<(int, int, int)> RunAt(int[,] g, int c, int r)
    {
        var found = new List<(int, int, int)>();
        // A cell that holds no plain token starts no run.
        if (g[c, r] < 0) return found;
        foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
        {
            var line = new List<(int, int, int)> { (c, r, g[c, r]) };
            // Walks back along the line, then forward, while the kind matches; the wall from Grid
            // ends each walk, so no bounds check is needed, and a row of four equal kinds through
            // c gives a line of four.
            for (int k = 1; g[c - k * dc, r - k * dr] == g[c, r]; k++) line.Add((c - k * dc, r - k * dr, g[c, r]));
            for (int k = 1; g[c + k * dc, r + k * dr] == g[c, r]; k++) line.Add((c + k * dc, r + k * dr, g[c, r]));
            // Row and column are checked on their own, so a cross adds its centre twice; Swaps
            // removes the duplicate with Distinct.
            if (line.Count >= 3) found.AddRange(line);
        }
        return found;
    }

    // The kinds of the board's plain tokens (-1 for anything else); the outer ring is a wall of distinct values.
    static int[,] Grid()
    {
        int w = B.Info.TotalColunas, h = B.Info.TotalLinhas;
        var g = new int[w, h];
        // Each wall cell gets -9 - c - r * w, which is at most -9 and unique per cell, so it never
        // equals a token kind or the -1 of a non-plain cell: with w = 10, (0, 0) gives -9, (1, 0)
        // gives -10 and (0, 1) gives -19.
        for (int c = 0; c < w; c++) for (int r = 0; r < h; r++) g[c, r] = c == 0 || r == 0 || c == w - 1 || r == h - 1 ? -9 - c - r * w : Id(c, r);
        return g;
    }

    // Every swap of two neighbours on the board, with the cells it would clear (none for a swap that makes no run).
    static List<(int c1, int r1, int c2, int r2, List<(int c, int r, int kind)> cleared)> Swaps()
    {
        int w = B.Info.TotalColunas, h = B.Info.TotalLinhas;
        var g = Grid();
        var all = new List<(int, int, int, int, List<(int, int, int)>)>();
        // Only right and down neighbours are paired, so each pair is tried once.
        for (int c = 1; c < w - 1; c++) for (int r = 1; r < h - 1; r++)
            foreach (var (c2, r2) in new[] { (c + 1, r), (c, r + 1) })
            {
                // Pairs that reach the wall or a non-plain cell are not swappable in the model.
                if (c2 >= w - 1 || r2 >= h - 1 || g[c, r] < 0 || g[c2, r2] < 0) continue;
                (g[c, r], g[c2, r2]) = (g[c2, r2], g[c, r]);
                // Runs through either moved cell count and Distinct merges cells both share; the
                // swap is undone on the next line so the next pair sees the unchanged grid.
                all.Add((c, r, c2, r2, RunAt(g, c, r).Concat(RunAt(g, c2, r2)).Distinct().ToList()));
                (g[c, r], g[c2, r2]) = (g[c2, r2], g[c, r]);
            }
        return all;
    }

    /// <summary>
    /// Only the two cells are used; the list of cleared cells is ignored.
    /// </summary>
    static string Swap((int c1, int r1, int c2, int r2, List<(int c, int r, int kind)> _) s) { return $"swap {s.c1} {s.r1} {s.c2} {s.r2}"; }

    [Fact]
    public void StartingALevelFillsTheBoardWithoutRunsPlaysTheIntroAndMarksItPlayed()
    {
        Boot("--seed", "1");
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        LoadingScreen.LoadLevel("level");
        Host.Settle();
        Assert.Equal("level", SceneManager.GetActiveScene().name);
        // Immediately after loading the intro is still running and the board is not playing.
        Assert.False(LevelInterface.instance.Playing);
        var out1 = Run("show");
        Assert.Contains("board: level 1 (gmChallenge, Casual), bsPlaying, score 0, moves 0 of 20", out1);
        Assert.Contains("objectives: token1 0/10, Gate 0/1, chest_closed 0/1", out1);
        // Every cell of the 8 by 8 playfield, columns and rows 1 to 8, holds a token.
        Assert.True(Enumerable.Range(1, 8).All(c => Enumerable.Range(1, 8).All(r => At(c, r))));
        Assert.True(Main.main.Player.SaveData.LevelInfo(1).Played);
        var g = Grid();
        // No cell may start with a run of three already on the board.
        Assert.DoesNotContain(Enumerable.Range(1, 8).SelectMany(c => Enumerable.Range(1, 8).Select(r => RunAt(g, c, r).Count)), n => n > 0);
        Run("wait 4");
        Assert.True(LevelInterface.instance.Playing);
    }

    [Fact]
    public void ASwapThatMatchesClearsRefillsScoresAndCountsAMove()
    {
        Play(5);
        // The first swap that clears exactly three cells, a plain match of three.
        var move = Swaps().First(s => s.cleared.Count == 3);
        Run(Swap(move));
        Assert.Equal(1, B.Statistics.Movements);
        // At least, since refilled tokens may match again and add to both counts.
        Assert.True(B.Statistics.Score >= 30 && B.Statistics.Tokens >= 3);
        Assert.True(Enumerable.Range(1, 8).All(c => Enumerable.Range(1, 8).All(r => At(c, r))));
    }

    [Fact]
    public void TheBoardDisabledAndEnabledAgainStillTicksOnce()
    {
        Play(5);
        B.enabled = false;
        B.enabled = true;
        // Read after re-enabling: the counter must rise by 0.1 to 0.25 over a one-second wait, and
        // a larger rise fails the test.
        var before = B.LastLevelItemTickCount;
        Run("wait 1");
        Assert.InRange(B.LastLevelItemTickCount - before, 0.1f, 0.25f);
    }

    // The mouse pressed on one cell, moved to another and released, a frame each (the swap command, without its wait).
    static void Drag(int c1, int r1, int c2, int r2)
    {
        // Each EngineLoop.Step runs one frame: press on the first cell, move to the second, then
        // release.
        Input.mousePosition = B.Tabs[c1, r1].transform.position;
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        Input.mousePosition = B.Tabs[c2, r2].transform.position;
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
    }

    [Fact]
    public void ASwapThatMakesNoRunSwapsBackAndCountsNothingAndCellsApartDoNothing()
    {
        Play(5);
        // A neighbour pair whose swap makes no run in the model.
        var (c1, r1, c2, r2, _) = Swaps().First(s => s.cleared.Count == 0);
        var (a, b) = (At(c1, r1), At(c2, r2));
        Drag(c1, r1, c2, r2);
        // Right after the drag the two tokens have changed places.
        Assert.Equal((a, b), (At(c2, r2), At(c1, r1)));
        Run("wait 1");
        // A second later they are back and no move was counted.
        Assert.Equal((a, b, 0), (At(c1, r1), At(c2, r2), B.Statistics.Movements));
        var apart = (At(1, 1), At(3, 1));
        // Cells (1, 1) and (3, 1) are two apart, so nothing moves and nothing scores.
        Run("swap 1 1 3 1");
        Assert.Equal((apart.Item1, apart.Item2, 0, 0), (At(1, 1), At(3, 1), B.Statistics.Movements, B.Statistics.Score));
    }

    [Fact]
    public void ARunOfFourScoresThirtyPlusThirty()
    {
        Play(5);
        // Row 8 reads 3 3 5 3 and a 3 sits above the 5: bringing it down lines up four.
        Paint((c, r) => (c == 2 || c == 4) && r == 8 ? 3 : (c + 2 * r) % 5 + 1);
        Drag(3, 7, 3, 8);
        Run("wait 0.25");
        // 60 is the thirty plus thirty the test name gives for a run of four.
        Assert.Equal(60, B.Statistics.Score);
    }

    [Fact]
    public void ClearingTokensOnGoldTilesCountsDownTheObjectivesAndAddsGold()
    {
        var save = Play(3);
        // Level 3 has gold tiles; the first swap in the model that clears a cell on one is taken.
        var move = Swaps().First(s => s.cleared.Any(x => B.Tabs[x.c, x.r].GoldTile > 0));
        var (c, r, kind) = move.cleared.First(x => B.Tabs[x.c, x.r].GoldTile > 0);
        Run(Swap(move));
        // Collected tiles are recorded as level, column and row joined by underscores.
        Assert.Contains("3_" + c + "_" + r, save.GoldCollected);
        // Gold started at 0 in Play, so the 50 comes from this swap.
        Assert.Equal(50, save.Gold);
        Assert.Equal(0, B.Tabs[c, r].GoldTile);
        Assert.True(B.Objectives.GoldTile.QtdeCompleted >= 1);
        Assert.Contains("golden_tile-coin", LevelObjectives.instance.Objectives.Select(o => o.ObjectiveSprite.sprite.name));
        // The Token3 objective is checked only when the cleared kind was token3.
        if (kind == 3) Assert.True(B.Objectives.Token3.QtdeCompleted >= 1);
        // The summary shows the completed count out of the level's four gold tiles.
        Assert.Contains("GoldTile " + B.Objectives.GoldTile.QtdeCompleted + "/4", Run("show"));
    }

    [Fact]
    public void PinchZoomStillWorksAfterTheBoardCameraIsDisabledAndEnabledAgain()
    {
        Play(5);
        var camera = BoardCamera.instance;
        camera.enabled = false;
        camera.enabled = true;
        var size = camera.selectedCamera.orthographicSize;
        // A pinch-in of 50 must shrink the orthographic size by 0.1; with no handler subscribed
        // the Invoke does nothing and the check fails.
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn?.Invoke(new HedgehogTeam.EasyTouch.Gesture { deltaPinch = 50 });
        Assert.Equal(size - 0.1f, camera.selectedCamera.orthographicSize, 0.001);
    }

    [Fact]
    public void ACoinBonusPopsUpWhereItIsSpawned()
    {
        Play(5);
        var at = new Vector3(120, 80, 0);
        TWD.UI.CoinBonus.Spawn(50, at);
        // The spawn point must match a CoinBonus position under Vector3 equality.
        Assert.Contains(at, UnityEngine.Object.FindObjectsOfType<TWD.UI.CoinBonus>().Select(c => c.transform.position));
    }

    [Fact]
    public void AHintArrowShowsAfterIdleTimeAndABoardWithNoMoveShuffles()
    {
        Play(5);
        // After a matching swap, six idle seconds are not enough for the hint.
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)), "wait 6");
        Assert.False(HintArrow.instance && HintArrow.instance.gameObject.activeSelf);
        Run("wait 5");
        // Five more seconds bring up the hint arrow.
        Assert.True(HintArrow.instance.gameObject.activeSelf);
        Assert.Contains("hint: move cell", Run("show"));

        Paint((c, r) => (c + 2 * r) % 5 + 1);
        // ShowHint must find no move on this pattern.
        Assert.False(B.ShowHint(true));
        // Row 4's kinds are kept to show later that the shuffle changed the board.
        var before = Enumerable.Range(1, 8).Select(c => Id(c, 4)).ToList();
        Run("wait 3");
        // Three seconds in, the no-moves label is showing; five seconds later row 4 must differ.
        Assert.True(LevelInterface.instance.labelNoValidMoves.gameObject.activeSelf);
        Assert.Contains("No valid moves!", Run("show"));
        Run("wait 5");
        Assert.NotEqual(before, Enumerable.Range(1, 8).Select(c => Id(c, 4)).ToList());
    }

    // Every token on the board becomes the kind the pattern gives its cell.
    static void Paint(Func<int, int, int> kind)
    {
        // TrocaTipo receives names token1 to token5 from the pattern; only the 8 by 8 playfield is
        // touched.
        for (int c = 1; c <= 8; c++) for (int r = 1; r <= 8; r++) At(c, r).TrocaTipo("token" + kind(c, r));
    }

    [Fact]
    public void CompletingTheObjectivesShowsTheStarsSavesTheBestAndContinueOpensTheNextLevelOnTheMap()
    {
        var save = Play(5);
        // Two 2s sit at columns 1 and 2 of row 8 and one at (3, 7); swapping it with (3, 8) makes
        // a run of three.
        Paint((c, r) => c <= 2 && r == 8 || c == 3 && r == 7 ? 2 : (c + 2 * r) % 5 + 1);
        (B.Objectives.Token4.QtdeCompleted, B.Objectives.Token2.QtdeCompleted, B.Info.MovementsLimit) = (12, 11, 2);
        Run("swap 3 7 3 8", "wait 4");
        Assert.True(Open("formLevelCompleted"));
        Assert.Equal(3, B.Statistics.Stars);
        // The result is saved with the level: 3 stars and 1 move.
        Assert.Equal((3, 1), (save.LevelInfo(5).Stars, save.LevelInfo(5).Movements));
        Assert.Contains("result: 3 stars", Run("show"));
        Run("wait 6", "click btContinue");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
        var saved = new SaveData();
        // The save file is read back from disk, so the progress must have been written, not only
        // held in memory.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(SaveFolder, "save.sav")), saved);
        var player = saved.playerList[0].SaveData;
        // Continuing moved the player on: level 6 is current and unlocked.
        Assert.Equal((6, 6, true, 3), (player.Level, player.UnlockedLevel, player.LevelInfo(5).Completed, player.LevelInfo(5).Stars));
    }

    [Fact]
    public void StarsFollowTheMovesOrTheTimeThresholds()
    {
        var save = Play(1);
        // Level 1 thresholds: in challenge mode 14 moves give 3 stars, 16 give 2, 20 give 1 and 21
        // none; in timed mode the same steps are 72, 96, 120 and 121 seconds.
        foreach (var (mode, used, stars) in new[] { (GameMode.gmChallenge, 14, 3), (GameMode.gmChallenge, 16, 2), (GameMode.gmChallenge, 20, 1), (GameMode.gmChallenge, 21, 0),
                                                     (GameMode.gmTimed, 72, 3), (GameMode.gmTimed, 96, 2), (GameMode.gmTimed, 120, 1), (GameMode.gmTimed, 121, 0) })
        {
            // In challenge mode the limit equals the moves used and time stays 30; in timed mode 5
            // moves are used.
            save.GameMode = mode;
            (B.Info.MovementsLimit, B.Statistics.Movements, B.Statistics.TimePlaying) = mode == GameMode.gmChallenge ? (used, used, 30) : (5, 5, used);
            // Skip ends the level at once; the completed form is checked 2.7 seconds later.
            B.Skip();
            Run("wait 2.7");
            Assert.Equal((true, stars), (Open("formLevelCompleted"), B.Statistics.Stars));
            Run("press Dialog@formLevelCompleted.CloseDialog", "wait 0.5");
        }
        // Each field keeps its own best across the runs: the most stars (3), the fewest moves (5,
        // from the timed runs) and the shortest time (30, from the challenge runs).
        Assert.Equal((3, 5, 30), (save.LevelInfo(1).Stars, save.LevelInfo(1).Movements, save.LevelInfo(1).Time));
    }

    [Fact]
    public void TheStarBarFallsFromFullToTheThirdStarMarkAndThenToTheSecond()
    {
        var save = Play(1);
        var score = LevelScore.instance;
        (score.FillBarRectTransform, score.Star3BarPos, score.Star2BarPos) = ((RectTransform)Build.Obj("FillBar", score.transform).transform, 350, 240);
        // Bar height is 118 plus 472 at the start, 350 at the third-star threshold and 240 at the second.
        foreach (var (mode, used, height) in new[] { (GameMode.gmChallenge, 7, 529), (GameMode.gmChallenge, 15, 413), (GameMode.gmTimed, 36, 529), (GameMode.gmTimed, 84, 413) })
        {
            // The expected heights lie on straight lines between marks: 7 moves is halfway to the
            // third-star 14, so 472 - (472 - 350) / 2 = 411 and 118 + 411 = 529; 15 is halfway
            // from 14 to 16, so (350 + 240) / 2 = 295 and 413; 36 and 84 seconds sit at the same
            // points between 0, 72 and 96.
            save.GameMode = mode;
            (B.Statistics.Movements, B.Statistics.TimePlaying) = mode == GameMode.gmChallenge ? (used, 0) : (0, used);
            Run("wait 0.6");
            Assert.Equal(height, score.FillBarRectTransform.sizeDelta.y, 0.01);
        }
    }

    [Fact]
    public void OutOfMovesBuysTenMoreWith500GoldAndOutOfTimeThirtySeconds()
    {
        // The player has 1000 gold, enough for two purchases of 500.
        var save = Play(5, gold: 1000);
        B.Info.MovementsLimit = 1;
        // A matching swap uses up the only allowed move.
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)), "wait 2");
        Assert.True(Open("formOutOfMoves"));
        Run("press formOutOfMoves.Buy", "wait 2");
        Assert.False(Open("formOutOfMoves"));
        // Buying adds 10 moves to the limit of 1 and takes 500 gold.
        Assert.Equal((11, 500), (B.Info.MovementsLimit, save.Gold));
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)));
        Assert.Equal(2, B.Statistics.Movements);

        save.GameMode = GameMode.gmTimed;
        // Timed mode with one second left makes time run out during the wait.
        B.Info.TimeLimit = (int)B.Statistics.TimePlaying + 1;
        Run("wait 3");
        Assert.True(Open("formOutOfTime"));
        Run("press formOutOfTime.Buy", "wait 2");
        Assert.False(Open("formOutOfTime"));
        // The second purchase of 500 takes the rest of the gold.
        Assert.Equal(0, save.Gold);
        // Thirty seconds were added; more than 25 still remain after the waits.
        Assert.True(B.Info.TimeLimit - B.Statistics.TimePlaying > 25);
    }

    [Fact]
    public void BuyingMovesWithTooLittleGoldSaysHowMuchIsMissingAndRestartOrMapLeave()
    {
        var save = Play(5, gold: 320);
        B.Info.MovementsLimit = 1;
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)), "wait 2", "press formOutOfMoves.Buy");
        // 320 gold is 180 short of the 500 price.
        Assert.Contains("[labelNeedMoreCoins] You need 180 more coins", Run("show"));
        Assert.True(Open("formOutOfMoves"));
        // The failed purchase changes neither the limit nor the gold.
        Assert.Equal((1, 320), (B.Info.MovementsLimit, save.Gold));
        Run("press LevelInterface.RestartLevel");
        Assert.Equal("level", SceneManager.GetActiveScene().name);
        // Restart clears the move count and restores level 5's own limit of 25.
        Assert.Equal((0, 25), (B.Statistics.Movements, B.Info.MovementsLimit));
        Run("press LevelInterface.BackToMap");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheInLevelMenuOpensOptionsAndQuitAndLeavesForTheMainMenu()
    {
        Play(5);
        Run("press LevelInterface.Menu");
        Assert.True(Open("formMenu"));
        Run("press LevelInterface.Options");
        Assert.Contains(Main.main.formOptions, Dialogs.Modals);
        Run("press interfaceOptions.Cancel", "press LevelInterface.QuitGame");
        Assert.Contains(Main.main.formQuitGame, Dialogs.Modals);
        // MainMenu pressed from the quit dialog leaves the level for the main menu scene.
        Run("press LevelInterface.MainMenu");
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheHelpArrowMovedWhileShowingFadesInAgainAndHiddenMidSwingGoesBackToRest()
    {
        Play(1);
        var arrow = LevelInterface.instance.ArrowHelp;
        // Shown at one place, then moved while still showing.
        arrow.Show(new Vector3(300, 230, 0), new Vector2(0, 50), Vector3.zero);
        Run("wait 1");
        arrow.Show(new Vector3(0, 250, 0), new Vector2(50, 0), Vector3.zero);
        // The rest position is taken right after the second Show.
        var rest = ((RectTransform)arrow.transform).anchoredPosition;
        Run("wait 1");
        // A second later it has faded in fully again.
        Assert.Equal(1f, arrow.Image.color.a);
        arrow.gameObject.SetActive(false);
        // Hidden mid-swing, it goes back to that rest position.
        Assert.Equal(rest, ((RectTransform)arrow.transform).anchoredPosition);
    }

    [Fact]
    public void HelpShowsOnceRecordedAndTheOptionsToggleTurnsItOff()
    {
        // help: true makes Play turn ShowHelp on for the new player.
        var save = Play(1, help: true);
        Run("wait 1.5");
        Assert.True(Open("formHelp"));
        Assert.Contains("[labelText] Swap two neighbouring tokens", Run("show"));
        // The help is recorded while it is still open.
        Assert.Contains("help_swapmode", save.Help);
        Run("press formHelp.Close", "wait 2.5");
        // Closing the first help brings the next one, for the gate, which is recorded after it.
        Assert.Equal(new[] { "help_swapmode", "help_gate_1" }, save.Help);
        Run("press formHelp.Close", "wait 2.5");
        Assert.Empty(Dialogs.Modals);

        // With ShowHelp unchecked in the options, two more swaps bring no help and nothing new is
        // recorded.
        Run("press LevelInterface.Options", "set interfaceOptions.cbShowHelp off", "press interfaceOptions.Ok");
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)));
        Run(Swap(Swaps().First(s => s.cleared.Count > 0)), "wait 2.5");
        Assert.Empty(Dialogs.Modals);
        Assert.Equal(2, save.Help.Count);
    }
}
