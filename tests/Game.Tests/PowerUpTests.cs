/*
 * Plays levels from a fixed random seed and checks power-ups, the level power-up bar and board
 * obstacles by watching tokens and cells. Play() sets up a challenge-mode player and loads a
 * level. Hits() records which cells get blocked under each reason while commands run. Swaps()
 * finds every neighbour swap that makes a run on the current board, so a test can pick a move by
 * where its run clears. Stage() names what holds a cell. Cells are (column, row) pairs on a 10 by
 * 10 grid whose inner part is 1 to 8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests : GameTest
{
    // A new player (made at the main menu) plays the level with these power-ups unlocked and charged; help on only with the helps seen given.
    PlayerSaveData Play(int level, string[] seen = null, params LevelPowerUps[] unlocked)
    {
        // A fixed seed keeps the board the same on every run, which the hard-coded cells in these
        // tests rely on.
        Boot("--seed", "1");
        Run("type interfaceCreatePlayer.edName Ann", "press interfaceCreatePlayer.NewPlayerOk");
        var save = Main.main.Player.SaveData;
        (save.Level, save.UnlockedLevel, save.GameMode, save.ShowHelp) = (level, level, GameMode.gmChallenge, seen != null);
        save.Help.AddRange(seen ?? new string[0]);
        // Each listed power-up gets 50 tokens, the maximum the bar shows in its 50/50 readout.
        foreach (var p in unlocked) (Main.main.Player.GetPowerUpSave(p).Unlocked, Main.main.Player.GetPowerUpSave(p).Tokens) = (true, 50);
        LoadingScreen.LoadLevel("level");
        // Settle lets the scene load finish, and the wait lets the board fill before any command
        // runs.
        Host.Settle();
        Run("wait 4");
        return save;
    }

    static Board B { get { return Board.board; } }
    static Token At(int c, int r) { return B.Tabs[c, r].Token; }
    /// <summary>
    /// An empty cell yields NoToken through the token's bool conversion instead of throwing.
    /// </summary>
    static TipoToken Kind(int c, int r) { return At(c, r) ? At(c, r).Info.TipoToken : TipoToken.NoToken; }
    /// <summary>
    /// Relies on the power-up kinds lying in one enum range, PowerUp01 to PowerUp03B.
    /// </summary>
    static bool IsPowerUp(Token t) { return t.Info.TipoToken >= TipoToken.PowerUp01 && t.Info.TipoToken <= TipoToken.PowerUp03B; }
    static HashSet<(int, int)> Cells(params (int, int)[] cells) { return new HashSet<(int, int)>(cells); }

    // For each reason a token was blocked (the mark a blast, the wand or the lightning leaves), the cells it was blocked at while the commands ran.
    Func<string, HashSet<(int, int)>> Hits(params string[] commands)
    {
        // Maps each block reason to the set of cells where tokens were blocked for it.
        var hit = new Dictionary<string, HashSet<(int, int)>>();
        // Runs after every engine update, so a token blocked for only a few frames is still
        // caught. Tokens not attached to a cell are skipped.
        Action spy = () =>
        {
            foreach (var t in B.TokenList)
                if (t.Blocked && t.AnexadoEm) (hit.TryGetValue(t.BlockedReason, out var set) ? set : hit[t.BlockedReason] = new HashSet<(int, int)>()).Add((t.AnexadoEm.Coluna, t.AnexadoEm.Linha));
        };
        EngineLoop.AfterUpdate += spy;
        // The finally block removes the spy even when a command fails, so it cannot keep recording
        // into later tests.
        try { Run(commands); } finally { EngineLoop.AfterUpdate -= spy; }
        // Reasons never seen give an empty set, so tests can compare or check membership without a
        // missing-key error.
        return reason => hit.TryGetValue(reason, out var set) ? set : new HashSet<(int, int)>();
    }

    // Every swap of two neighbours that makes a run, with the cells the runs cover.
    static List<(string swap, List<(int c, int r)> cleared)> Swaps()
    {
        // Only plain, unobstructed tokens get their TokenID. Every other cell gets -1 - c - 16 *
        // r, a negative value unique to that cell on this grid, so it never matches a neighbour
        // and is never swapped.
        int Id(int c, int r) { var t = B.BoardTokenInColunaLinha(c, r); return t && t.Info.TipoToken == TipoToken.Token && t.PresoPattern == TabObstacle.None ? t.TokenID : -1 - c - 16 * r; }
        var g = new int[10, 10];
        // The outer ring, columns and rows 0 and 9, always gets its cell's negative value.
        for (int c = 0; c < 10; c++) for (int r = 0; r < 10; r++) g[c, r] = c == 0 || r == 0 || c == 9 || r == 9 ? -1 - c - 16 * r : Id(c, r);
        // Looks along the row, then the column, through (c, r), up to two cells each way. It
        // returns the cells there that match (c, r) if some three consecutive ones do. For
        // example, A B A A B centred on the third gives nothing, while A A A B A gives all four
        // As.
        IEnumerable<(int, int)> Run(int c, int r) => new[] { (1, 0), (0, 1) }.SelectMany(d =>
        {
            var line = Enumerable.Range(-2, 5).Select(k => (c + k * d.Item1, r + k * d.Item2)).Where(p => p.Item1 >= 0 && p.Item1 < 10 && p.Item2 >= 0 && p.Item2 < 10).ToList();
            var same = line.Where(p => g[p.Item1, p.Item2] == g[c, r]).ToList();
            return same.Count >= 3 && Enumerable.Range(0, line.Count - 2).Any(i => line.Skip(i).Take(3).All(same.Contains)) ? same : new List<(int, int)>();
        });
        var all = new List<(string, List<(int, int)>)>();
        for (int c = 1; c < 9; c++) for (int r = 1; r < 9; r++)
            foreach (var (c2, r2) in new[] { (c + 1, r), (c, r + 1) })
            {
                // Both cells must lie inside 1 to 8 and hold plain tokens.
                if (c2 > 8 || r2 > 8 || g[c, r] < 0 || g[c2, r2] < 0) continue;
                (g[c, r], g[c2, r2]) = (g[c2, r2], g[c, r]);
                var cleared = Run(c, r).Concat(Run(c2, r2)).Distinct().ToList();
                (g[c, r], g[c2, r2]) = (g[c2, r2], g[c, r]);
                // Moves are listed as swap commands, column first: exchanging (3, 4) with (3, 5)
                // is listed as swap 3 4 3 5.
                if (cleared.Count > 0) all.Add(($"swap {c} {r} {c2} {r2}", cleared));
            }
        return all;
    }

    // What holds a cell: the obstacle's sprite (its stage), or "free" for a plain token nothing holds.
    static string Stage(int c, int r)
    {
        var t = At(c, r);
        // Checks run in order. An obstacle pattern on the token comes first, then a big-rock piece
        // shows its rock sprite, then a plain token is free; any other kind shows its own token
        // sprite.
        return t.PresoPattern != TabObstacle.None ? t.Obstacle.sprite.name : t.Info.TipoToken >= TipoToken.Bigrock_01 && t.Info.TipoToken <= TipoToken.Bigrock_08 ? t.Rock.sprite.name : t.Info.TipoToken == TipoToken.Token ? "free" : t.tokenSprite.sprite.name;
    }

    /// <summary>
    /// Manhattan distance 1: the four side neighbours only, never diagonals or the cell itself.
    /// </summary>
    static bool Beside((int c, int r) a, int c, int r) { return Math.Abs(a.c - c) + Math.Abs(a.r - r) == 1; }

    [Fact]
    public void ARunOfFourOnCasualLeavesABottleThatHitsItsDiagonalsWhenTapped()
    {
        Play(18);
        Run("swap 3 5 3 4");
        // The run of four leaves the bottle at (3, 5).
        Assert.Equal(TipoToken.PowerUp01, Kind(3, 5));
        // Expects hits at distance one and two along both diagonals from (3, 5), and nothing else
        // under that reason.
        var hit = Hits("tap 3 5", "tap 3 5")("ExploderPowerUp");
        Assert.Equal(Cells((2, 4), (4, 4), (2, 6), (4, 6), (1, 3), (5, 3), (1, 7), (5, 7)), hit);
        Assert.NotEqual(TipoToken.PowerUp01, Kind(3, 5));
    }

    [Fact]
    public void TheBombHitsACrossAndTheRocketsClearTheirLine()
    {
        Play(18);
        // The bomb at (6, 6) hits row 6 and column 6 from 3 to 8, but not its own cell.
        var cross = Hits("tap 6 6", "tap 6 6")("ExplodePowerUp - PowerUp");
        Assert.Equal(Cells((3, 6), (4, 6), (5, 6), (7, 6), (8, 6), (6, 3), (6, 4), (6, 5), (6, 7), (6, 8)), cross);

        Run("press LevelInterface.RestartLevel", "wait 4");
        var line = Hits("swap 5 2 5 3")("PowerUp3");
        // Superset allows the rocket line to miss some of these cells. Every hit must still be in
        // row 3, and column 5 is not among the allowed cells.
        Assert.Superset(Cells((1, 3), (2, 3), (3, 3), (4, 3), (6, 3), (7, 3), (8, 3)), line);
        Assert.All(line, p => Assert.Equal(3, p.Item2));
    }

    [Fact]
    public void TwoPowerUpsSwappedTogetherBothGoOffAndSetOffThePowerUpTheyHit()
    {
        Play(18);
        // Swapping the power-ups at (4, 2) and (5, 2) sets both off, and the hits include a
        // power-up that then fires in turn.
        var hits = Hits("swap 4 2 5 2");
        Assert.Contains((5, 8), hits("PowerUp3"));
        Assert.Contains((8, 2), hits("PowerUp3"));
        Assert.Contains((3, 3), hits("ExploderPowerUp"));
        // This swap is not counted as a move.
        Assert.Equal(0, B.Statistics.Movements);
    }

    [Fact]
    public void AtTheEndUnusedMovesBecomeBonusPowerUpsAndEveryPowerUpLeftGoesOff()
    {
        Play(18);
        var bonus = new HashSet<Token>();
        Action spy = () => { foreach (var t in B.TokenList) if (t.Blocked && t.BlockedReason == "Bonus PowerUp") bonus.Add(t); };
        EngineLoop.AfterUpdate += spy;
        B.Skip();
        // Up to 60 one-second waits follow the skip, stopping as soon as the level-completed form
        // opens.
        for (int i = 0; i < 60 && !Dialogs.Modals.Any(d => d.name == "formLevelCompleted"); i++) Run("wait 1");
        EngineLoop.AfterUpdate -= spy;
        Assert.Contains(Dialogs.Modals, d => d.name == "formLevelCompleted");
        // Movements reads 30, and so does the count left at completion. 30 distinct tokens are
        // blocked as bonus power-ups.
        Assert.Equal((30, 30), (B.Statistics.Movements, B.Statistics.MovementsLeftOnLevelCompleted));
        Assert.Equal(30, bonus.Count);
        Assert.DoesNotContain(B.TokenList, IsPowerUp);
        // At least 500 per bonus: 30 × 500 = 15000.
        Assert.True(B.Statistics.Score >= 30 * 500);

        // Leftover moves are a challenge-mode figure: in relaxed mode past the limit nothing is paid or made.
        Main.main.Player.SaveData.GameMode = GameMode.gmRelaxed;
        Run("press Dialog@formLevelCompleted.CloseDialog", "press LevelInterface.RestartLevel", "wait 4");
        (B.Statistics.Movements, bonus) = (B.Info.MovementsLimit + 16, new HashSet<Token>());
        var low = B.Statistics.Score;
        // Tracks the lowest score seen from the restart until completion.
        Action lowest = () => low = Math.Min(low, B.Statistics.Score);
        EngineLoop.AfterUpdate += spy;
        EngineLoop.AfterUpdate += lowest;
        B.Skip();
        for (int i = 0; i < 60 && !Dialogs.Modals.Any(d => d.name == "formLevelCompleted"); i++) Run("wait 1");
        EngineLoop.AfterUpdate -= spy;
        EngineLoop.AfterUpdate -= lowest;
        Assert.Contains(Dialogs.Modals, d => d.name == "formLevelCompleted");
        Assert.Equal((0, 0), (bonus.Count, low));
    }

    [Fact]
    public void ShapesLeaveTheirPowerUpAndExpertNeedsFive()
    {
        var save = Play(18);
        // Each case gives a swap, the cell where its power-up should appear and the kind expected.
        foreach (var (swap, c, r, kind) in new[] { ("swap 3 5 3 4", 3, 5, TipoToken.PowerUp01), ("swap 3 7 3 8", 3, 8, TipoToken.PowerUp03B),
                                                   ("swap 7 6 8 6", 8, 8, TipoToken.PowerUp03A), ("swap 5 3 6 3", 6, 3, TipoToken.PowerUp02) })
        {
            Run(swap);
            Assert.Equal(kind, Kind(c, r));
            // Restarting returns the board to its seeded start, so each swap is tried on the same
            // board.
            Run("press LevelInterface.RestartLevel", "wait 4");
        }
        save.Difficulty = Difficulty.Expert;
        // The same four-run swap on Expert leaves a plain token but still counts as one move.
        Run("press LevelInterface.RestartLevel", "wait 4", "swap 3 5 3 4");
        Assert.Equal(TipoToken.Token, Kind(3, 5));
        Assert.Equal(1, B.Statistics.Movements);
    }

    [Fact]
    public void ClearedTokensChargeOnlyTheUnlockedPowerUps()
    {
        Play(18, null, LevelPowerUps.Wand);
        var wand = Main.main.Player.GetPowerUpSave(LevelPowerUps.Wand);
        // 45 leaves the wand short of the 50 it was given. The five or more tokens the swap clears
        // are added to it.
        wand.Tokens = 45;
        Run("swap 3 7 3 8");
        Assert.True(B.Statistics.Tokens >= 5);
        // Only the unlocked wand gains the cleared count; the locked hammer stays at 0.
        Assert.Equal(45 + B.Statistics.Tokens, wand.Tokens);
        Assert.Equal(0, Main.main.Player.GetPowerUpSave(LevelPowerUps.Hammer).Tokens);
        Assert.True(LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand).ReadyForUse);
        Assert.Contains("power-ups: Wand 50/50 ready (level 1), Whirlwind locked", Run("show"));
    }

    [Fact]
    public void TheWandDraggedOntoATokenClearsItAndByLevelItsNeighbours()
    {
        Play(18, null, LevelPowerUps.Wand);
        // At level 2 the wand also hits the tokens left and right of the target, (2, 4) and (4,
        // 4).
        Main.main.Player.GetPowerUpSave(LevelPowerUps.Wand).Level = 2;
        Assert.Equal(Cells((2, 4), (3, 4), (4, 4)), Hits("drag Wand 3 4")("Wand"));
        Assert.False(LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand).ReadyForUse);
    }

    [Fact]
    public void TheHammerBreaksAnObstacleToTheEndAndRefusesPlainTokens()
    {
        Play(16, null, LevelPowerUps.Hammer);
        Run("drag Hammer 4 4");
        // On a plain token the hammer is refused: its charge stays 50 and no token is counted.
        Assert.Equal((50, 0), (Main.main.Player.GetPowerUpSave(LevelPowerUps.Hammer).Tokens, B.Statistics.Tokens));
        // On the metal at (2, 6) it breaks every stage at once, completing one metal objective and
        // using up the charge.
        Run("drag Hammer 2 6");
        Assert.NotEqual(TipoToken.Metal, Kind(2, 6));
        Assert.Equal(1, B.Objectives.Metal.QtdeCompleted);
        Assert.False(LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Hammer).ReadyForUse);
    }

    [Fact]
    public void LightningHitsEveryTokenOfTheKindItIsDraggedOnto()
    {
        Play(18, null, LevelPowerUps.Lightning);
        var kind = At(3, 4).TokenID;
        var same = B.TokenList.Where(t => t.Info.TipoToken == TipoToken.Token && t.TokenID == kind).Select(t => (t.AnexadoEm.Coluna, t.AnexadoEm.Linha));
        // The set is made before the drag because the query above is lazy and would otherwise read
        // the board after the lightning.
        var expected = new HashSet<(int, int)>(same);
        Assert.Equal(expected, Hits("drag Lightning 3 4")("Lightning"));
    }

    [Fact]
    public void TheWhirlwindIsPressedAndShufflesTheBoard()
    {
        Play(18, null, LevelPowerUps.Whirlwind);
        var self = At(3, 4);
        // Shuffling a token with itself must raise no exception and leave it in place.
        self.FazShuffleCom(self);
        Assert.DoesNotContain("Exception", Run("wait 4"));
        Assert.Equal(self, At(3, 4));
        // Records each plain token's cell so the number that moved can be counted after the
        // shuffle.
        var before = B.TokenList.Where(t => t.Info.TipoToken == TipoToken.Token).ToDictionary(t => t, t => t.AnexadoEm);
        Run("powerup Whirlwind");
        // More than 30 plain tokens must end on a different cell than before.
        Assert.True(before.Count(p => p.Key.AnexadoEm != p.Value) > 30);
        Assert.False(LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlwind).ReadyForUse);
    }

    [Fact]
    public void ALevelItemAtTheBottomIsCollectedUnlocksItsPowerUpAndItsLevelTellsOfIt()
    {
        // Help is on, with this one help already seen, so the lightning unlock help still shows
        // and is recorded once closed.
        var save = Play(16, new[] { "Bonus_PoweUp" });
        // The clear at (5, 6) lets the level item reach the bottom, where it is collected.
        Run("tap 5 6", "tap 5 6", "wait 3");
        Assert.Empty(B.LevelItemsList);
        Assert.Equal(1, B.LevelItems.Items[0].QtdeCompleted);
        Assert.True(Main.main.Player.GetPowerUpSave(LevelPowerUps.Lightning).Unlocked);
        Assert.True(LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Lightning).ReadyForUse);
        Assert.Contains("[labelText] The lightning is unlocked!", Run("wait 2", "show"));
        Run("press PowerUpUnlocked.Close", "wait 1");
        Assert.Empty(Dialogs.Modals);
        Assert.Contains("Lightning", save.Help);
    }

    [Fact]
    public void AKeyThatReachesTheBottomOpensItsLockRegionAndNoSpawnCellsStayEmpty()
    {
        Play(17);
        // Before the key moves, (7, 7) is locked and (1, 1) and (5, 1) are empty.
        Assert.True(B.Tabs[7, 7].IsInvisibleOrLocked());
        Assert.Equal((TipoToken.NoToken, TipoToken.NoToken), (Kind(1, 1), Kind(5, 1)));
        Run("tap 2 5", "tap 2 5", "wait 6");
        Assert.False(B.Key1Locked);
        Assert.False(B.Tabs[7, 7].IsInvisibleOrLocked());
        Assert.DoesNotContain(B.TokenList, t => t.Info.TipoToken == TipoToken.Key1 || t.Info.TipoToken == TipoToken.Lock1);
        // (1, 1) and (5, 1) stay empty after the refill, while the opened (7, 7) now holds a plain
        // token.
        Assert.Equal((TipoToken.NoToken, TipoToken.NoToken, TipoToken.Token), (Kind(1, 1), Kind(5, 1), Kind(7, 7)));
        // A second key of the group finds no lock left to open.
        B.Tabs[3, 8].SpawnToken(false, TipoToken.Key1);
        // The extra key is still removed from the board.
        Assert.DoesNotContain("Exception", Run("wait 4"));
        Assert.DoesNotContain(B.TokenList, t => t.Info.TipoToken == TipoToken.Key1);
    }

    [Fact]
    public void RocksBreakWhenRunsClearBesideThem()
    {
        Play(14);
        // The rocks lie in row 5, columns 3 to 6.
        var rocks = new[] { 3, 4, 5, 6 }.Select(c => (c, 5)).ToList();
        // Plays the first swap whose cleared cells touch a rock's side. At least one rock must
        // then leave its first stage.
        Run(Swaps().First(s => s.cleared.Any(x => rocks.Any(k => Beside(x, k.Item1, k.Item2)))).swap);
        Assert.Contains(rocks, k => Stage(k.Item1, k.Item2) != "rock_01");
    }

    [Fact]
    public void BigRockPiecesBreakWhenRunsClearBesideThem()
    {
        Play(4);
        // Takes the eight cells around (4, 4) in the 3 by 3 block from (3, 3) to (5, 5).
        var pieces = new[] { 3, 4, 5 }.SelectMany(c => new[] { 3, 4, 5 }.Select(r => (c, r))).Where(k => k != (4, 4)).ToList();
        Run(Swaps().First(s => s.cleared.Any(x => pieces.Any(k => Beside(x, k.Item1, k.Item2)))).swap);
        // A piece's sprite name ends in _1 at its first stage, so any other ending shows it broke.
        Assert.Contains(pieces, k => !Stage(k.Item1, k.Item2).EndsWith("_1"));
    }

    [Fact]
    public void AGateBreaksWhenARunClearsBesideIt()
    {
        Play(1);
        // The gate is at (4, 8); any swap that clears a side neighbour of it will do.
        var move = Swaps().First(s => s.cleared.Any(x => Beside(x, 4, 8)));
        Run(move.swap);
        Assert.Equal(1, B.Objectives.Gate.QtdeCompleted);
        Assert.NotEqual(TipoToken.Gate, Kind(4, 8));
    }

    [Fact]
    public void TheImpSpreadsEveryTwoMovesOnCasualAndCountsOnceWhenHit()
    {
        Play(16);
        foreach (var n in new[] { 1, 2 })
        {
            // Swaps() is recomputed each time because the last move changed the board. Only moves
            // whose cleared cells all lie above column 3 and below row 6 are played.
            Run(Swaps().First(s => s.cleared.All(x => x.c > 3 && x.r < 6)).swap);
            // One imp after the first move, two after the second.
            Assert.Equal(n, B.ImpList.Count);
        }
        var imp = B.ImpList[0].AnexadoEm;
        // Two hits on the same imp's cell count once for the objective and leave one imp.
        imp.QuebraSeTiverAlgo();
        imp.QuebraSeTiverAlgo();
        Run("wait 1");
        Assert.Equal(1, B.Objectives.Imp.QtdeCompleted);
        Assert.Single(B.ImpList);
    }

    [Fact]
    public void EachObstacleTakesItsStagesOfHits()
    {
        Play(16);
        // Obstacles are placed or patterned by hand so each is hit from a known first stage.
        B.Tabs[8, 8].SpawnToken(false, TipoToken.Rock);
        B.Tabs[1, 1].SpawnToken(false, TipoToken.Gate);
        At(8, 2).PresoPattern = TabObstacle.Chain;
        At(3, 2).PresoPattern = TabObstacle.BigRock;
        // Records the stage, then hits on the token with Mata or on the cell with
        // QuebraSeTiverAlgo. After each hit it waits 1.2 seconds and records the stage again.
        List<string> Stages(int c, int r, int times, bool onToken = false)
        {
            var stages = new List<string> { Stage(c, r) };
            for (int i = 0; i < times; i++)
            {
                if (onToken) At(c, r).Mata(); else B.Tabs[c, r].QuebraSeTiverAlgo();
                Run("wait 1.2");
                stages.Add(Stage(c, r));
            }
            return stages;
        }
        // Rock takes two hits, metal three, ice two on its token, chain and gate one each, and the
        // big-rock piece two.
        Assert.Equal(new[] { "rock_01", "rock_02", "free" }, Stages(8, 8, 2));
        Assert.Equal(new[] { "metal_01", "metal_02", "metal_03", "free" }, Stages(7, 6, 3));
        Assert.Equal(new[] { "ice_01", "ice_02", "free" }, Stages(6, 4, 2, true));
        Assert.Equal(new[] { "chain", "free" }, Stages(8, 2, 1, true));
        Assert.Equal(new[] { "gate", "free" }, Stages(1, 1, 1));
        Assert.Equal(new[] { "bigrock_01_1", "bigrock_01_2", "free" }, Stages(2, 1, 2));
    }

    [Fact]
    public void AGoldTilePaysOnce()
    {
        var save = Play(3);
        // Scans columns 1 to 8, then rows within each, for the first cell with gold on its tile.
        var (c, r) = Enumerable.Range(1, 8).SelectMany(x => Enumerable.Range(1, 8).Select(y => (x, y))).First(p => B.Tabs[p.x, p.y].GoldTile > 0);
        Run("wait 0");
        At(c, r).Mata();
        Run("wait 2");
        // Clearing the token pays 50 gold and empties the tile.
        Assert.Equal((50, 0), (save.Gold, B.Tabs[c, r].GoldTile));
        Run("press LevelInterface.RestartLevel", "wait 4");
        // The restart keeps the tile empty, so clearing the token there again pays nothing more.
        Assert.Equal(0, B.Tabs[c, r].GoldTile);
        At(c, r).Mata();
        Run("wait 2");
        Assert.Equal(50, save.Gold);
    }
}
