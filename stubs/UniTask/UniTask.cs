// Stand-in for Cysharp's UniTask (Cysharp.Threading.Tasks), which the NuGet registry here does not serve.
// Built on System.Threading.Tasks: a UniTask wraps a Task, and every wait resumes on the engine
// stand-in's frame loop (UnityEngine.PlayerLoop), with Delay measured on its 20 ms-a-frame clock.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { FixedUpdate, Update }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Task task;
        public UniTask(Task task) { this.task = task; }

        public static UniTask CompletedTask => default;
        public TaskAwaiter GetAwaiter() => (task ?? Task.CompletedTask).GetAwaiter();

        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update) =>
            PlayerLoop.Wait(() => true, timing == PlayerLoopTiming.FixedUpdate, false);
        public static UniTask WaitForFixedUpdate() => Yield(PlayerLoopTiming.FixedUpdate);
        public static UniTask WaitUntil(Func<bool> predicate) => PlayerLoop.Wait(predicate, false, true);
        public static UniTask Delay(int millisecondsDelay)
        {
            var due = PlayerLoop.time + millisecondsDelay;
            return PlayerLoop.Wait(() => PlayerLoop.time >= due, false, true);
        }
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> task;
        public UniTask(Task<T> task) { this.task = task; }
        public TaskAwaiter<T> GetAwaiter() => (task ?? Task.FromResult(default(T))).GetAwaiter();
    }

    public static class EnumeratorAsyncExtensions
    {
        // yield instruction (WaitUntil など) を await する: 毎フレーム MoveNext し、終われば再開
        public static TaskAwaiter GetAwaiter(this IEnumerator enumerator) =>
            PlayerLoop.Wait(() => !enumerator.MoveNext(), false, true).GetAwaiter();
    }

    public struct UniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder builder;
        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);
        public void SetResult() => builder.SetResult();
        /// <summary>
        /// Every fault is also passed to PlayerLoop.Fail at once, whether or not the UniTask is
        /// awaited; Cysharp's builder only stores the exception in the returned task.
        /// </summary>
        public void SetException(Exception exception)
        {
            PlayerLoop.Fail(exception);
            builder.SetException(exception);
        }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> builder;
        public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => builder.SetResult(result);
        public void SetException(Exception exception)
        {
            PlayerLoop.Fail(exception);
            builder.SetException(exception);
        }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
