// Stand-in for DOTween (DG.Tweening): the settings chained on a tween (ease, delay, loops, callbacks,
// From) and the controls called on a tween (Kill, Complete, IsActive...).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Plays the tween that many times (-1: forever), restarting or going back and forth.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>With isIndependentUpdate, the tween runs on the unscaled clock (on even when Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        /// <summary>Starts the tween from the given value instead of the target's current one (set on the
        /// target at once with setImmediately).</summary>
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true)
            where TPlugOptions : struct
        {
            t.startValue = fromValue;
            t.hasStartValue = true;
            if (setImmediately)
            {
                t.Apply(0f);
            }
            return t;
        }

        /// <summary>A vector tween started from the same value on each axis.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, float fromValue, bool setImmediately = true) =>
            t.From(new Vector3(fromValue, fromValue, fromValue), setImmediately);
    }

    public static class TweenExtensions
    {
        /// <summary>True until the tween is killed.</summary>
        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsPlaying(this Tween t) => t.IsActive() && t.isPlaying;

        /// <summary>Sends the tween to its end value and calls OnComplete.</summary>
        public static void Complete(this Tween t) => t.Complete(false);

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
            {
                t.GoToEnd();
            }
        }

        /// <summary>Stops the tween for good (sent to its end first with complete) and calls OnKill.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.GoToEnd();
            }
            t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.IsActive())
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.IsActive() && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }
    }
}
