// Stand-in for UniTask (Cysharp.Threading.Tasks): the waits the project awaits. Frame waits go
// through the engine stand-in's player loop: a continuation runs on the main thread at the next
// frame. Not the real library.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization,
        EarlyUpdate,
        FixedUpdate,
        PreUpdate,
        Update,
        PreLateUpdate,
        PostLateUpdate,
    }

    public readonly partial struct UniTask
    {
        /// <summary>Resumes the awaiting method on the main thread at the next frame.</summary>
        public static YieldAwaitable Yield() => default;

        public static async UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await Yield();
            cancellationToken.ThrowIfCancellationRequested();
        }

        public static async UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            for (int i = 0; i < delayFrameCount; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await Yield();
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>Waits for the scaled game time to pass, checked once a frame.</summary>
        public static async UniTask WaitForSeconds(float duration, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await Yield();
                elapsed += Time.deltaTime;
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>Completes once the predicate holds; it is checked now and then once a frame.</summary>
        public static async UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            while (!predicate())
            {
                cancellationToken.ThrowIfCancellationRequested();
                await Yield();
            }
        }

        /// <summary>Completes once the predicate stops holding; it is checked now and then once a frame.</summary>
        public static async UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            while (predicate())
            {
                cancellationToken.ThrowIfCancellationRequested();
                await Yield();
            }
        }
    }

    public readonly struct YieldAwaitable
    {
        public Awaiter GetAwaiter() => default;

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted => false;

            public void GetResult()
            {
            }

            public void OnCompleted(Action continuation) => Player.Post(continuation);

            public void UnsafeOnCompleted(Action continuation) => Player.Post(continuation);
        }
    }
}
