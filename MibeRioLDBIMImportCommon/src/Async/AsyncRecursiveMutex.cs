/*
 * Adds re-entrant exclusive locking, keyed by AsyncContext, on top of the base shared mutex. The
 * first acquisition for a context takes the base exclusive lock and wraps it in a RecursiveLock.
 * Later acquisitions with the same context object, while that lock is current, get another handle
 * on it at once. Each handle adds one reference and drops it on dispose. When the count reaches
 * zero the current-lock field is cleared and the base lock is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import.Common.Async
{
    public class AsyncRecursiveMutex : AsyncSharedMutex
    {
        /// <summary>
        /// The shared state behind every handle for one owning context. Ownership is matched by
        /// reference to the AsyncContext object.
        /// </summary>
        private class RecursiveLock
        {
            AsyncContext m_asyncContext;
            IDisposable m_lock;
            int m_refCount = 0;
            /// <summary>
            /// The owner's lock, so a re-entry and the last release never wait on each other.
            /// </summary>
            object m_mutex;
            AsyncRecursiveMutex m_owner;

            public RecursiveLock(IDisposable realLock, AsyncContext asyncContext, AsyncRecursiveMutex owner)
            {
                m_lock = realLock;
                m_asyncContext = asyncContext;
                m_owner = owner;
                m_mutex = owner.m_mutex;
            }

            public AsyncContext AsyncContext
            {
                get
                {
                    return m_asyncContext;
                }
            }

            public void AddRef()
            {
                lock (m_mutex)
                {
                    m_refCount++;
                }

            }

            ~RecursiveLock()
            {
            }

            /// <summary>
            /// The release that takes the count to zero or below clears the owner's current lock
            /// and takes the base lock for disposal. m_lock is set to null, so any later release
            /// disposes nothing.
            /// </summary>
            public void Release()
            {
                IDisposable realLock = null;
                lock (m_mutex)
                {
                    m_refCount--;
                    if (m_refCount <= 0)
                    {
                        if (m_owner != null)
                        {
                            // The same object as m_mutex, already held here.
                            lock (m_owner.m_mutex)
                            {
                                m_owner.m_currentExclusiveLock = null;
                                m_owner = null;
                            }
                        }
                        realLock = m_lock;
                        m_lock = null;
                    }
                }
                // Released outside the shared monitor, as a waiter may continue at once on this thread.
                realLock?.Dispose();
            }
        }
        /// <summary>
        /// Each handle holds one reference. Disposing a handle a second time does nothing, because
        /// m_lock has been cleared. The finalizer passes false, which releases nothing, so a handle
        /// has to be disposed explicitly.
        /// </summary>
        private class RecursiveLockHandle : IDisposable
        {
            RecursiveLock m_lock;

            public RecursiveLockHandle(RecursiveLock recursiveLock)
            {
                m_lock = recursiveLock;
                m_lock.AddRef();
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (m_lock != null)
                    {
                        m_lock.Release();
                        m_lock = null;
                    }
                }
            }

            ~RecursiveLockHandle()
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
        /// The lock held by the current owning context, or null. It is read and written under
        /// m_mutex.
        /// </summary>
        private RecursiveLock m_currentExclusiveLock = null;

        /// <summary>
        /// A separate object from the base class's own private lock.
        /// </summary>
        private object m_mutex = new object();

        /// <summary>
        /// Example: context A acquires (count 1), then A acquires again (count 2) without waiting;
        /// after both handles are disposed the base lock is freed. Meanwhile a context B waits in
        /// AcquireExclusiveLockAsync, using B's token, which is None when B.CanCancel is false.
        /// </summary>
        public async Task<IDisposable> AcquireRecursiveLockAsync(AsyncContext asyncContext)
        {
            lock (m_mutex)
            {
                if( m_currentExclusiveLock != null && m_currentExclusiveLock.AsyncContext == asyncContext)
                {
                    return new RecursiveLockHandle(m_currentExclusiveLock);
                }
            }
           
            IDisposable realLock = null;
            try
            {
                realLock = await AcquireExclusiveLockAsync(asyncContext.CancellationToken);
                lock (m_mutex)
                {
                    m_currentExclusiveLock = new RecursiveLock(realLock, asyncContext, this);
                    // Cleared once the RecursiveLock owns the base lock, so the catch block does
                    // not dispose it a second time.
                    realLock = null;
                    return new RecursiveLockHandle(m_currentExclusiveLock);
                }
            }
            catch( Exception )
            {
                if (realLock != null)
                    realLock.Dispose();

                if( m_currentExclusiveLock != null && m_currentExclusiveLock.AsyncContext == asyncContext)
                {
                    m_currentExclusiveLock.Release();
                }
                throw;
            }

        }
    }
}
