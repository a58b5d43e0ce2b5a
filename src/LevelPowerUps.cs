/// <summary>
/// Power-up kinds with explicit values, so reordering members keeps their numbers.
/// </summary>
public enum LevelPowerUps
{
    Wand = 0,
    Whirlwind = 1,
    Hammer = 2,
    Lightning = 3
}
