using System;
using UnityEngine;

/// <summary>
/// The fixed set of objectives a level can require, each with its own quantity and gold value.
/// </summary>
[Serializable]
public class BoardObjectives
{
    /// <summary>
    /// Objetivo Tile 1 separado
    /// </summary>
    public BoardObjective GoldTile;

    /// <summary>
    /// Token 1
    /// </summary>
    public BoardObjective Token1;

    /// <summary>
    /// Token 2
    /// </summary>
    public BoardObjective Token2;

    /// <summary>
    /// Token 3
    /// </summary>
    public BoardObjective Token3;

    /// <summary>
    /// Token 4
    /// </summary>
    public BoardObjective Token4;

    /// <summary>
    /// Token 5
    /// </summary>
    public BoardObjective Token5;
    
    /// <summary>
    /// O portão
    /// </summary>
    public BoardObjective Gate;

    /// <summary>
    /// A corrente herda do token
    /// </summary>
    public BoardObjective Chain;

    /// <summary>
    /// O gelo
    /// </summary>
    public BoardObjective Ice;

    /// <summary>
    /// A pedra
    /// </summary>
    public BoardObjective Rock;

    /// <summary>
    /// Indica o imp
    /// </summary>
    public BoardObjective Imp;

    /// <summary>
    /// Indica a pedra naval
    /// </summary>
    public BoardObjective Metal;

    /// <summary>
    /// Construtor padrão
    /// </summary>
    public BoardObjectives()
    {
        // GoldTile is worth 2 per unit, and every other objective is worth 1.
        Token1 = new BoardObjective(1);
        Token2 = new BoardObjective(1);
        Token3 = new BoardObjective(1);
        Token4 = new BoardObjective(1);
        Token5 = new BoardObjective(1);
        GoldTile = new BoardObjective(2);
        Gate = new BoardObjective(1);

        Chain = new BoardObjective(1);
        Ice = new BoardObjective(1);
        Rock = new BoardObjective(1);
        Imp = new BoardObjective(1);
        Metal = new BoardObjective(1);
    }

    /// <summary>
    /// Método executado no inicio do board
    /// </summary>
    public void Start()
    {
        // GoldValue is NonSerialized, so serialization does not keep it. Start sets every value
        // again before play, and these must match the constructor.
        Token1.GoldValue = 1;
        Token2.GoldValue = 1;
        Token3.GoldValue = 1;
        Token4.GoldValue = 1;
        Token5.GoldValue = 1;
        GoldTile.GoldValue = 2;
        Gate.GoldValue = 1;
        Chain.GoldValue = 1;
        Ice.GoldValue = 1;
        Rock.GoldValue = 1;
        Imp.GoldValue = 1;
        Metal.GoldValue = 1;
    }

    /// <summary>
    /// Serve para limpar as variaveis na utilização de cache na hora de gerar um novo nivel
    /// </summary>
    public void Clear()
    {
    }

    /// <summary>
    /// Indica se o objetivo do board foi completado
    /// </summary>
    /// <returns></returns>
    public bool Completed()
    {
        // All twelve must pass. Any objective whose LevelObjective is null counts as done, so only
        // the assigned ones can hold the level back.
        return GoldTile.Completed() && Token1.Completed() && Token2.Completed() && Token3.Completed() &&
               Token4.Completed() && Token5.Completed() && Gate.Completed() && Chain.Completed() &&
               Rock.Completed() && Imp.Completed() && Metal.Completed() && Ice.Completed();
    }
}
