/*
 * Flings a pooled gold or metal sprite upward with spin and drift while fading it out, then
 * returns it to the pool. SetDestino must run first: it picks the sprite, caches the
 * SpriteRenderer that Update uses, and randomizes drift, spin and peak height. Update fades the
 * sprite over five seconds and then despawns it through Completed.
 */
namespace TWD.UI
{
    using PathologicalGames;
    using System;
    using UnityEngine;

    public class GoldTokenFound : MonoBehaviour
    {
        private float Accel;
        public LevelObjective Destino;
        public float Lerp;
        public Vector3 OriginalPosition;
        private bool PullDown;
        private float RandomPosition;
        public Sprite Gold;
        public Sprite Metal;
        private float XRot;
        private float YRot;
        private SpriteRenderer sprite;
        private float YMax;

        private void Start()
        {
        }

        public void Awake()
        {
        }

        private void Update()
        {
            // Lerp grows by 0.2 per second, so the fade from white to transparent takes five
            // seconds.
            this.Lerp += Time.deltaTime * 0.2f;
            this.sprite.color = Color.Lerp(Color.white, new Color32(0xff, 0xff, 0xff, 0), this.Lerp);
            if (this.Lerp >= 1f)
            {
                this.Completed();
            }
            // Horizontal drift is RandomPosition times 5 units per second, so 30 gives 150 units
            // per second.
            base.transform.position = new Vector3(base.transform.position.x + ((this.RandomPosition * Time.deltaTime) * 5f), base.transform.position.y + (this.Accel * Time.deltaTime), base.transform.position.z);
            base.transform.Rotate(this.XRot * Time.deltaTime, this.YRot * Time.deltaTime, 0f);
            // Before the peak, the upward speed grows by 2200 per second. While the sprite is
            // above YMax it loses 2720 per second, and PullDown stops the upward gain for good.
            if (!this.PullDown)
            {
                this.Accel += (550f * Time.deltaTime) * 4f;
            }
            if (base.transform.position.y > this.YMax)
            {
                this.PullDown = true;
                this.Accel -= (680f * Time.deltaTime) * 4f;
            }
        }

        public void SetDestino(bool _metal)
        {
            this.OriginalPosition = base.gameObject.transform.position;
            this.sprite = base.gameObject.GetComponent<SpriteRenderer>();
            this.sprite.sprite = _metal ? this.Metal : this.Gold;
            base.gameObject.transform.localScale = Vector3.one;
            this.Lerp = 0f;
            // The integer Range excludes its upper bound, so drift runs from -40 to 39 and spin
            // from -150 to 149.
            this.RandomPosition = UnityEngine.Random.Range(-40, 40);
            this.XRot = UnityEngine.Random.Range(-150, 150);
            this.YRot = UnityEngine.Random.Range(-150, 150);
            this.PullDown = false;
            this.YMax = base.transform.position.y + UnityEngine.Random.Range(50, 150);
            this.Accel = 0f;
            // Calling Update here applies the first step right away.
            this.Update();
        }

        private void Completed()
        {
            PoolManager.Pools["BoardItems"].Despawn(base.transform);
        }
    }
}
