// Stand-in for DOTween (DG.Tweening): the static entry points (generic tweens, kills), the clock that
// moves every tween each frame (a hidden script of the engine stand-in's player loop), DOVirtual and
// the ease curves.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Active = new List<Tween>();
        private static DOTweenComponent s_Component;

        static DOTween()
        {
            Player.Resetting += () =>
            {
                s_Active.Clear();
                s_Component = null;
            };
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, Mathf.LerpUnclamped);

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, Vector2.LerpUnclamped);

        public static TweenerCore<RectOffset, RectOffset, NoOptions> To(DOGetter<RectOffset> getter, DOSetter<RectOffset> setter, RectOffset endValue, float duration) =>
            new TweenerCore<RectOffset, RectOffset, NoOptions>(getter, setter, endValue, duration,
                v => new RectOffset(v.left, v.right, v.top, v.bottom),
                (a, b, t) => new RectOffset(
                    Mathf.RoundToInt(Mathf.LerpUnclamped(a.left, b.left, t)),
                    Mathf.RoundToInt(Mathf.LerpUnclamped(a.right, b.right, t)),
                    Mathf.RoundToInt(Mathf.LerpUnclamped(a.top, b.top, t)),
                    Mathf.RoundToInt(Mathf.LerpUnclamped(a.bottom, b.bottom, t))));

        /// <summary>A tween of a value held by nobody: the setter gets each value from start to end.</summary>
        public static TweenerCore<float, float, FloatOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            TweenerCore<float, float, FloatOptions> tween = To(() => value, x =>
            {
                value = x;
                setter(x);
            }, endValue, duration);
            tween.startValue = startValue;
            tween.hasStartValue = true;
            return tween;
        }

        /// <summary>Kills every tween; with complete, each is first sent to its end.</summary>
        public static int KillAll(bool complete = false) => Kill(s_Active.ToArray(), complete);

        internal static int Kill(IEnumerable<Tween> tweens, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static IEnumerable<Tween> TweensOf(object target) => s_Active.Where(t => t.target != null && t.target.Equals(target));

        internal static void Add(Tween tween)
        {
            s_Active.Add(tween);
            if (s_Component == null)
            {
                GameObject host = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_Component = host.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Remove(Tween tween) => s_Active.Remove(tween);

        /// <summary>One frame for every tween; a tween whose target object was destroyed is killed.</summary>
        internal static void Update()
        {
            foreach (Tween tween in s_Active.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.target is UnityEngine.Object unityObject && unityObject == null)
                {
                    tween.Kill();
                    continue;
                }
                tween.Update(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls the callback once the delay has passed.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            float value = 0f;
            return DOTween.To(() => value, x => value = x, 1f, delay).SetEase(Ease.Linear).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }

    /// <summary>The ease curves: the eased time for a time ratio t from 0 to 1.</summary>
    internal static class EaseCurve
    {
        private const float Back = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Mathf.Pow(1f - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Mathf.Pow(t, 4);
                case Ease.OutQuart: return 1f - Mathf.Pow(1f - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Mathf.Pow(t, 5);
                case Ease.OutQuint: return 1f - Mathf.Pow(1f - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic: return t < 0.5f ? (1f - OutElastic(1f - 2f * t)) / 2f : (1f + OutElastic(2f * t - 1f)) / 2f;
                case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1f - t);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : (1f + Evaluate(Ease.OutBack, 2f * t - 1f)) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return Evaluate(Ease.OutQuad, t);
            }
        }

        private static float InOut(float t, int power) =>
            t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(-2f * t + 2f, power) / 2f;

        private static float OutElastic(float t) =>
            t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden script whose Update moves the tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update();
    }
}
