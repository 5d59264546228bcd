// Stand-in for DOTween (DG.Tweening): the tweens. A tween waits its delay, reads its start value,
// then moves its value to the end over its duration (eased, looped) as the frames go by, calling
// back as it starts, updates, completes and is killed (on completing).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public float timeScale = 1f;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        private bool startupDone;
        private bool startCalled;
        private float elapsedDelay;
        private float position;
        private int completedLoops;

        /// <summary>Reads the start value from the target (once, when the delay is over).</summary>
        internal abstract void Startup();

        /// <summary>Sets the target to the value at the eased time t (0: start, 1: end).</summary>
        internal abstract void Apply(float t);

        /// <summary>One frame's time for this tween.</summary>
        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            deltaTime *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
            }
            EnsureStarted();
            position += deltaTime;
            while (active && position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops || duration <= 0f)
                {
                    completedLoops = Math.Max(loops, completedLoops + 1);
                    position = duration;
                    Finish();
                    return;
                }
                completedLoops++;
                position -= duration;
            }
            if (active)
            {
                ApplyAt(position / duration, completedLoops);
                onUpdate?.Invoke();
            }
        }

        /// <summary>Sends the tween to its end and completes it, OnComplete included.</summary>
        internal void GoToEnd()
        {
            if (!active || isComplete)
            {
                return;
            }
            EnsureStarted();
            completedLoops = loops < 0 ? 1 : loops;
            position = duration;
            Finish();
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        private void EnsureStarted()
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!startCalled)
            {
                startCalled = true;
                onStart?.Invoke();
            }
        }

        private void Finish()
        {
            ApplyAt(1f, Math.Max(0, completedLoops - 1));
            isComplete = true;
            isPlaying = false;
            onUpdate?.Invoke();
            onComplete?.Invoke();
            DoKill();
        }

        /// <summary>The value at the time ratio t of loop number loop (yoyo loops of odd number go back).</summary>
        private void ApplyAt(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(EaseCurve.Evaluate(easeType, t));
        }
    }

    public abstract class Tweener : Tween
    {
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of a value of type T1 read and written through a getter and a setter, from a
    /// start to an end value of type T2.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        /// <summary>Turns the target's current value into a start value.</summary>
        internal Func<T1, T2> read;

        /// <summary>The value between start and end at an eased time.</summary>
        internal Func<T2, T2, float, T1> evaluate;

        internal bool hasStartValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> read, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.read = read;
            this.evaluate = evaluate;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!hasStartValue)
            {
                startValue = read(getter());
                hasStartValue = true;
            }
        }

        internal override void Apply(float t) => setter(evaluate(startValue, endValue, t));
    }
}
