using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace MibeRio.EaoRevit.Common.Async
{
    /// <summary>
    /// Owns a dedicated STA thread running a WPF dispatcher. It shuts down once MasterRelease has
    /// been called and every pending context switch has finished.
    /// </summary>
    public class UIContext : IDisposable
    {

        Thread m_thread;
        TaskCompletionSource<Dispatcher> m_dispatcher = new TaskCompletionSource<Dispatcher>();
        /// <summary>
        /// Per-thread flag, true only on the dispatcher thread, set when that thread starts.
        /// </summary>
        ThreadLocal<bool> m_inContext = new ThreadLocal<bool>();

        int m_refCount = 0;
        bool m_masterReference = true;
        bool disposedValue = false;

        public UIContext()
        {
        }

        private static UIContext m_theUIContext = new UIContext();

        public static UIContext TheUIContext { get { return m_theUIContext; } }

        public bool InContext
        {
            get { return m_inContext.Value; }
            // Any assignment stores true, whatever value is passed.
            private set { m_inContext.Value = true; }
        }

        /// <summary>
        /// Returns the dispatcher corresponding to the UI thread.
        /// </summary>
        public System.Windows.Threading.Dispatcher Dispatcher
        {
            get
            {
                // Reading Thread starts the UI thread if needed. Result then blocks until
                // ThreadStartingPoint publishes the dispatcher.
                var t = Thread;
                return m_dispatcher.Task.Result;
            }
        }

        public Thread Thread
        {

            get
            {
                lock (this)
                {
                    // The thread is created lazily and only once; the lock stops two callers from
                    // each starting a thread.
                    if (m_thread == null)
                    {
                        m_thread = new Thread(ThreadStartingPoint);
                        m_thread.SetApartmentState(ApartmentState.STA);
                        m_thread.Start();
                    }

                    return m_thread;
                }
            }
        }

        /// <summary>
        /// Creates an awaitable object that places the rest of the method into the delegate/ui thread.
        /// </summary>
        /// <returns>An awaitable object.</returns>
        public ContextSwitch SwitchToAsync()
        {
            ContextSwitch s = new ContextSwitch();

            // Already on the UI thread: the await completes synchronously with no dispatch and no
            // reference taken.
            if (InContext)
            {
                s.SetComplete();
                return s;
            }

            var dispatcher = Dispatcher;

            Action<Action> trigger = (continuation) =>
            {
                Action a = () =>
                {
                    try
                    {
                        continuation();
                    }
                    finally
                    {
                        // Each dispatched continuation releases the reference taken by AddRef,
                        // even if it throws.
                        Release();
                    }
                };
                dispatcher.BeginInvoke(a);
            };

            // Counted when the switch is created, so the thread is kept alive until the
            // continuation has run.
            AddRef();

            s.SetTrigger(trigger);
            return s;
        }

        /// <summary>
        /// Creates an awaitable object that places the rest of the method into the specified dispatcher thread.
        /// </summary>
        /// <param name="dispatcher">The dispatcher object corresponding to the thread.</param>
        /// <returns>An awaitable object.</returns>
        public static ContextSwitch SwitchToAsync(Dispatcher dispatcher)
        {
            ContextSwitch s = new ContextSwitch();
            // This overload takes no reference and does not check the current thread, so it always
            // dispatches.
            Action<Action> trigger = (continuation) =>
            {
                dispatcher.BeginInvoke(continuation);
            };

            s.SetTrigger(trigger);
            return s;
        }

        /// <summary>
        /// Method for starting to execute the new thread.
        /// </summary>
        void ThreadStartingPoint()
        {
            // Marks this thread as the context before anything else runs on it.
            InContext = true;

            // install the WPF synchronization context on this thread.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

            // signal to the outer world that the dispatcher is ready.
            lock (this)
            {
                // Completes the wait in the Dispatcher getter; after this, callers can queue work.
                m_dispatcher.SetResult(Dispatcher.CurrentDispatcher);
            }

            // start message loop
            Dispatcher.Run();
        }

        /// <summary>
        /// We're counting the references that are hold to this context.
        /// Whenever an awaitable changes context, we increase the ref count.
        /// </summary>
        void AddRef()
        {
            lock (this)
                m_refCount++;
        }

        /// <summary>
        /// Released the UI thread once all UI tasks are complete.
        /// </summary>
        void Release()
        {
            var shouldRelease = false;
            lock (this)
            {
                m_refCount--;

                // Disposes only after the master reference is gone and the count reaches zero,
                // e.g. MasterRelease while two switches are pending disposes on the second
                // Release.
                if (0 >= m_refCount && !m_masterReference)
                    shouldRelease = true;
            }
            // release outside of lock
            if (shouldRelease) Dispose();
        }

        /// <summary>
        /// Signals to the context that it is about to be abandoned. i.e. released.
        /// </summary>
        public void MasterRelease()
        {
            var shouldRelease = false;
            lock (this)
            {

                m_masterReference = false;

                // If no switches are pending, disposal happens at once; otherwise the last Release
                // disposes.
                if (!(0 < m_refCount))
                    shouldRelease = true;
            }
            // release outside of lock
            if (shouldRelease) Dispose();
        }

        public async Task InvokeAsync(Action action)
        {
            await SwitchToAsync();
            action();
        }

        protected virtual void Dispose(bool disposing)
        {
            var shouldShutdown = false;
            lock (this)
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        // Shutdown is requested only if the thread was started; the dispatcher is
                        // awaited first in case it is not published yet.
                        if (m_thread != null)
                        {
                            shouldShutdown = true;
                        }
                    }
                    disposedValue = true;
                }
            // wait outside of lock, the UI thread takes it to publish the dispatcher
            if (shouldShutdown)
            {
                var dispatcher = m_dispatcher.Task.Result;
                dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
