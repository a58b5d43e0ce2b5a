/*
 * Flies the particle to a token over 0.5 seconds while the token is blocked, then shrinks the
 * token over 0.4 seconds and calls its Mata. If Mata returns false, the token is unblocked. The
 * particle stops on arrival and despawns 2 seconds later.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class WandParticle : MonoBehaviour
{
    public Token tokenToKill;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Mata(Token _tokenToKill)
    {
        tokenToKill = _tokenToKill;
        tokenToKill.SetBlocked("Wand");
        transform.DOMove(tokenToKill.transform.position, 0.5f).OnComplete(delegate {
            tokenToKill.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InBack).OnComplete(delegate {
                if (!tokenToKill.Mata(1, true, true))
                {
                    tokenToKill.Blocked = false;    
                }
            });
            GetComponent<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(transform, 2);
        });
    }
}
