/*
 * Async reader/writer lock: any number of shared holders, or a single exclusive holder. The state
 * is a shared count and an exclusive flag, guarded by m_mutex. Each held mode publishes a Task
 * that completes when that mode is released. Acquirers await those tasks and then recheck under
 * the lock in a loop, because another caller may take the lock between the wake-up and the check.
 * Shared acquirers wait only for the exclusive holder, while exclusive acquirers wait until both
 * modes are clear. The token is checked before each wait but not during one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import.Common.Async
{
    public class AsyncSharedMutex
    {
        /// <summary>
        /// Null or completed while no shared lock is held; a new task is created each time the
        /// count goes from 0 to 1.
        /// </summary>
        Task m_sharedLocksFreed;
        /// <summary>
        /// Null or completed while the exclusive lock is free; a new task is created each time it
        /// is taken.
        /// </summary>
        Task m_exclusiveLockFreed;

        /// <summary>
        /// Completed outside m_mutex by the release that frees the mode.
        /// </summary>
        TaskCompletionSource<bool> m_sharedLocksFreedSource;
        TaskCompletionSource<bool> m_exclusiveLockFreedSource;
        private int m_sharedLockCount = 0;
        private bool m_exclusiveLockHeld = false;
        private object m_mutex = new object();

        public AsyncSharedMutex()
        {
        }

        #region Locking

        /// <summary>
        /// Has no finalizer, so an undisposed SharedLock keeps the count raised. A second Dispose
        /// does nothing, because m_mutex has been cleared.
        /// </summary>
        private class SharedLock : IDisposable
        {
            AsyncSharedMutex m_mutex;

            public SharedLock(AsyncSharedMutex mutex)
            {
                m_mutex = mutex;
            }

            protected virtual void Dispose(bool disposing)
            {
                if (m_mutex != null)
                {
                    if (disposing)
                    {
                        m_mutex.DecSharedLock();
                    }
                    m_mutex = null;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// The finalizer passes false, which drops the reference without releasing, so only an
        /// explicit Dispose frees the exclusive hold.
        /// </summary>
        private class ExclusiveLock : IDisposable
        {
            AsyncSharedMutex m_mutex;

            public ExclusiveLock(AsyncSharedMutex mutex)
            {
                m_mutex = mutex;
            }

            protected virtual void Dispose(bool disposing)
            {
                if (m_mutex != null)
                {
                    if (disposing)
                    {
                        m_mutex.DecExclusiveLock();
                    }
                    m_mutex = null;
                }
            }

            ~ExclusiveLock()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Loops because a new exclusive holder can publish its task between the wait and the
        /// locked check.
        /// </summary>
        public async Task<IDisposable> AcquireSharedLockAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                await WaitForExclusiveLockToClear(cancellationToken);
                lock (m_mutex)
                {
                    var exclusiveLock = ExclusiveLockPending;
                    if (exclusiveLock == null || exclusiveLock.IsCompleted)
                    {
                        IncSharedLock();
                        return new SharedLock(this);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the lock only when both tasks are null or completed at the same moment under the
        /// lock; otherwise it waits again.
        /// </summary>
        public async Task<IDisposable> AcquireExclusiveLockAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                await WaitForAllLocksToClear(cancellationToken);
                lock (m_mutex)
                {
                    var exclusiveLock = ExclusiveLockPending;
                    var sharedLock = SharedLocksPending;
                    if ((exclusiveLock == null || exclusiveLock.IsCompleted) &&
                        (sharedLock == null || sharedLock.IsCompleted))
                    {
                        IncExclusiveLock();
                        return new ExclusiveLock(this);
                    }
                }
            }
        }
        #endregion Locking

        #region Properties

        public int SharedLockCount
        {
            get
            {
                lock (m_mutex)
                {
                    return m_sharedLockCount;
                }
            }
        }

        /// <summary>
        /// May be null; the caller gets the task as it is, to await or test outside the lock.
        /// </summary>
        public Task ExclusiveLockPending
        {
            get
            {
                lock (m_mutex)
                {
                    return m_exclusiveLockFreed;
                }
            }
        }

        public Task SharedLocksPending
        {
            get
            {
                lock (m_mutex)
                {
                    return m_sharedLocksFreed;
                }
            }
        }

        /// <summary>
        /// Example: going from 0 to 1 creates task T, 1 to 2 keeps T, 2 to 1 changes nothing, and 1
        /// to 0 completes T.
        /// </summary>
        private void IncSharedLock()
        {
            lock (m_mutex)
            {
                if (m_sharedLockCount == 0)
                {
                    m_sharedLocksFreedSource = new TaskCompletionSource<bool>();
                    m_sharedLocksFreed = m_sharedLocksFreedSource.Task;
                }
                m_sharedLockCount++;
            }
        }

        /// <summary>
        /// SetResult runs outside the lock, because continuations of awaiting acquirers may run
        /// inline on this thread at that point.
        /// </summary>
        private void DecSharedLock()
        {
            TaskCompletionSource<bool> taskToSet = null;
            lock (m_mutex)
            {
                m_sharedLockCount--;
                if (m_sharedLockCount == 0)
                {
                    taskToSet = m_sharedLocksFreedSource;
                }
            }
            if (taskToSet != null)
            {
                taskToSet.SetResult(true);
                lock (m_mutex)
                {
                    // Clears the field only if it still holds the task just completed, so a task
                    // published by a holder that acquired in between is kept.
                    if (m_sharedLocksFreed == taskToSet.Task)
                    {
                        m_sharedLocksFreed = null;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the lock unconditionally; callers must have checked first. A new task is created
        /// only when the flag was not already set.
        /// </summary>
        private void IncExclusiveLock()
        {
            lock (m_mutex)
            {
                if (!m_exclusiveLockHeld)
                {
                    m_exclusiveLockFreedSource = new TaskCompletionSource<bool>();
                    m_exclusiveLockFreed = m_exclusiveLockFreedSource.Task;
                }
                m_exclusiveLockHeld = true;
            }
        }

        /// <summary>
        /// Does nothing when the flag is already clear, so a second release completes no task.
        /// </summary>
        private void DecExclusiveLock()
        {
            TaskCompletionSource<bool> taskToSet = null;
            lock (m_mutex)
            {
                if (m_exclusiveLockHeld)
                {
                    m_exclusiveLockHeld = false;
                    taskToSet = m_exclusiveLockFreedSource;
                }
            }
            if (taskToSet != null)
            {
                taskToSet.SetResult(true);
                lock (m_mutex)
                {
                    if (m_exclusiveLockFreed == taskToSet.Task)
                    {
                        m_exclusiveLockFreed = null;
                    }
                }
            }
        }
        #endregion Properties

        #region Waiting


        /// <summary>
        /// Returns true if it had to wait at least once. It re-reads the property after each wait,
        /// because a new holder may already have published a fresh task.
        /// </summary>
        private async Task<bool> WaitForExclusiveLockToClear(CancellationToken cancellationToken)
        {
            bool ret = false;
            for (Task exclusiveLock = ExclusiveLockPending;
                 exclusiveLock != null && !exclusiveLock.IsCompleted;
                 exclusiveLock = ExclusiveLockPending)
            {
                cancellationToken.ThrowIfCancellationRequested();
                ret = true;
                await exclusiveLock;
            }
            return ret;
        }

        private async Task<bool> WaitForSharedLocksToClear(CancellationToken cancellationToken)
        {
            bool ret = false;
            for (Task sharedLock = SharedLocksPending;
                 sharedLock != null && !sharedLock.IsCompleted;
                 sharedLock = SharedLocksPending)
            {
                cancellationToken.ThrowIfCancellationRequested();
                ret = true;
                await sharedLock;
            }
            return ret;
        }

        /// <summary>
        /// Repeats both waits until one pass needs neither, which means both modes were seen clear
        /// one after the other. Example: shared is clear and the exclusive wait returns true, so
        /// the loop checks shared again.
        /// </summary>
        private async Task WaitForAllLocksToClear(CancellationToken cancellationToken)
        {
            while ((await WaitForSharedLocksToClear(cancellationToken)) || (await WaitForExclusiveLockToClear(cancellationToken)))
            {
            }
        }
        #endregion Waiting
    }
}
