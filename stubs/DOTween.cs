// Plain stand-in for the DOTween tweening library, written for this project: tweens run once per frame from the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, while DOTween offers many more; any ease not listed cannot be
    /// named with this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        InCubic,
        OutQuad,
        OutBack,
        InBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        /// <summary>
        /// Fast is the only rotate mode here, while DOTween also has modes that turn beyond 360
        /// degrees or add to the current axes.
        /// </summary>
        Fast
    }

    /// <summary>
    /// Tweens here have no Play, Pause, Restart or Kill calls of their own, which DOTween provides.
    /// A tween starts by itself on the next frame and stops only through DOKill, by reaching its
    /// end, or when its Unity target is destroyed.
    /// </summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Delay;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopKind = LoopType.Restart;
        internal bool Unscaled;
        internal TweenCallback UpdateCallback;
        internal TweenCallback CompleteCallback;
        internal bool Killed;
        internal bool Started;
        internal float Elapsed;

        // Reads the start value.
        internal abstract void Begin();

        // Sets the value at an eased fraction (0 = start, 1 = end; may overshoot).
        internal abstract void Apply(float fraction);

        // Sets the exact final value.
        internal abstract void Finish(bool atStart);
    }

    public abstract class Tweener : Tween
    {
        public Tweener SetEase(Ease ease)
        {
            EaseType = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            Delay = delay;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            Loops = loops;
            LoopKind = loopType;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            Unscaled = isIndependentUpdate;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            CompleteCallback = action;
            return this;
        }

        public Tweener OnUpdate(TweenCallback action)
        {
            UpdateCallback = action;
            return this;
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, T> _pathEnd;
        private readonly T _end;
        private T _start;
        private T _pathTarget;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> pathEnd = null)
        {
            Target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            Duration = duration;
            _lerp = lerp;
            _pathEnd = pathEnd;
        }

        internal override void Begin()
        {
            _start = _getter();
            _pathTarget = _pathEnd != null ? _pathEnd(_start, _end) : _end;
        }

        internal override void Apply(float fraction)
        {
            _setter(_lerp(_start, _pathTarget, fraction));
        }

        internal override void Finish(bool atStart)
        {
            _setter(atStart ? _start : _end);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.TweenUpdate += Update;
            Engine.Resetting += Clear;
        }

        internal static Tweener Add<T>(object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> pathEnd = null)
        {
            var tween = new ValueTweener<T>(target, getter, setter, end, duration, lerp, pathEnd);
            Tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target)
        {
            int count = 0;
            for (int i = Tweens.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(Tweens[i].Target, target))
                {
                    Tweens[i].Killed = true;
                    Tweens.RemoveAt(i);
                    count++;
                }
            }
            return count;
        }

        private static void Remove(Tween tween)
        {
            tween.Killed = true;
            Tweens.Remove(tween);
        }

        private static void Clear()
        {
            foreach (var tween in Tweens)
            {
                tween.Killed = true;
            }
            Tweens.Clear();
        }

        private static void Update()
        {
            if (Tweens.Count == 0)
            {
                return;
            }
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.Killed)
                {
                    continue;
                }
                if (tween.Target is UnityEngine.Object unityObject && unityObject == null)
                {
                    Remove(tween);
                    continue;
                }
                Step(tween, tween.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        private static void Step(Tween tween, float dt)
        {
            tween.Elapsed += dt;
            if (!tween.Started)
            {
                if (tween.Elapsed < tween.Delay)
                {
                    return;
                }
                tween.Started = true;
                tween.Begin();
            }
            float position = tween.Elapsed - tween.Delay;
            bool finite = tween.Loops >= 0;
            int loops = Math.Max(tween.Loops, 1);
            if (tween.Duration <= 0f || (finite && position >= tween.Duration * loops))
            {
                Remove(tween);
                tween.Finish(tween.LoopKind == LoopType.Yoyo && loops % 2 == 0);
                tween.UpdateCallback?.Invoke();
                tween.CompleteCallback?.Invoke();
                return;
            }
            int loopIndex = (int)Math.Floor(position / tween.Duration);
            float fraction = (position - loopIndex * tween.Duration) / tween.Duration;
            if (tween.LoopKind == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            tween.Apply(Evaluate(tween.EaseType, fraction));
            tween.UpdateCallback?.Invoke();
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                default:
                    return -t * (t - 2f);
            }
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 LerpVector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t,
                a.a + (b.a - a.a) * t);
        }

        // Moves each angle of the end by whole turns so that every axis takes the short way round.
        internal static Vector3 ShortestAngles(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + ShortestDelta(start.x, end.x), start.y + ShortestDelta(start.y, end.y),
                start.z + ShortestDelta(start.z, end.z));
        }

        private static float ShortestDelta(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenManager.Add(target, () => target.alpha, v => target.alpha = v, endValue, duration,
                TweenManager.LerpFloat);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.Add(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, TweenManager.LerpVector2);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return TweenManager.Add(target, () => target.anchoredPosition.y, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = v;
                target.anchoredPosition = p;
            }, endValue, duration, TweenManager.LerpFloat);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.Add(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration,
                TweenManager.LerpVector2);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return TweenManager.Add(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                TweenManager.LerpVector3, TweenManager.ShortestAngles);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration,
                TweenManager.LerpVector3);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(target, () => target.position, v => target.position = v, endValue, duration,
                TweenManager.LerpVector3);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return TweenManager.Add(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = v;
                target.position = p;
            }, endValue, duration, TweenManager.LerpFloat);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Add(target, () => target.color, v => target.color = v, endValue, duration,
                TweenManager.LerpColor);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenManager.Add(target, () => target.color, v => target.color = v, endValue, duration,
                TweenManager.LerpColor);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return TweenManager.Add(target, () => target.color, v => target.color = v, endValue, duration,
                TweenManager.LerpColor);
        }

        /// <summary>
        /// Takes no complete argument, unlike DOTween's DOKill. A killed tween here stops where it
        /// is, and its OnComplete never runs.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return TweenManager.Kill(target);
        }

        public static int DOKill(this Material target)
        {
            return TweenManager.Kill(target);
        }
    }
}
