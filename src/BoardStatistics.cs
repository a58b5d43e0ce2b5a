/*
 * Holds per-level counters and results for a board, mostly plain public fields written elsewhere.
 * Update advances a private timer every frame and, when cheats are on and the board has a focused
 * token, lets one key press kill that token so it spawns a chosen power-up. ToExcel turns the
 * finished level into one comma-separated row, and AddBonusMultiplier raises the multiplier while
 * restarting the board's own bonus counter.
 */
using System;
using UnityEngine;

/// <summary>
/// Indica as estatisticas de board
/// </summary>
[Serializable]
public class BoardStatistics
{
    public int Box;
    public int Gold;
    public int Ice;
    public int Matchs;
    public int Tokens;
    public int Movements;
    public int Score;
    public int Coins;
    public int Stars;
    public float CoinsAnimating;
    public int Shuffle;
    public int Bomb;
    public float TimePlaying;
    public int MovementsLeftOnLevelCompleted;

    public int MovementsOnLevelCompleted;
    public int TimeLeftOnLevelCompleted;
    public int TimeOnLevelCompleted;
    public bool BoughtExtraMoves;
    public bool BoughtExtraTime;
    public bool QuebrouBigRock;

    /// <summary>
    /// Accumulates seconds, advanced by each frame's Time.deltaTime in Update.
    /// </summary>
    float LastBonusPowerUpTickCount;
    /// <summary>
    /// Starts at 1 and grows by one per AddBonusMultiplier call, giving 1, 2, 3 and so on.
    /// </summary>
    public float BonusMultiplier = 1;

    /// <summary>
    /// Atualiza o contador de bonus e roda os cheats de power up
    /// </summary>
    public void Update()
    {
        LastBonusPowerUpTickCount += Time.deltaTime;
        // Cheats come from MainBase.IsCheatEnabled (editor or Config.CheatMode), and the keys act
        // on Board.board.TokenEmFoco, so nothing happens while no token is focused.
        if (Main.main.IsCheatEnabled() && Board.board.TokenEmFoco)
        {
            // Each key sets the spawn name before calling Mata, so that kill spawns the named
            // power-up; if several keys go down in one frame, each branch runs on the same token
            // in turn.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp01";
                Board.board.TokenEmFoco.Mata();
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp03A";
                Board.board.TokenEmFoco.Mata();
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp03B";
                Board.board.TokenEmFoco.Mata();
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp04";
                Board.board.TokenEmFoco.Mata();
            }
        }
    }

    /// <summary>
    /// Retorna um texto para salvar no Excel
    /// </summary>
    /// <returns></returns>
    public string ToExcel()
    {
        // Ten fields in fixed order: level, whole seconds played (the cast truncates, so 93.7
        // becomes 93), moves used and moves left at completion, score, stars, coins, game mode
        // name, True when difficulty is Casual, and time left. Values are not quoted.
        return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
            Board.board.Info.Level,
            (int) TimePlaying,
            MovementsOnLevelCompleted,
            MovementsLeftOnLevelCompleted,
            Score,
            Stars,
            Coins,
            Main.main.Player.SaveData.GameMode.ToString(),
            Main.main.Player.SaveData.Difficulty == Difficulty.Casual,
            Board.board.Statistics.TimeLeftOnLevelCompleted);
    }

    public void AddBonusMultiplier()
    {
        BonusMultiplier ++;
        // Restarts the board's tick counter so the new multiplier begins counting from zero.
        Board.board.BonusMultiplierTickCount = 0;
    }
}
