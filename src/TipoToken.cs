/// <summary>
/// Token kinds with implicit values from zero, so NoToken is the default.
/// </summary>
public enum TipoToken
{
    NoToken,
    Token,
    Rock,
    Gate,
    Imp,
    LevelItem,
    Key1,
    Key2,
    Key3,
    Key4,
    Lock1,
    Lock2,
    Lock3,
    Lock4,
    PowerUp01,
    PowerUp02,
    PowerUp03A,
    PowerUp03B,
    Bigrock_01,
    Bigrock_02,
    Bigrock_03,
    Bigrock_04,
    Bigrock_05,
    Bigrock_06,
    Bigrock_07,
    Bigrock_08,
    /// <summary>
    /// These follow the eight Bigrock members, so PowerUpHammer is 26 and Metal, last, is 32.
    /// </summary>
    PowerUpHammer,
    PowerUpLightning,
    PowerUpStake,
    PowerUpTorch,
    PowerUpWand,
    PowerUpWhirlwind,
    Metal
}
