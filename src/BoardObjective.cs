using System;
using UnityEngine;

/// <summary>
/// Indica o objective do board
/// </summary>
[Serializable]
public class BoardObjective
{
    /// <summary>
    /// Indica o objetivo
    /// </summary>
    [NonSerialized] public LevelObjective LevelObjective;

    /// <summary>
    /// Quantidade necessária
    /// </summary>
    public int Qtde;

    /// <summary>
    /// Quantidade que já foi completada
    /// </summary>
    [NonSerialized] public int QtdeCompleted;

    /// <summary>
    /// Vlaor que o objetivo vale (usado para ir para o bonus)
    /// </summary>
    [NonSerialized] public int GoldValue;

    /// <summary>
    /// Indica o nome do sprite
    /// </summary>
    public string spriteId = "";
    
    /// <summary>
    /// Indica o sprite instanciado
    /// </summary>
    [NonSerialized] public Sprite CurrentSprite;
    
    /// <summary>
    /// Construtor padrão
    /// </summary>
    /// <param name="_gold"></param>
    public BoardObjective(int _gold)
    {
        GoldValue = _gold;
    }
    
    /// <summary>
    /// Retorna o sprite para o objective
    /// </summary>
    /// <returns></returns>
    public Sprite GetSprite()
    {
        // Reloads when spriteId has changed. The cache only holds if the loaded sprite's name
        // equals spriteId; otherwise this reloads on every call.
        if (CurrentSprite == null || CurrentSprite.name != spriteId)
        {
            CurrentSprite = Board.board.getTokenSprite(spriteId);
        }

        return CurrentSprite;
    }

    /// <summary>
    /// Limpa todos os campos para uso
    /// </summary>
    public void Clear()
    {
        // LevelObjective and GoldValue are kept.
        spriteId = "";
        Qtde = 0;
        QtdeCompleted = 0;
    }

    /// <summary>
    /// Retorna uma flag booleana indicando que existe o objetivo e que falta completa-lo
    /// </summary>
    /// <returns></returns>
    public bool ExistsAndNotCompleted()
    {
        // False when Qtde is 0, so a zero quantity counts as nothing to do.
        return LevelObjective && Qtde > 0 && QtdeCompleted < Qtde;
    }

    /// <summary>
    /// Retorna uma flag booleana indicando que o objetivo está completo
    /// </summary>
    /// <returns></returns>
    public bool Completed()
    {
        // An objective with no LevelObjective always counts as completed, and so does one with
        // Qtde 0.
        return LevelObjective == null || QtdeCompleted >= Qtde;
    }

    /// <summary>
    /// Retorna o gold global de toda a coleção
    /// </summary>
    /// <returns></returns>
    public int Gold()
    {
        // Qtde 5 with a GoldValue of 2 gives 10.
        return Qtde * GoldValue;
    }
}
