// Stand-in for Unity Addressables (UnityEngine.ResourceManagement.AsyncOperations): the handle of a
// load or instantiate that completes on a later frame (through the engine stand-in's player loop),
// with its Completed event, Status, Result, IsDone, PercentComplete and Task. Not the real package.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed,
    }

    /// <summary>The operation behind a handle: its result once done, the callbacks waiting for it.</summary>
    internal sealed class AddressableOperation<TObject>
    {
        private readonly List<Action<AsyncOperationHandle<TObject>>> completed = new List<Action<AsyncOperationHandle<TObject>>>();
        private readonly TaskCompletionSource<TObject> task = new TaskCompletionSource<TObject>();

        public TObject Result;
        public AsyncOperationStatus Status;
        public Exception OperationException;
        public bool IsDone;
        public bool Released;
        public Action OnRelease;

        public Task<TObject> Task => task.Task;

        public void Complete(TObject result, Exception exception)
        {
            if (IsDone)
            {
                return;
            }
            Result = result;
            OperationException = exception;
            Status = exception == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            IsDone = true;
            if (exception != null)
            {
                Debug.LogError(exception.Message);
            }
            AsyncOperationHandle<TObject> handle = new AsyncOperationHandle<TObject>(this);
            foreach (Action<AsyncOperationHandle<TObject>> callback in completed.ToArray())
            {
                callback(handle);
            }
            completed.Clear();
            // The awaiting code gets the result (a failed load gives default, as the package does).
            task.TrySetResult(result);
        }

        public void AddCompleted(Action<AsyncOperationHandle<TObject>> callback)
        {
            if (IsDone)
            {
                callback(new AsyncOperationHandle<TObject>(this));
            }
            else
            {
                completed.Add(callback);
            }
        }

        public void RemoveCompleted(Action<AsyncOperationHandle<TObject>> callback) => completed.Remove(callback);
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly AddressableOperation<TObject> operation;

        internal AsyncOperationHandle(AddressableOperation<TObject> operation)
        {
            this.operation = operation;
        }

        internal AddressableOperation<TObject> Operation => operation;

        /// <summary>Raised once the operation is done (at once for a handle already done).</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => Valid.AddCompleted(value);
            remove => Valid.RemoveCompleted(value);
        }

        public AsyncOperationStatus Status => Valid.Status;

        public TObject Result => Valid.Result;

        public bool IsDone => Valid.IsDone;

        public float PercentComplete => Valid.IsDone ? 1f : 0f;

        public Exception OperationException => Valid.OperationException;

        public Task<TObject> Task => Valid.Task;

        /// <summary>False for a default handle and once released.</summary>
        public bool IsValid() => operation != null && !operation.Released;

        private AddressableOperation<TObject> Valid
        {
            get
            {
                if (!IsValid())
                {
                    throw new Exception("Attempting to use an invalid operation handle");
                }
                return operation;
            }
        }
    }
}
