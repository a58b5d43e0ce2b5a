/*
 * Pooled score pop-up that shows "+Value" over a particle effect. Animate runs a 3 s rise with a
 * pop-in and a shrink-out that starts at 2.5 s. Update despawns the object once 3 s have passed
 * since OnSpawned and no particles remain.
 */
namespace TWD.UI
{
    using DarkTonic.MasterAudio;
    using DG.Tweening;
    using PathologicalGames;
    using TMPro;
    using UnityEngine;

    public class Gold : MonoBehaviour
    {
        public TextMeshPro Score;
        public float TickTime;

        private void Start()
        {
        }

        public void OnSpawned()
        {
            // Resets the label position and the timer, because pooled instances keep both from
            // their last use.
            this.Score.transform.localPosition = Vector3.zero;
            this.TickTime = 0f;
        }

        public void Animate(int Value)
        {
            this.Score.text = "+" + Value;
            this.Score.transform.localScale = new Vector3(0f, 0f, 1f);
            this.Score.transform.DOLocalMoveY(100f, 3f, false);
            this.Score.transform.DOScale(Vector3.one, 0.5f).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.1f);
            this.Score.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).SetEase<Tweener>(Ease.InBack).SetDelay<Tweener>(2.5f);
        }

        private void Update()
        {
            this.TickTime += Time.deltaTime;
            if ((this.GetComponent<ParticleSystem>().particleCount <= 0) && (this.TickTime >= 3f))
            {
                PoolManager.Pools["BoardItems"].Despawn(base.transform);
            }
        }
    }
}
