// Stand-in for CI.TaskParallel (UnityTask): work run on a background thread, with its state. Not the
// real library.
using System;
using System.Threading.Tasks;

namespace CI.TaskParallel
{
    public enum UnityTaskState
    {
        Created,
        Running,
        Completed,
        Canceled,
        Aborted,
    }

    public class UnityTask
    {
        private readonly Action action;

        public UnityTask(Action action)
        {
            this.action = action;
        }

        public UnityTaskState State { get; private set; } = UnityTaskState.Created;

        /// <summary>Runs the action on a background thread; the state is Completed after it, Aborted if it threw.</summary>
        public void Start()
        {
            State = UnityTaskState.Running;
            Task.Run(() =>
            {
                try
                {
                    action();
                    State = UnityTaskState.Completed;
                }
                catch (Exception exception)
                {
                    State = UnityTaskState.Aborted;
                    UnityEngine.Debug.LogException(exception);
                }
            });
        }
    }
}
