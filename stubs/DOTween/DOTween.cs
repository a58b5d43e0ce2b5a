// Stand-in for DOTween (Demigiant's tween library): tweens run on the engine's player loop (no engine here).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutCirc, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, OutElastic }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public delegate void TweenCallback();

    // Values are held as float arrays (1 to 4 components); curve replaces the straight line (shake, jump, path).
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, pos;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// OutQuad is the default ease, as in DOTween.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool relative, speedBased, started, killed, unscaled, fresh = true;
        internal TweenCallback onStart, onComplete;
        internal Func<float[]> get;
        internal Action<float[]> set;
        internal float[] endValue, a, b;
        internal Func<float[], float[], float, float[]> curve;
        internal Action<Tween> onBegin;

        internal void Tick(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (fresh) { fresh = false; dt = 0; }
            if (!started) { delay -= dt; if (delay > 1e-4f) return; dt = Math.Max(0, -delay); Begin(); if (killed) return; }
            pos += dt;
            if (duration <= 0 || (loops >= 0 && pos >= duration * loops - 1e-4f)) { Complete(); return; }
            int loop = (int)(pos / duration);
            Apply(loop, (pos - loop * duration) / duration);
        }

        void Begin()
        {
            started = true;
            a = get();
            b = (float[])endValue.Clone();
            if (relative) for (int i = 0; i < b.Length; i++) b[i] += a[i];
            onBegin?.Invoke(this);
            if (speedBased)
            {
                float d = 0;
                for (int i = 0; i < a.Length; i++) d += (b[i] - a[i]) * (b[i] - a[i]);
                duration = duration > 0 ? (float)Math.Sqrt(d) / duration : 0;
            }
            DOTween.Call(onStart);
        }

        internal void Complete()
        {
            if (killed) return;
            if (!started) Begin();
            killed = true;
            Apply((loops < 0 ? 1 : loops) - 1, 1);
            DOTween.Call(onComplete);
        }

        void Apply(int loop, float frac)
        {
            float p = Eased(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac);
            if (curve != null) { set(curve(a, b, p)); return; }
            if (loopType == LoopType.Incremental) p += loop;
            float[] v = new float[a.Length];
            for (int i = 0; i < v.Length; i++) v[i] = a[i] + (b[i] - a[i]) * p;
            set(v);
        }

        /// <summary>
        /// Only the three sine eases and OutQuad are shaped here. Every other Ease value, such as
        /// OutBack, OutBounce or OutElastic, returns t unchanged and so runs linearly in this stub,
        /// unlike DOTween, which applies each named curve.
        /// </summary>
        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                default: return t;
            }
        }
    }

    public class Tweener : Tween { internal Tweener() { } }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { EngineLoop.AfterUpdate += Update; }

        static void Update()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween t = tweens[i];
                if (t.killed) continue;
                try { t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Call(TweenCallback c)
        {
            try { c?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static T Add<T>(T t, object target, Func<float[]> get, Action<float[]> set, float[] end, float duration) where T : Tween
        {
            t.target = target; t.get = get; t.set = set; t.endValue = end; t.duration = duration;
            tweens.Add(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float, float, FloatOptions>(), null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new Tweener(), null, () => { Vector2 v = getter(); return new[] { v.x, v.y }; }, v => setter(new Vector2(v[0], v[1])), new[] { endValue.x, endValue.y }, duration);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => Add(new Tweener(), null, () => new[] { getter().a }, v => { Color c = getter(); setter(new Color(c.r, c.g, c.b, v[0])); }, new[] { endValue }, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, targetOrId)) { n++; t.Kill(complete); }
            return n;
        }

        public static bool IsTweening(object targetOrId)
            => targetOrId != null && tweens.Exists(t => !t.killed && ReferenceEquals(t.target, targetOrId));

        /// <summary>
        /// Does nothing in this stub. DOTween uses these values to size its tween pools.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener t = DOTween.Add(new Tweener(), null, () => new float[0], v => { }, new float[0], 0);
            t.delay = delay; t.unscaled = ignoreTimeScale; t.onComplete = callback;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Complete(); else t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path { }
}
