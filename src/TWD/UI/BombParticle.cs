/*
 * Flies a pooled bomb particle to a token, then burns or kills that token and returns itself to
 * the BoardItems pool. Play starts a half-second move that calls Explode when it completes.
 * Explode sets Dead, and Update despawns the object once Dead is set and no particles remain
 * alive.
 */
namespace TWD.UI
{
    using DarkTonic.MasterAudio;
    using DG.Tweening;
    using PathologicalGames;
    using TWD;
    using UnityEngine;

    public class BombParticle : MonoBehaviour
    {
        public Token Token;
        public ParticleSystem ParticleSystem;
        public bool Dead;

        private void Start()
        {
            this.ParticleSystem = base.GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            // Waiting for particleCount to reach zero lets the emitted particles play out before
            // the object goes back to the pool.
            if (this.Dead && (this.ParticleSystem.particleCount <= 0))
            {
                PoolManager.Pools["BoardItems"].Despawn(base.transform);
            }
        }

        internal void Play(Token _token, float Delay)
        {
            this.Dead = false;
            this.Token = _token;
            base.transform.DOMove(this.Token.transform.position, 0.5f, false).SetEase<Tweener>(Ease.InSine).SetDelay<Tweener>(Delay).OnComplete(delegate {
                this.Explode();
            });
        }

        private void Explode()
        {
            Transform particle = PoolManager.Pools["BoardItems"].Spawn("BombParticleExplode", base.transform.position, Quaternion.identity, null);
            this.Dead = true;
            MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0f, null, null, false, false);
            if (this.Token != null)
            {
                // The token is unblocked whether it burns, dies or neither.
                this.Token.Blocked = false;
                // A plain token with no obstacle pattern burns. Otherwise it dies only when it is
                // attached to an object whose QuebraSeTiverAlgo(0) returns false.
                if ((this.Token.Info.TipoToken == TipoToken.Token) && (this.Token.PresoPattern == TabObstacle.None))
                {
                    this.Token.Burn();
                }
                else if ((this.Token.AnexadoEm != null) && !this.Token.AnexadoEm.QuebraSeTiverAlgo(0))
                {
                    this.Token.Mata(1f, true, true);
                }
            }
            // The explosion effect goes back to the pool after three seconds.
            PoolManager.Pools["BoardItems"].Despawn(particle, 3f);
        }
    }
}
