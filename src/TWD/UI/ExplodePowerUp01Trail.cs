/*
 * Sends a pooled trail from one token along a curved path to another and then destroys the target.
 * Spawn places the trail at the origin token and calls Kill, which blocks the target and starts a
 * 0.4 s path tween. When the tween ends, KillToken spawns the explosion effect, starts the
 * target's KillToken coroutine if the target is active, and despawns the trail.
 */
namespace TWD.UI
{
    using DarkTonic.MasterAudio;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Core.PathCore;
    using DG.Tweening.Plugins.Options;
    using PathologicalGames;
    using TWD;
    using UnityEngine;

    public class ExplodePowerUp01Trail : MonoBehaviour
    {
        public Token TokenDestino;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public static void Spawn(Token Origem, Token Destino)
        {
            PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1Trail", Origem.transform.position, Quaternion.identity, null).GetComponent<ExplodePowerUp01Trail>().Kill(Destino);
        }

        private void Kill(Token destino)
        {
            TokenDestino = destino;
            TokenDestino.Blocked = true;
            // The curve first rises from the start point and ends on the AnexadoEm object, so
            // that must not be null.
            Vector3[] waypoints = new Vector3[] { base.transform.position.Translate(-5, 20, 0), TokenDestino.AnexadoEm.transform.position };
            base.transform.DOPath(waypoints, 0.4f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase<TweenerCore<Vector3, Path, PathOptions>>(Ease.InSine).OnComplete(new TweenCallback(KillToken));
        }

        public void KillToken()
        {
            PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", TokenDestino.transform.position, Quaternion.identity, null);
            // StartCoroutine needs an active GameObject, so an inactive target is left alone.
            if (TokenDestino.gameObject.activeSelf)
            {
                TokenDestino.StartCoroutine(TokenDestino.KillToken(0.6f, 2f));
            }
            PoolManager.Pools["BoardItems"].Despawn(base.transform);
        }
    }
}
