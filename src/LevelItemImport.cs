/// <summary>
/// Serializable record of one ingredient and its quantity for one level.
/// </summary>
[System.Serializable]
public class LevelItemImport
{
    public int Level;
    public int Qtde;
    public string Ingredient;
    
    public LevelItemImport( int _Level, string _Ingredient, int _Qtde )
    {
        Level = _Level;
        Ingredient = _Ingredient;
        Qtde = _Qtde;
    }
}
