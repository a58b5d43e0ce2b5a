/*
 * Shows a number on a TextMeshPro label and tweens it from its current value to the latest value
 * given to SetValue. SetValue starts a DOTween on CurrentValue, and FixedUpdate copies the rounded
 * CurrentValue to the label while the tween runs.
 */
namespace TWD.UI
{
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using TMPro;
    using UnityEngine;

    public class AnimatedValue : MonoBehaviour
    {
        public TextMeshProUGUI label;
        [Header("Runtime")]
        public float Value;
        public float AnimTime = 1f;
        public Ease Easing = Ease.OutSine;
        public float CurrentValue;
        public Tweener AnimationTweener;
        public bool Started;

        private void Start()
        {
        }

        private void FixedUpdate()
        {
            // Rounds to the nearest integer, so 12.6 shows as 13.
            this.label.text = Mathf.RoundToInt(this.CurrentValue).ToString();
        }

        public void SetValue(float _Value)
        {
            // On the first call CurrentValue jumps to the serialized Value, so the first change
            // animates from the inspector value.
            if (!this.Started)
            {
                this.CurrentValue = this.Value;
                this.Started = true;
            }
            if (this.Value != _Value)
            {
                this.Value = _Value;
                // The running tween is stopped before a new one starts, so two tweens never write
                // CurrentValue at once.
                this.AnimationTweener.Kill(false);
                if (this.CurrentValue != this.Value)
                {
                    this.AnimationTweener = DOTween.To(getter, setter, this.Value, this.AnimTime).SetEase<TweenerCore<float, float, FloatOptions>>(this.Easing);
                }
            }
            this.label.text = Mathf.RoundToInt(this.CurrentValue).ToString();

            float getter() => this.CurrentValue;
            void setter(float x) => this.CurrentValue = x;
        }
    }
}
