// Stand-in for DOTween (DG.Tweening): tweens from the current value to the target over the
// duration, eased, advanced once a frame by the engine stand-in; OnComplete is called after the
// last step, and a tween dies with its target or when killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InBounce, OutBounce }

    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static Tweener To(UnityEngine.Object target, Action<float> apply, float duration)
        {
            if (!hooked)
            {
                hooked = true;
                // Tweens advance after every LateUpdate here, whereas DOTween advances its default
                // tweens during Update.
                EngineHost.FrameEnd += Update;
            }
            var t = new Tweener { target = target, apply = apply, duration = duration };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(UnityEngine.Object target) => tweens.RemoveAll(t => t.target == target);

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply(Evaluate(t.ease, k));
                if (k >= 1)
                {
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }

        static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InBounce: return 1 - Evaluate(Ease.OutBounce, 1 - k);
                case Ease.OutBounce:
                    if (k < 1 / 2.75f) return 7.5625f * k * k;
                    if (k < 2 / 2.75f) { k -= 1.5f / 2.75f; return 7.5625f * k * k + 0.75f; }
                    if (k < 2.5f / 2.75f) { k -= 2.25f / 2.75f; return 7.5625f * k * k + 0.9375f; }
                    k -= 2.625f / 2.75f;
                    return 7.5625f * k * k + 0.984375f;
                default: return 1 - (1 - k) * (1 - k);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            // The start value is read when the tween is created, while DOTween reads it when the
            // tween starts playing.
            Vector3 start = target.localScale;
            return DOTween.To(target, k => target.localScale = start + (endValue - start) * k, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.x;
            return DOTween.To(target, k => target.anchoredPosition = new Vector2(start + (endValue - start) * k, target.anchoredPosition.y), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.y;
            return DOTween.To(target, k => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * k), duration);
        }

        /// <summary>Stops the target's tweens where they are, without their OnComplete.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.To(target, k => target.alpha = start + (endValue - start) * k, duration);
        }
    }
}
