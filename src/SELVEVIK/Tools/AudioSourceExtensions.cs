using System;
using System.Collections;
using UnityEngine;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Playback with callbacks: the host runs the wait for the end of the clip.
    /// </summary>
    public static class AudioSourceExtensions
    {
        /// <summary>
        /// Plays the source, calls onStart, and calls onEnd once it stops playing (run out, stopped
        /// or paused).
        /// </summary>
        public static void Play(this AudioSource source, MonoBehaviour host, Action onStart, Action onEnd)
        {
            source.Play();
            onStart?.Invoke();
            host.StartCoroutine(WaitForEnd(source, onEnd));
        }

        private static IEnumerator WaitForEnd(AudioSource source, Action onEnd)
        {
            yield return new WaitWhile(() => source && source.isPlaying);
            onEnd?.Invoke();
        }
    }
}
