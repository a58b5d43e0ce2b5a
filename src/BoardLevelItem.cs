/*
 * Serializable item-and-count record, with progress fields kept only at runtime.
 */
using System;


[Serializable]
public class BoardLevelItem
{
    public string Item;
    public int Qtde;

    /// <summary>
    /// Fields marked NonSerialized are skipped when this object is serialized.
    /// </summary>
    [NonSerialized]
    public LevelObjective LevelObjective;

    [NonSerialized]
    public int QtdeCompleted;
}
