// Stand-in for the DOTween tween library (DG.Tweening): a small tween engine ticked by the engine's
// frame, with only the calls that the game makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        OutElastic,
        InOutBack
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool ignoreTimeScale;
        internal bool playing = true;
        internal bool killed;
        internal bool started;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal abstract void Startup();

        internal abstract void Apply(int loop, float t);

        public void Kill(bool complete = false)
        {
            if (complete && !killed && loops >= 0)
            {
                elapsedDelay = delay;
                Advance(FullDuration);
            }
            killed = true;
        }

        internal void Update(float dt)
        {
            if (!started)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
            }
            Advance(dt);
        }

        private void Advance(float dt)
        {
            if (!started && Begin())
            {
                return;
            }
            position = Math.Min(position + dt, FullDuration);
            bool done = Sample(position, out int loop, out float t);
            Apply(loop, t);
            onUpdate?.Invoke();
            int reached = done ? loops : loop;
            while (completedLoops < reached && !killed)
            {
                completedLoops++;
                onStepComplete?.Invoke();
            }
            if (done && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Reads the start values and fires OnStart; true when OnStart killed the tween.
        /// </summary>
        private bool Begin()
        {
            started = true;
            Startup();
            onStart?.Invoke();
            return killed;
        }

        private bool Sample(float pos, out int loop, out float t)
        {
            bool done = pos >= FullDuration;
            if (done || duration <= 0)
            {
                loop = Math.Max(loops, 1) - 1;
                t = 1;
                return done || loops >= 0;
            }
            loop = (int)(pos / duration);
            t = (pos - loop * duration) / duration;
            return false;
        }

        /// <summary>
        /// Moves a tween inside a sequence to pos (its delay included), without ending it.
        /// </summary>
        internal void Goto(float pos)
        {
            if (!started && (pos < delay || Begin()))
            {
                return;
            }
            Sample(Math.Max(0, pos - delay), out int loop, out float t);
            Apply(loop, t);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default:
                    const float s = 1.70158f * 1.525f;
                    t *= 2;
                    return t < 1 ? 0.5f * t * t * ((s + 1) * t - s) : 0.5f * ((t - 2) * (t - 2) * ((s + 1) * (t - 2) + s) + 2);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 endValue;
        internal Vector3 startValue;
        internal Vector3 changeValue;
        internal RotateMode? rotateMode;

        internal override void Startup()
        {
            startValue = getter();
            changeValue = isRelative ? endValue : endValue - startValue;
            if (rotateMode == RotateMode.Fast && !isRelative)
            {
                changeValue.z = (changeValue.z % 360 + 540) % 360 - 180;
            }
        }

        internal override void Apply(int loop, float t)
        {
            float k = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t;
            Vector3 from = loopType == LoopType.Incremental ? startValue + changeValue * loop : startValue;
            setter(from + changeValue * Evaluate(ease, k));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> offsets = new List<float>();

        internal override bool TargetGone { get { return children.Any(c => c.TargetGone); } }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            offsets.Add(duration);
            children.Add(t);
            duration += t.delay + t.FullDuration;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(int loop, float t)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            // The sequence's own ease is never applied here, so SetEase on a Sequence has no
            // effect and it always runs linearly; DOTween eases a whole Sequence's timeline when
            // SetEase is called on it.
            float local = (backwards ? 1 - t : t) * duration;
            IEnumerable<int> order = Enumerable.Range(0, children.Count);
            foreach (int i in backwards ? order.Reverse() : order)
            {
                Tween child = children[i];
                if (local >= offsets[i] || child.started)
                {
                    child.Goto(Math.Min(Math.Max(local - offsets[i], 0), child.delay + child.FullDuration));
                }
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            tweens.Add(s);
            return s;
        }

        internal static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(t);
            return t;
        }

        public static void PauseAll()
        {
            tweens.ForEach(t => t.playing = false);
        }

        public static void PlayAll()
        {
            tweens.ForEach(t => t.playing = true);
        }

        public static void KillAll(bool complete = false)
        {
            tweens.ToList().ForEach(t => t.Kill(complete));
        }

        internal static void Kill(object target, bool complete)
        {
            tweens.Where(t => ReferenceEquals(t.target, target)).ToList().ForEach(t => t.Kill(complete));
        }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToList())
            {
                t.killed |= t.TargetGone;
                if (!t.killed && t.playing)
                {
                    Engine.Guard(() => t.Update(t.ignoreTimeScale ? unscaledDeltaTime : deltaTime));
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Reset()
        {
            tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(null, () => new Vector3(value, 0, 0), v => onVirtualUpdate(value = v.x), new Vector3(to, 0, 0), duration);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener t = DOTween.To(null, () => Vector3.zero, v => { }, Vector3.zero, delay);
            t.ignoreTimeScale = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.ignoreTimeScale = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Only the z angle reaches the transform, and x and y are set to 0; DOTween's DORotate
            // tweens all three Euler angles.
            Tweener tween = DOTween.To(t, () => t.eulerAngles, v => t.eulerAngles = new Vector3(0, 0, v.z), endValue, duration);
            tween.rotateMode = mode;
            return tween;
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // As with DORotate here, x and y of the local Euler angles become 0; DOTween's
            // DOLocalRotate tweens all three.
            Tweener tween = DOTween.To(t, () => new Vector3(0, 0, Transform.Normalize(t.localEulerAngles.z)), v => t.localEulerAngles = new Vector3(0, 0, v.z), endValue, duration);
            tween.rotateMode = mode;
            return tween;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.To(r, () => new Vector3(r.color.a, 0, 0), v => r.color = new Color(r.color.r, r.color.g, r.color.b, v.x), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.To(g, () => new Vector3(g.color.a, 0, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return DOTween.To(g, () => new Vector3(g.alpha, 0, 0), v => g.alpha = v.x, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
        {
            return DOTween.To(i, () => new Vector3(i.fillAmount, 0, 0), v => i.fillAmount = v.x, new Vector3(endValue, 0, 0), duration);
        }

        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }

        public static void DOPlay(this Component target)
        {
            DOTween.tweens.Where(t => ReferenceEquals(t.target, target)).ToList().ForEach(t => t.playing = true);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Only the namespace is used (the files' usings).
    /// </summary>
    public struct FloatOptions
    {
    }
}
