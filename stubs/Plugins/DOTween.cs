// Stand-in for DOTween (Demigiant; DG.Tweening, .Core, .Plugins.Options) and its DOTweenModuleUI.
// Tweens interpolate for real; the engine ticks them once a frame through DOTween.Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options { public struct VectorOptions { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InQuad, OutQuad, OutExpo, OutElastic }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public float timeScale = 1;
        public bool active { get; internal set; } = true;
        public bool playedOnce { get; internal set; }
        public float position { get; internal set; } // elapsed time within the current loop
        internal float duration;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal bool playing = true, started, complete, independent; // independent: same dt here
        internal UnityEngine.Object target; // shortcut tweens: killed quietly once it is destroyed
        internal Sequence owner;

        internal Tween() { DOTween.tweens.Add(this); }
        internal virtual void Startup() { }
        internal virtual void Apply(float eased) { }

        internal bool Try(Action a)
        {
            try { a(); return true; }
            catch (Exception e) { Debug.LogWarning("DOTween: tween killed after an exception: " + e.Message); Kill(); return false; }
        }

        void Render()
        {
            float p = duration > 0 ? position / duration : 1;
            Apply(DOTween.Evaluate(ease, loopType == LoopType.Yoyo && done % 2 == 1 ? 1 - p : p));
        }

        // Advances by dt (before timeScale), or to the end; returns the unused time once complete, else -1.
        internal virtual float Step(float dt, bool toEnd = false)
        {
            if (!active || complete) return 0;
            if (target is not null && target == null) { Kill(); return 0; }
            float left = -1;
            Try(() =>
            {
                if (!started) { started = true; Startup(); }
                if (!playedOnce) { playedOnce = true; onStart?.Invoke(); }
                position = toEnd ? float.MaxValue : position + dt * timeScale;
                while (position >= duration)
                {
                    if (loops >= 0 && done + 1 >= loops) break;
                    if (duration <= 0) { if (loops < 0) { Render(); return; } done = loops - 1; break; }
                    position -= duration; done++;
                }
                if (position < duration) { Render(); return; }
                left = timeScale > 0 ? (position - duration) / timeScale : 0;
                position = duration; Render();
                done = Math.Max(loops, 1); complete = true;
                onComplete?.Invoke();
                if (owner == null && complete) Kill();
            });
            return active || complete ? left : 0;
        }

        internal virtual void Rewind() { position = 0; done = 0; complete = false; if (started) Render(); }

        internal virtual void Kill() { active = playing = false; DOTween.tweens.Remove(this); }
    }

    public abstract class Tweener : Tween { }

    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> get; readonly DOSetter<T> set; readonly Func<T, float, T> at; T start;
        internal ValueTweener(DOGetter<T> get, DOSetter<T> set, Func<T, float, T> at, float duration, UnityEngine.Object target = null)
        { this.get = get; this.set = set; this.at = at; this.duration = duration; this.target = target; }
        internal override void Startup() => start = get();
        internal override void Apply(float eased) => set(at(start, eased));
    }

    // Plays its appended tweens one after the other (loops are not supported on the sequence itself).
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int cur;
        internal Sequence() { ease = Ease.Linear; }

        internal override float Step(float dt, bool toEnd = false)
        {
            if (!active || complete) return 0;
            started = true;
            if (!playedOnce) { playedOnce = true; if (!Try(() => onStart?.Invoke())) return 0; }
            dt *= timeScale; position += dt;
            for (; cur < items.Count; cur++) { float left = items[cur].Step(dt, toEnd); if (left < 0) return -1; dt = left; }
            position = duration; done = 1; complete = true; Try(() => onComplete?.Invoke());
            if (owner == null && complete) Kill();
            return dt;
        }

        internal override void Rewind() { for (int i = items.Count - 1; i >= 0; i--) items[i].Rewind(); cur = 0; position = done = 0; complete = false; }
        internal override void Kill() { base.Kill(); foreach (var t in items) t.Kill(); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new ValueTweener<float>(getter, setter, (a, e) => a + (endValue - a) * e, duration);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => new ValueTweener<Vector2>(getter, setter, (a, e) => a + (endValue - a) * e, duration);
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => new ValueTweener<Color>(getter, setter, (c, e) => new Color(c.r, c.g, c.b, c.a + (endValue - c.a) * e), duration);
        public static Sequence Sequence() => new Sequence();

        // Kills every tween (completing it first if asked); returns how many were killed.
        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            tweens.Clear();
            return all.Length;
        }

        // Called by the engine once a frame; tweens created during it start next frame.
        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray()) if (t.active && t.playing && t.owner == null) t.Step(deltaTime);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutElastic: return t <= 0 || t >= 1 ? (t <= 0 ? 0 : 1) : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default: return -t * (t - 2); // OutQuad
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v,
                (a, e) => a + (new Vector3(endValue, endValue, endValue) - a) * e, duration, target);
        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the tweened
        /// value to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, true, endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, false, endValue, duration);
        static Tweener Move(Transform t, bool x, float end, float duration) => new ValueTweener<float>(() => x ? t.position.x : t.position.y,
            v => { var p = t.position; if (x) p.x = v; else p.y = v; t.position = p; }, (a, e) => a + (end - a) * e, duration, t);

        // Scale jitters around its start (vibrato moves a second, each in a random direction) and ends on it.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var rnd = new System.Random(); var dirs = new Dictionary<int, Vector3>();
            int n = Math.Max(1, (int)Math.Round(vibrato * duration));
            float spread = Mathf.Clamp01(randomness / 180f);
            float R() => 1 - spread * (float)rnd.NextDouble();
            return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v, (a, p) =>
            {
                if (p >= 1) return a;
                int k = Math.Min((int)(p * n), n - 1);
                if (!dirs.TryGetValue(k, out var d)) dirs[k] = d = new Vector3(R(), R(), R()) * (k % 2 == 0 ? 1 : -1);
                return a + d * (strength * (fadeOut ? 1 - p : 1) * (float)Math.Sin((p * n - k) * Math.PI));
            }, duration, target) { ease = Ease.Linear };
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// snapping is ignored here as well, whereas DOTween rounds the anchored position when it
        /// is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => new ValueTweener<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v,
                (a, e) => a + (endValue - a) * e, duration, target);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.loops >= 0) t.Step(0, true);
            t.Kill();
        }
        /// <summary>
        /// This stub's Rewind keeps the tween playing or paused as it was, unlike DOTween, whose
        /// Rewind also pauses the tween.
        /// </summary>
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null && t.active) t.Try(t.Rewind); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = true; return t; }
        /// <summary>
        /// changeDelayTo is ignored in this stub, which has no delays. DOTween sets the tween's
        /// start delay to this value when it is zero or more.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active) return;
            if (!t.started && !(t is Sequence)) { t.started = true; if (!t.Try(t.Startup)) return; }
            if (t.Try(t.Rewind)) t.playing = true;
        }
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;
        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.done;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing && !t.complete;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t?.loopType ?? LoopType.Restart);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops < 0 ? -1 : Math.Max(loops, 1); t.loopType = loopType; }
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.independent = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        // Nests t at the end of s: t stops updating on its own and plays after the earlier ones.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null || !t.active || t == s || t.owner != null || s.started) return s;
            t.owner = s; t.playing = true;
            DOTween.tweens.Remove(t);
            if (t.loops < 0) t.loops = 1;
            s.items.Add(t);
            s.duration += t.duration * t.loops;
            return s;
        }
    }
}
