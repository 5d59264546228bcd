using System;
using Cysharp.Threading.Tasks;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Teldazo.Modules.WELSANIA
{
    /// <summary>
    /// Combines several progress sources into one averaged value and pushes it to the deferred
    /// result every frame until the token is cancelled.
    /// </summary>
    public static class DigitalTwinImporterLoadingUtils
    {
        public static void StartBroadcastingProgress(Deferred<GameObject> deferred,
            System.Threading.CancellationToken cancellationToken, 
            params Func<float>[] progressCallbacks)
        {
            int progressCallbacksCount = progressCallbacks.Length;
            // An empty list would make the average divide by zero, so it is rejected up front.
            if (progressCallbacksCount == 0)
            {
                throw new Exception("At least one progress callback must be provided");
            }
            
            BroadcastProgress(deferred, () =>
            {
                float progress = 0;
                
                foreach (var progressCallback in progressCallbacks)
                {
                    progress += progressCallback();
                }
                
                // Plain mean of the sources, e.g. 1.0 and 0.5 give 0.75; each source is expected
                // to return 0..1.
                return progress / progressCallbacksCount;
            }, cancellationToken).Forget();
        }
        
        private static async UniTask BroadcastProgress(Deferred<GameObject> deferred, 
            Func<float> progressCallback, System.Threading.CancellationToken cancellationToken)
        {
            // The loop never ends on its own; only cancellation stops it, so the caller must
            // cancel once loading finishes.
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                deferred.BroadcastProgress("Loading Digital Twin", progressCallback());

                await UniTask.Yield();
            }
        }
    }
}
