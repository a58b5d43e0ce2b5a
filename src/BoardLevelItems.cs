using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Indica o grupo de items que devem ser adicionados ao board - Muito parecido com @BoardObjective, porém configurável via item
/// </summary>
[Serializable]
public class BoardLevelItems
{
    /// <summary>
    /// Indica os items
    /// </summary>
    public List<BoardLevelItem> Items = new List<BoardLevelItem>();

    /// <summary>
    /// Traz o item do nivel
    /// </summary>
    /// <param name="_ItemName"></param>
    /// <returns></returns>
    public BoardLevelItem GetItem(string _ItemName)
    {
        // The first item with the name wins. A missing name is added to Items and returned, so
        // this never returns null and can grow the list.
        foreach (var item in Items)
            if (item.Item == _ItemName)
                return item;

        // Cria um novo item
        var i = new BoardLevelItem
        {
            Item = _ItemName
        };
        Items.Add(i);
        return i;
    }

    /// <summary>
    /// Retorna uma flag booleana que diz se todos os objetivos foram cumpridos
    /// </summary>
    /// <returns></returns>
    public bool Completed()
    {
        // An empty list counts as completed.
        foreach (var a in Items)
        {
            if (a.QtdeCompleted < a.Qtde)
            {
                return false;
            }
        }
        
        return true;
    }
}
