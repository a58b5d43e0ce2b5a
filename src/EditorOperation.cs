/// <summary>
/// Editor actions with implicit values, so inserting a member renumbers every later one.
/// </summary>
public enum EditorOperation
{
    CreateTab,
    Gold,
    Metal,
    Chain,
    Rock,
    Ice,
	NoSpawn,
    EmptyAtStart,
    Imp,
	LevelItem,
	Gate,
    PowerUp1,
    PowerUp3a,
    PowerUp3b,
    PowerUp2,
    Key,
	Lock,
	Bigrock,
	PowerUpHammer,
	PowerUpLightning,
	PowerUpStake,
	PowerUpTorch,
	PowerUpWand,
	PowerUpWhirlwind,
	Token
}
