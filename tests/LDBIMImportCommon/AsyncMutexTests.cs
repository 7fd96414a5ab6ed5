/*
 * Checks the async mutexes. AsyncRecursiveMutex lets one AsyncContext take its lock again and
 * blocks other contexts until every handle is disposed. AsyncSharedMutex admits shared holders
 * together while excluding the exclusive one. Waits are bounded, so a deadlock fails a test
 * instead of hanging it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MibeRio.LDBIM.Import.Common.Async;
using Xunit;

namespace MibeRio.Tests.LDBIMImportCommon
{
    public class AsyncMutexTests
    {
        static async Task<IDisposable> Within(Task<IDisposable> acquire)
        {
            // WhenAny returns whichever finishes first; if the five-second delay wins, the
            // acquisition never completed.
            Assert.Same(acquire, await Task.WhenAny(acquire, Task.Delay(5000)));
            return await acquire;
        }

        [Fact]
        public async Task RecursiveMutexLetsItsContextReenterAndHoldsOthersUntilTheLastRelease()
        {
            var mutex = new AsyncRecursiveMutex();
            var owner = new AsyncContext();
            var outer = await Within(mutex.AcquireRecursiveLockAsync(owner));
            var inner = await Within(mutex.AcquireRecursiveLockAsync(owner));

            var other = mutex.AcquireRecursiveLockAsync(new AsyncContext());
            inner.Dispose();
            // A short pause gives a lock released too early time to pass to the other context.
            await Task.Delay(50);
            Assert.False(other.IsCompleted);
            outer.Dispose();
            (await Within(other)).Dispose();
        }

        [Fact]
        public async Task ReentryWhileTheSameContextReleasesDoesNotDeadlock()
        {
            var mutex = new AsyncRecursiveMutex();
            var owner = new AsyncContext();
            // Both threads meet at the barrier each round, so release and re-entry start together;
            // 20000 rounds give the race many chances to hang.
            var both = new Barrier(2);
            var run = Task.Run(() =>
            {
                for (int i = 0; i < 20000; i++)
                {
                    // One thread releases the context's handle while the other re-enters with it.
                    var held = mutex.AcquireRecursiveLockAsync(owner).Result;
                    var release = Task.Run(() => { both.SignalAndWait(); held.Dispose(); });
                    both.SignalAndWait();
                    mutex.AcquireRecursiveLockAsync(owner).Result.Dispose();
                    release.Wait();
                }
            });
            // The loop must end within 20 seconds, or the test reports a deadlock.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(20000)));
        }

        [Fact]
        public async Task CancelledWaiterFailsAndLeavesTheHolderExclusive()
        {
            var mutex = new AsyncRecursiveMutex();
            var holder = await Within(mutex.AcquireRecursiveLockAsync(new AsyncContext()));
            var cancelled = new AsyncContext();
            cancelled.Cancel();

            // ThrowsAnyAsync also accepts TaskCanceledException, a subclass.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => mutex.AcquireRecursiveLockAsync(cancelled));
            var next = mutex.AcquireRecursiveLockAsync(new AsyncContext());
            await Task.Delay(50);
            Assert.False(next.IsCompleted);
            holder.Dispose();
            (await Within(next)).Dispose();
        }

        [Fact]
        public async Task SharedHoldersExcludeTheExclusiveOneAndTheReverse()
        {
            var mutex = new AsyncSharedMutex();
            var first = await Within(mutex.AcquireSharedLockAsync(CancellationToken.None));
            var second = await Within(mutex.AcquireSharedLockAsync(CancellationToken.None));
            var exclusive = mutex.AcquireExclusiveLockAsync(CancellationToken.None);

            first.Dispose();
            // The second Dispose of the same handle is ignored, leaving one shared holder.
            first.Dispose();
            Assert.Equal(1, mutex.SharedLockCount);
            Assert.False(exclusive.IsCompleted);
            second.Dispose();
            var held = await Within(exclusive);

            // While the exclusive lock is held, new shared requests wait.
            var shared = mutex.AcquireSharedLockAsync(CancellationToken.None);
            await Task.Delay(50);
            Assert.False(shared.IsCompleted);
            held.Dispose();
            (await Within(shared)).Dispose();
            Assert.Equal(0, mutex.SharedLockCount);
        }
    }
}
