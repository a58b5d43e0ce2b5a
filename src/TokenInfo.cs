/*
 * Holds the setup for one board piece: its kind, whether it can fall, and the sprite name to show.
 * Configure sets all three from the kind. Rocks, gates, metal, imps, locks and big rocks cannot
 * fall, while keys and the hammer-to-whirlwind power-ups can. The four onboard power-up kinds also
 * flag a bonus power-up on the level interface when one exists.
 */
using UnityEngine;

[System.Serializable]
public class TokenInfo
{
    /// <summary>
    /// Starts as true, which matters because the onboard power-up cases leave it unchanged.
    /// </summary>
    public bool PodeCair = true;
    public TipoToken TipoToken;
    public string TokenSprite;
    public void Configure(TipoToken _tipo)
    {
        TipoToken = _tipo;

        // Kinds not listed reach default: only TipoToken is updated, and the sprite name and fall
        // flag keep their previous values.
        switch (_tipo)
        {
            case TipoToken.Token: PodeCair = true; TokenSprite = ""; break;
            case TipoToken.Rock: PodeCair = false; TokenSprite = "rock_01"; break;
            case TipoToken.Gate: PodeCair = false; TokenSprite = "gate"; break;
            case TipoToken.Metal: PodeCair = false; TokenSprite = "metal_01"; break;
            case TipoToken.Imp: PodeCair = false; TokenSprite = "imp"; break;
            // All four key kinds share one sprite name and all four lock kinds share another, so
            // only TipoToken tells them apart.
            case TipoToken.Key1: PodeCair = true; TokenSprite = "key"; break;
            case TipoToken.Key2: PodeCair = true; TokenSprite = "key"; break;
            case TipoToken.Key3: PodeCair = true; TokenSprite = "key"; break;
            case TipoToken.Key4: PodeCair = true; TokenSprite = "key"; break;
            case TipoToken.Lock1: PodeCair = false; TokenSprite = "lock"; break;
            case TipoToken.Lock2: PodeCair = false; TokenSprite = "lock"; break;
            case TipoToken.Lock3: PodeCair = false; TokenSprite = "lock"; break;
            case TipoToken.Lock4: PodeCair = false; TokenSprite = "lock"; break;
            // TemBonusPowerUp is set only when a LevelInterface instance exists, so Configure also
            // runs without a level loaded; PodeCair is not touched here.
            case TipoToken.PowerUp01
            : { TokenSprite = "onboard_powerup_01"; if (LevelInterface.instance) { LevelInterface. instance.TemBonusPowerUp = 1; } } break;
            case TipoToken.PowerUp02
            : { TokenSprite = "onboard_powerup_02"; if (LevelInterface.instance) { LevelInterface.instance.TemBonusPowerUp = 1; } } break;
            case TipoToken.PowerUp03A
            : { TokenSprite = "onboard_powerup_03a"; if (LevelInterface.instance) { LevelInterface.instance.TemBonusPowerUp = 1; } } break;
            case TipoToken.PowerUp03B
            : { TokenSprite = "onboard_powerup_03b"; if (LevelInterface.instance) { LevelInterface.instance.TemBonusPowerUp = 1; } } break;
            // Each big rock kind gets its own sprite name ending in _1 and cannot fall.
            case TipoToken.Bigrock_01: { TokenSprite = "bigrock_01_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_02: { TokenSprite = "bigrock_02_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_03: { TokenSprite = "bigrock_03_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_04: { TokenSprite = "bigrock_04_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_05: { TokenSprite = "bigrock_05_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_06: { TokenSprite = "bigrock_06_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_07: { TokenSprite = "bigrock_07_1"; PodeCair = false; } break;
            case TipoToken.Bigrock_08: { TokenSprite = "bigrock_08_1"; PodeCair = false; } break;
            case TipoToken.PowerUpHammer:
                {
                    TokenSprite = "powerup_hammer"; PodeCair = true;
                }
                break;
            case TipoToken.PowerUpLightning:
                {
                    TokenSprite = "powerup_lighning"; PodeCair = true;
                }
                break;
            case TipoToken.PowerUpStake:
                {
                    TokenSprite = "powerup_stake"; PodeCair = true;
                }
                break;
            case TipoToken.PowerUpTorch:
                {
                    TokenSprite = "powerup_torch"; PodeCair = true;
                }
                break;
            case TipoToken.PowerUpWand:
                {
                    TokenSprite = "powerup_wand"; PodeCair = true;
                }
                break;
            case TipoToken.PowerUpWhirlwind:
                {
                    TokenSprite = "powerup_whirlwind"; PodeCair = true;
                }
                break;
            default: break;
        }
    }
}
