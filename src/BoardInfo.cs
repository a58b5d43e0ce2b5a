/*
 * Holds one board's serializable settings: grid size and offset, move and time limits, objective
 * counts and star thresholds. The two calculate methods fill the star thresholds as fixed
 * fractions of the limits held by Board.board.Info.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoardInfo
{
    public int Background = 1;
    public int Level = -1;
    public List<string> AvailableTokens;
    public bool Expert = false;
    public int Offsetx;
    public int Offsety;
    public int TabHeight;
    public int TabWidth;
    public int TotalColunas;
    public int TotalLinhas;
    public int TotalMovimentos;

    public int MovementsLimit = 100;
    public int TimeLimit = 120;
    public int LevelGold = 250;

    public int TotalGold;
    public int TotalMetal;
    public int TotalChain;
    public int TotalIce;
    public int TotalGate;
    public int TotalImp;
    public int TotalRock;
    public int Star1Moves;
    public int Star2Moves;
    public int Star3Moves;

    public int TotalLevelItems;
    public int MaxLevelItems = 4;
    public int TotalObjectivesNoLevelItem;

    public bool AutoCalculateScore = true;
    public bool AutoCalculateScoreTime = true;
    public int Star1Time;
    public int Star2Time;
    public int Star3Time;

    /// <summary>
    /// Reads MovementsLimit from Board.board.Info, not from this instance; the int cast truncates,
    /// so a limit of 100 gives 100, 80 and 70.
    /// </summary>
    public void CalculateScore()
    {
        Star1Moves = Board.board.Info.MovementsLimit;
        Star2Moves = (int)(Board.board.Info.MovementsLimit * 0.8f);
        Star3Moves = (int)(Board.board.Info.MovementsLimit * 0.7f);
    }

    /// <summary>
    /// Likewise uses Board.board.Info.TimeLimit: 120 gives 120, 96 and 72.
    /// </summary>
    public void CalculateScoreTime()
    {
        Star1Time = Board.board.Info.TimeLimit;
        Star2Time = (int)(Board.board.Info.TimeLimit * 0.8f);
        Star3Time = (int)(Board.board.Info.TimeLimit * 0.6f);
    }
}
