// A small working replacement of the tween library (DG.Tweening) for the members the game uses:
// each tween changes its target's value on every engine frame, after its delay, with its ease,
// loops and yoyo, From(), unscaled updates, OnComplete and kills by target; sequences run their
// tweens one after another (Append) or together (Join). A hidden MonoBehaviour kept across scene
// loads drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, InCubic, OutQuad, InBack, OutBack, OutBounce, Flash, InFlash, OutFlash }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, started, done;
        internal TweenCallback onComplete;

        internal float Span => loops < 0 || loops == int.MaxValue ? float.PositiveInfinity : delay + duration * loops;

        internal abstract void Startup();
        internal abstract void Apply(float fraction);

        /// <summary>Puts the tween at a time counted from its creation; true once it has ended.</summary>
        internal bool Goto(float time)
        {
            if (time < delay) return false;
            if (!started) { started = true; Startup(); }
            float t = time - delay;
            bool infinite = loops < 0 || loops == int.MaxValue;
            if (duration <= 0f || (!infinite && t >= duration * loops))
            {
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                return true;
            }
            int loop = (int)(t / duration);
            float fraction = (t - loop * duration) / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - fraction : fraction);
            return false;
        }

        internal void Update(float scaled, float unscaledDelta)
        {
            elapsed += unscaled ? unscaledDelta : scaled;
            if (Goto(elapsed)) Complete();
        }

        internal void Complete()
        {
            if (done) return;
            if (!float.IsInfinity(Span)) Goto(Span);
            done = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal bool TargetGone => target is UnityEngine.Object o && !o;
    }

    public class Tweener : Tween
    {
        readonly Func<float[]> getter;
        readonly Action<float[]> setter;
        float[] start, end;
        readonly bool angles;
        internal Ease ease = Ease.OutQuad;

        internal Tweener(object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration, bool angles = false)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.angles = angles;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (start != null) return;
            start = getter();
            if (angles)
                for (int i = 0; i < end.Length; i++)
                {
                    float delta = ((end[i] - start[i]) % 360f + 540f) % 360f - 180f;
                    end[i] = start[i] + delta;
                }
        }

        internal override void Apply(float fraction)
        {
            float e = Eases.Evaluate(ease, fraction);
            float[] value = new float[end.Length];
            for (int i = 0; i < value.Length; i++) value[i] = start[i] + (end[i] - start[i]) * e;
            setter(value);
        }

        /// <summary>Plays from the given value (or, relative, from the current plus it) to the current one.</summary>
        public Tweener From(bool isRelative = false)
        {
            float[] current = getter();
            float[] from = isRelative ? current.Select((v, i) => v + end[i]).ToArray() : end;
            end = current;
            start = null;
            setter(from);
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> children = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastStart, t);

        Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            children.Add((at, t));
            lastStart = at;
            duration = Math.Max(duration, at + t.Span);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float fraction)
        {
            float time = fraction * duration;
            foreach (var (at, tween) in children) tween.Goto(time - at);
        }

        public Sequence Play() => this;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // On a Sequence the ease is ignored in this stub, whereas DOTween applies SetEase to
            // the whole sequence's timeline.
            if (t is Tweener tweener) tweener.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>True: the tween runs on unscaled time, unaffected by the time scale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        public static void Init()
        {
            if (updater) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<DOTweenComponent>();
            tweens.Clear();
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t)
        {
            Init();
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        /// <summary>Kills the tweens of a target; with complete, each first jumps to its end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var killed = tweens.Where(t => ReferenceEquals(t.target, targetOrId)).ToList();
            foreach (Tween t in killed)
            {
                tweens.Remove(t);
                if (complete) t.Complete();
                t.done = true;
            }
            return killed.Count;
        }

        internal static void Update()
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.done) { tweens.Remove(t); continue; }
                if (t.TargetGone) { tweens.Remove(t); t.done = true; continue; }
                try { t.Update(Time.deltaTime, Time.unscaledDeltaTime); }
                catch (Exception e) { Debug.LogException(e); t.done = true; }
                if (t.done) tweens.Remove(t);
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    static class Eases
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                // The Flash eases here are plain curves: Flash is linear, InFlash is quadratic,
                // and OutFlash falls through to the OutQuad default. None of them has DOTween's
                // back-and-forth flashing.
                case Ease.Flash: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.InFlash: return t * t;
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1f + (Back + 1f) * (float)Math.Pow(t - 1f, 3) + Back * (float)Math.Pow(t - 1f, 2);
                case Ease.OutBounce: return Bounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        static float[] V(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] a) => new Vector3(a[0], a[1], a[2]);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, () => V(t.position), v => t.position = V(v), V(end), duration);

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.position.x }, v => t.position = new Vector3(v[0], t.position.y, t.position.z), new[] { end }, duration);

        public static Tweener DOMoveY(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.position.y }, v => t.position = new Vector3(t.position.x, v[0], t.position.z), new[] { end }, duration);

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.localPosition.x }, v => t.localPosition = new Vector3(v[0], t.localPosition.y, t.localPosition.z), new[] { end }, duration);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.localPosition.y }, v => t.localPosition = new Vector3(t.localPosition.x, v[0], t.localPosition.z), new[] { end }, duration);

        /// <summary>Moves by an offset, adding each frame's change so other moves still apply.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            float[] moved = { 0, 0, 0 };
            return new Tweener(t, () => (float[])moved.Clone(), v =>
            {
                t.position += V(v) - V(moved);
                moved = v;
            }, V(by), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, () => V(t.localScale), v => t.localScale = V(v), V(end), duration);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.localScale.x }, v => t.localScale = new Vector3(v[0], t.localScale.y, t.localScale.z), new[] { end }, duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            new Tweener(t, () => new[] { t.localScale.y }, v => t.localScale = new Vector3(t.localScale.x, v[0], t.localScale.z), new[] { end }, duration);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, () => V(t.eulerAngles), v => t.eulerAngles = V(v), V(end), duration, true);

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V(v), V(end), duration, true);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
            new Tweener(t, () => new[] { t.sizeDelta.x, t.sizeDelta.y }, v => t.sizeDelta = new Vector2(v[0], v[1]), new[] { end.x, end.y }, duration);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            new Tweener(r, () => new[] { r.color.a }, v => r.color = new Color(r.color.r, r.color.g, r.color.b, v[0]), new[] { end }, duration);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            new Tweener(g, () => new[] { g.color.a }, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v[0]), new[] { end }, duration);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            new Tweener(g, () => new[] { g.alpha }, v => g.alpha = v[0], new[] { end }, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
