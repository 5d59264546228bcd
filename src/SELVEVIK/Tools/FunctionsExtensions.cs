using System;
using System.Collections;
using UnityEngine;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Functions' deferred calls run on a component's own coroutines, so they stop with it.
    /// </summary>
    public static class FunctionsExtensions
    {
        /// <summary>
        /// Runs the action on this component after that many frames have passed.
        /// </summary>
        public static Coroutine CallInXFrames(this MonoBehaviour monoBehaviour, Action action, int frames = 1)
        {
            return monoBehaviour.StartCoroutine(CallInXFramesCo(action, frames));
        }

        private static IEnumerator CallInXFramesCo(Action action, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            action?.Invoke();
        }
    }
}
