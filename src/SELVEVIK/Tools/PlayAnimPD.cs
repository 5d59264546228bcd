/*
 * Plays a PlayableDirector as an open/close animation by setting its time by hand in a coroutine
 * instead of calling Play. Toggle, open and Close set PlayDir and the isopend flag, fire the
 * UnityEvents and start UpdatePdTime, which steps AnimTime between 0 and the Duration cached in
 * Start. Start must run first, because Duration stays 0 until then and the loop would not step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace SELVEVIK.Tools
{
    public class PlayAnimPD : MonoBehaviour
    {
        static bool debug;

        public PlayableDirector PDRef;
        public bool isopend;
        [Space(10)]
        public float AnimTime, PlayDir = 1;
        public UnityEvent OnOpen;
        public UnityEvent OnClose;
        public UnityEvent OnOpenDone;
        public UnityEvent OnCloseDone;
        public bool ResetAfterComplete;
        public float Duration;
        void Start()
        {
            if (PDRef)
            {
                // Cached once here, and the coroutine's loop bounds use this value.
                Duration = (float)PDRef.duration;
                if (isopend)
                {
                    AnimTime = (float)PDRef.duration;
                    PDRef.time = PDRef.duration;
                    PDRef.Evaluate();
                }
            }
        }
        public void Toggle()
        {
            if (!isopend)
            {
                open();
            }
            else
            {
                Close();
            }
        }
        public void open()
        {
            // OnOpen fires on every call, even when already open, but the animation starts only
            // from the closed state.
            OnOpen.Invoke();
            if (!isopend)
            {
                PlayDir = 1;
                StartCoroutine(UpdatePdTime());
            }
            isopend = true;
        }
        /// <summary>
        /// Only plays backward when open, then clears the flag,
        /// so the next open restarts forward from the current time.
        /// </summary>
        public void Close()
        {
            if (isopend)
            {
                PlayDir = -1;
                StartCoroutine(UpdatePdTime());
            }
            OnClose.Invoke();
            isopend = false;
        }
        IEnumerator UpdatePdTime()
        {
            // Captures the direction at launch, so when open or Close later flips PlayDir, this
            // loop ends and the newly started coroutine takes over.
            float dir = PlayDir;
            while (dir == PlayDir && AnimTime >= 0 && AnimTime <= Duration)
            {
                // Unscaled delta time ignores the game's time scaling, so playback runs at real
                // speed, even when the time scale is zero.
                AnimTime += Time.unscaledDeltaTime * PlayDir;
                PDRef.time = AnimTime;
                PDRef.Evaluate();
                yield return new WaitForEndOfFrame();
            }
            // Stepping can pass the range by up to one frame: with Duration 2, AnimTime 1.98 plus
            // a 0.05 step gives 2.03, and clamping back to 2 lets the next run enter the loop.
            AnimTime = Mathf.Clamp(AnimTime, 0, Duration);
        }

        /// <summary>
        /// Jumps the timeline to time 0 and clears the open flag without firing any events.
        /// </summary>
        public void SampleReset()
        {
            isopend = false;
            AnimTime = 0;
            PDRef.time = AnimTime;
            PDRef.Evaluate();
        }
    }
}
