// Stand-in for UniTask (Cysharp.Threading.Tasks): running a task without awaiting it. Not the real
// library.
using System;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>
        /// Lets the task run on without awaiting it; if it ends with an exception, the exception is
        /// logged. A cancellation is not.
        /// </summary>
        public static void Forget(this UniTask task)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            if (awaiter.IsCompleted)
            {
                Observe(awaiter);
            }
            else
            {
                awaiter.OnCompleted(() => Observe(awaiter));
            }
        }

        private static void Observe(UniTask.Awaiter awaiter)
        {
            try
            {
                awaiter.GetResult();
            }
            catch (Exception exception)
            {
                ReportUnobserved(exception);
            }
        }

        internal static void ReportUnobserved(Exception exception)
        {
            if (exception is OperationCanceledException)
            {
                return;
            }

            UnityEngine.StandIn.Player.LogException(exception, null);
        }
    }
}
