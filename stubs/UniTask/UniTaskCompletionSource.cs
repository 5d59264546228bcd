// Stand-in for UniTask (Cysharp.Threading.Tasks): a task that its owner completes by hand. Not the
// real library.
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public class UniTaskCompletionSource
    {
        private readonly TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();

        public UniTask Task => new UniTask(source.Task);

        /// <summary>Completes the task; false if it was already completed.</summary>
        public bool TrySetResult() => source.TrySetResult(true);
    }
}
