/*
 * Moves a pooled rocket straight across the board and acts on each token its trigger touches.
 * Spawn takes a rocket from the BoardItems pool at a tab, calls Fly, then calls
 * QuebraAnexadoLaterais on that tab's token. Fly resets the per-flight state, since pooled
 * instances are reused, and tweens the rocket off in one direction before despawning it.
 * OnTriggerEnter skips tokens that are dying, blocked, level items, refused by PodeSerMorto, or on
 * the same tab as the last one handled.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class PowerUp3 : MonoBehaviour
{
    /// <summary>
    /// Tab of the last token handled, so a second trigger from the same tab in a row is ignored;
    /// Fly clears it.
    /// </summary>
    public BoardTab UltimoMatou = null;
    public int MatouQuanto = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {


    }


    void OnTriggerEnter(Collider other)
    {   
        Token Token = other.GetComponent<Token>();

         if (Token == null || Token.AnexadoEm == null) return;

        if (!Token.Morrendo && Token.Info.TipoToken != TipoToken.LevelItem && Token.AnexadoEm != UltimoMatou && !Token.Blocked && Token.PodeSerMorto())
        {
            UltimoMatou = Token.AnexadoEm;

            // A plain token with no PresoPattern is blocked, faded out over 0.3 seconds, then
            // passed to Extermina. Other tokens go to Mata only when their tab's
            // QuebraSeTiverAlgo(0) returns false.
            if (Token.Info.TipoToken == TipoToken.Token && Token.PresoPattern == TabObstacle.None)
            {   
                Token.SetBlocked("PowerUp3");
                DOTween.To(() => Token.Alpha, x => Token.Alpha = x, 0, 0.3f).OnComplete(() => Token.Extermina(true) );
            } else
            {
                if (!Token.AnexadoEm.QuebraSeTiverAlgo(0))
                {
                    Token.Mata(1f, true, true);
                }
            }

            // The explosion and sound play for every accepted token, whichever branch ran.
            PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2", Token.transform.position, Quaternion.identity);

            MasterAudio.PlaySound("sfx_rocket_explode");
        }
    }

    public void Fly(RockectDirection _direction)
    {
        UltimoMatou = null;         
        MatouQuanto = 0;
        GetComponent<SpriteRenderer>().color = Color.white;
        switch (_direction)
        {
            case RockectDirection.Left:
                {
                     transform.localEulerAngles = Vector3.zero;
                    // DOMoveX targets an absolute x of -1000, so the tween lasts 2 seconds
                    // whatever the starting point; the despawn follows after a further 2 seconds.
                    transform.DOMoveX(-1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2f) );
                }
                break;
            case RockectDirection.Right:
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                    transform.DOMoveX(1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2f) );
                }
                break;

            case RockectDirection.Up:
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, 270f);
                    transform.DOMoveY(1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2f) );
                }
                break;
            case RockectDirection.Down:
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                    transform.DOMoveY(-1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2f) );
                }
                break;
        }
    }
    
    public static void Spawn(RockectDirection _direction, BoardTab tab)
    {
        PowerUp3 Rocket = PoolManager.Pools["BoardItems"].Spawn("Rocket", tab.transform.position, Quaternion.identity).GetComponent<PowerUp3>();

        Rocket.Fly(_direction);

        tab.Token.QuebraAnexadoLaterais();
    }
}
