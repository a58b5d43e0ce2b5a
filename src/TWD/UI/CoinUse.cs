/*
 * Shows a pooled "-amount" label that rises, shrinks and returns to the BoardItems pool. Spawn
 * takes an instance from the pool and calls Animate, whose last tween calls Some to despawn it.
 * Unlike CoinBonus, it changes no gold totals.
 */
namespace TWD.UI
{
    using DG.Tweening;
    using PathologicalGames;
    using TMPro;
    using UnityEngine;

    public class CoinUse : MonoBehaviour
    {
        public TextMeshPro label;
        public float Coins;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void OnSpawned()
        {
            this.label.color = new Color(this.label.color.r, this.label.color.g, this.label.color.b, 1f);
        }

        public static void Spawn(float _coin, Vector3 _position)
        {
            PoolManager.Pools["BoardItems"].Spawn("prefab_coinuse", _position, Quaternion.identity, null).GetComponent<CoinUse>().Animate(_coin);
        }

        private void Animate(float coins)
        {
            // The random factor from 1 to 1.5 scales the timing. With 1.4 the label rises 90 units
            // over 1.4 s, and its vanishing shrink starts at 1.4 s and lasts 0.28 s.
            float Randomizer = Random.Range(1f, 1.5f);
            this.Coins = coins;
            this.label.text = "-" + coins.ToString();
            base.transform.DOLocalMoveY(20f + (Randomizer * 50f), Randomizer * 1f, false).SetRelative<Tweener>();
            base.transform.DOScale(Vector3.one * 0.75f, 0.5f * Randomizer).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.1f * Randomizer);
            base.transform.DOScale(new Vector3(0f, 0f, 1f), 0.2f * Randomizer).SetEase<Tweener>(Ease.InBack).SetDelay<Tweener>(1f * Randomizer).OnComplete(new TweenCallback(Some));
        }

        private void Some()
        {
            // Completes any tween on the level coin label before the pop-up is despawned.
            LevelInterface.instance.labelCoin.transform.DOKill(true);
            PoolManager.Pools["BoardItems"].Despawn(base.transform);
        }
    }
}
