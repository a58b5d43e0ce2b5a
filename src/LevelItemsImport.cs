using System.Collections.Generic;

[System.Serializable]
public class LevelItemsImport
{
    public List<LevelItemImport> Items = new List<LevelItemImport>();

    /// <summary>
    /// Appends every call. Repeated level and ingredient pairs are kept as separate entries.
    /// </summary>
    public void Add( int _Level, string _LevelItem, int _Qtde )
    {
        Items.Add( new LevelItemImport( _Level, _LevelItem, _Qtde ) );
    }
}
