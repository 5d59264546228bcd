// Stand-in for UniTask (Cysharp.Threading.Tasks): awaiting the engine's async operations and
// a GameObject's destruction. Not the real library.
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UnityAsyncExtensions
    {
        /// <summary>Lets `await operation` wait until the operation is done.</summary>
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.ToUniTask().GetAwaiter();

        /// <summary>A task that completes when the operation raises completed.</summary>
        public static UniTask ToUniTask(this AsyncOperation asyncOperation)
        {
            if (asyncOperation.isDone)
            {
                return default;
            }

            var source = new UniTaskCompletionSource();
            asyncOperation.completed += _ => source.TrySetResult();
            return source.Task;
        }

        /// <summary>A token cancelled when the GameObject is destroyed.</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            AsyncDestroyTrigger trigger = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            }

            return trigger.CancellationToken;
        }
    }

    /// <summary>Added to a GameObject to cancel its destroy token from OnDestroy.</summary>
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        private CancellationTokenSource cancellationTokenSource;

        public CancellationToken CancellationToken => (cancellationTokenSource ??= new CancellationTokenSource()).Token;

        private void OnDestroy()
        {
            cancellationTokenSource?.Cancel();
        }
    }
}
