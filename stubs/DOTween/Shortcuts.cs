// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade...) on engine types (no engine here).
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] f) => new Vector3(f[0], f[1], f[2]);
        static Tweener Do(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
            => DOTween.Add(new Tweener(), target, get, set, end, duration);
        static Tweener Do(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Do(target, () => A(get()), v => set(V(v)), A(end), duration);
        static Tweener Axis(Transform t, bool local, int axis, float end, float duration)
            => Do(t, () => new[] { A(local ? t.localPosition : t.position)[axis] }, v =>
            {
                float[] p = A(local ? t.localPosition : t.position);
                p[axis] = v[0];
                if (local) t.localPosition = V(p); else t.position = V(p);
            }, new[] { end }, duration);
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Tweener tw = Do(t, () => local ? t.localEulerAngles : t.eulerAngles, v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }, end, duration);
            if (mode == RotateMode.Fast)
                tw.onBegin = x => { for (int i = 0; i < 3; i++) x.b[i] = x.a[i] + (((x.b[i] - x.a[i]) % 360 + 540) % 360 - 180); };
            return tw;
        }
        static Tweener Shake(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 strength, float duration, int vibrato)
        {
            Tweener tw = Do(target, get, set, strength, duration);
            tw.curve = (a, s, p) =>
            {
                float w = (float)Math.Sin(p * vibrato * Math.PI) * (1 - p);
                return new[] { a[0] + s[0] * w, a[1] + s[1] * w, a[2] + s[2] * w };
            };
            return tw;
        }
        static float Alpha(Color c) => c.a;
        static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is true; the same holds for every shortcut here that takes it.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Do(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, false, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, false, 1, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Do(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, true, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, true, 1, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Do(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, true, endValue, duration, mode);

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Tweener tw = Do(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
            tw.curve = (a, b, p) =>
            {
                float h = jumpPower * Math.Abs((float)Math.Sin(p * numJumps * Math.PI));
                return new[] { a[0] + (b[0] - a[0]) * p, a[1] + (b[1] - a[1]) * p + h, a[2] + (b[2] - a[2]) * p };
            };
            return tw;
        }

        /// <summary>
        /// randomness is ignored and the shake always dies away along a fixed sine, whereas DOTween
        /// shakes in random directions within randomness degrees and keeps full strength when
        /// fadeOut is false.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Shake(t, () => t.position, v => t.position = v, new Vector3(strength, strength, 0), duration, vibrato);
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, strength, duration, vibrato);
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Shake(t, () => t.localScale, v => t.localScale = v, new Vector3(strength, strength, strength), duration, vibrato);

        // The path is followed as straight segments through the waypoints, at even speed.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path
            // stays straight here, while DOTween curves it through the waypoints.
            var tw = DOTween.Add(new TweenerCore<Vector3, Path, PathOptions>(), t, () => A(t.position), v => t.position = V(v), A(path.Length > 0 ? path[path.Length - 1] : t.position), duration);
            tw.curve = (a, b, p) =>
            {
                Vector3[] pts = new Vector3[path.Length + 1];
                pts[0] = V(a);
                Array.Copy(path, 0, pts, 1, path.Length);
                float total = 0;
                for (int i = 1; i < pts.Length; i++) total += Vector3.Distance(pts[i - 1], pts[i]);
                float d = p * total;
                for (int i = 1; i < pts.Length; i++)
                {
                    float seg = Vector3.Distance(pts[i - 1], pts[i]);
                    if (d <= seg && seg > 0) return A(Vector3.Lerp(pts[i - 1], pts[i], d / seg));
                    d -= seg;
                }
                return A(pts[pts.Length - 1]);
            };
            return tw;
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => Do(t, () => new[] { t.anchoredPosition.x, t.anchoredPosition.y }, v => t.anchoredPosition = new Vector2(v[0], v[1]), new[] { endValue.x, endValue.y }, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => Do(t, () => new[] { t.anchoredPosition.y }, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v[0]), new[] { endValue }, duration);

        public static Tweener DOFade(this CanvasGroup t, float endValue, float duration)
            => Do(t, () => new[] { t.alpha }, v => t.alpha = v[0], new[] { endValue }, duration);
        public static Tweener DOFade(this Image t, float endValue, float duration)
            => Do(t, () => new[] { Alpha(t.color) }, v => t.color = WithAlpha(t.color, v[0]), new[] { endValue }, duration);
        public static Tweener DOFade(this SpriteRenderer t, float endValue, float duration)
            => Do(t, () => new[] { Alpha(t.color) }, v => t.color = WithAlpha(t.color, v[0]), new[] { endValue }, duration);
        public static Tweener DOFade(this TMP_Text t, float endValue, float duration)
            => Do(t, () => new[] { Alpha(t.color) }, v => t.color = WithAlpha(t.color, v[0]), new[] { endValue }, duration);
        public static Tweener DOColor(this SpriteRenderer t, Color endValue, float duration)
            => Do(t, () => new[] { t.color.r, t.color.g, t.color.b, t.color.a }, v => t.color = new Color(v[0], v[1], v[2], v[3]), new[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
