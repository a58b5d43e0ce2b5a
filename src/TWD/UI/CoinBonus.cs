/*
 * Awards coins and plays a pooled pop-up that flies to the coin label of the level interface.
 * Spawn adds the coins to the saved gold and the level statistics at once, then starts the Animate
 * coroutine on Main.main. Animate waits out the delay, pops the label in and hands off to
 * MoveToInterface, whose final tween calls Some. Some plays the sound, subtracts the coins from
 * CoinsAnimating, pulses the coin label and despawns the pop-up, so CoinsAnimating counts the
 * coins whose pop-up is still in flight.
 */
namespace TWD.UI
{
    using System;
    using System.Collections;
    using DarkTonic.MasterAudio;
    using DG.Tweening;
    using PathologicalGames;
    using TMPro;
    using UnityEngine;

    public class CoinBonus : MonoBehaviour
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
            // Restores full alpha on a reused pooled instance.
            this.label.color = new Color(this.label.color.r, this.label.color.g, this.label.color.b, 1f);
        }

        public static void Spawn(float _coin, Vector3 _position, float Delay = 0f, GameObject getPositionFrom = null)
        {
            CoinBonus bonus = PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity, null).GetComponent<CoinBonus>();
            Main.main.StartCoroutine(bonus.Animate(_coin, Delay, getPositionFrom));
            // Gold and statistics are credited here, before any animation plays. The cast
            // truncates, so 2.9 coins adds 2.
            Main.main.Player.SaveData.Gold += (int)_coin;
            Board.board.Statistics.Coins += (int)_coin;
            Board.board.Statistics.CoinsAnimating += (int)_coin;
        }

        private IEnumerator Animate(float coins, float Delay = 0f, GameObject getPositionFrom = null)
        {
            Vector3 customPos = base.transform.position;
            bool customPosition = getPositionFrom != null;
            if (customPosition)
            {
                customPos = getPositionFrom.transform.position;
            }
            base.transform.localScale = Vector3.one;
            // With no getPositionFrom the pop-up stays at the spawn position.
            base.transform.position = customPos;
            // Scale zero keeps the pop-up hidden during the delay.
            base.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(Delay);
            if (customPosition)
            {
                base.transform.position = customPos;
            }
            base.transform.localScale = Vector3.one;
            // The text starts transparent, and MoveToInterface fades it in.
            this.label.color = new Color(this.label.color.r, this.label.color.g, this.label.color.b, 0f);
            this.Coins = coins;
            this.label.text = coins.ToString();
            base.transform.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(MoveToInterface);
            yield break;
        }

        public void MoveToInterface()
        {
            // One random factor from 1 to 1.5 stretches every timing. For example, 1.2 gives a 1.2
            // s flight and a final shrink that starts at 0.7 s and ends at 1.2 s, in step with the
            // move.
            float Randomizer = UnityEngine.Random.Range(1f, 1.5f);
            DOTween.ToAlpha(() => label.color, x => label.color = x, 1, 0.3f);
            base.transform.DOLocalMoveY(20f + (Randomizer * 50f), Randomizer * 1f, false).SetRelative<Tweener>();
            base.transform.DOMove(LevelInterface.instance.labelCoin.transform.position.Translate(-50, 0, 0), Randomizer * 1f, false).SetEase<Tweener>(Ease.InBack);
            base.transform.DOScale(Vector3.one * 0.75f, 0.5f * Randomizer).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.1f * Randomizer);
            base.transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase<Tweener>(Ease.InBack).SetDelay<Tweener>((1f * Randomizer) - 0.5f).OnComplete(new TweenCallback(Some));
        }

        private void OnDisable()
        {
        }

        private void Some()
        {
            MasterAudio.PlaySound("sfx-coins", 1f, null, 0f, null, null, false, false);
            // Subtracts the same truncated amount that Spawn added, so CoinsAnimating goes back to
            // its earlier value.
            Board.board.Statistics.CoinsAnimating -= (int)this.Coins;
            // Any running tween on the coin label is completed first, so overlapping pulses do not
            // leave it at an in-between scale.
            LevelInterface.instance.labelCoin.transform.DOKill(true);
            LevelInterface.instance.labelCoin.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetLoops<Tweener>(2, LoopType.Yoyo).SetEase<Tweener>(Ease.OutBack);
            PoolManager.Pools["BoardItems"].Despawn(base.transform);
        }
    }
}
