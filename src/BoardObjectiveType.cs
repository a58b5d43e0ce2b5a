/// <summary>
/// Kinds of board objectives, numbered implicitly from zero in declaration order.
/// </summary>
public enum BoardObjectiveType
{
    GoldenTile,
    Token1,
    Token2,
    Token3,
    Token4,
    Token5,
    Gate,
    Chain,
    Rock,
    Imp,
    Metal,
    Ice
}
