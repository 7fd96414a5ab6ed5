/*
 * Runs nested WPF dispatcher frames on the calling thread and keeps a static chain of the active
 * instances. Run enters a Revit context, queues a first action, makes this instance current and
 * drains queued idle work. It then pumps a frame until Stop clears it. TryQueue posts actions to
 * the innermost running instance, and Pop unwinds the chain when frames end out of order.
 */
using Autodesk.Revit.UI;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Shortly runs a dispatcher nested-frame on the main thread
    /// to allow us to make Revit API IO calls without blocking Revit UI from updating.
    /// </summary>
    internal class RevitBlockingDispatcher
    {
        /// <summary>
        /// The first action is posted before PushFrame, so it runs inside the nested frame. The
        /// frame keeps pumping until some code calls Stop on this instance.
        /// </summary>
        public void Run(UIApplication app, Action firstAction = null)
        {
            using (new BimRevitContext(app))
            {
                try
                {
                    DispatcherFrame dispatcherFrame = null;
                    // The frame and dispatcher are published together under the lock, so
                    // TryQueueOnThis and Stop on other threads see a consistent pair.
                    lock (m_LockObj)
                    {
                        m_dispatcherFrame = dispatcherFrame = new DispatcherFrame();
                        m_dispatcher = Dispatcher.CurrentDispatcher;
                        if (firstAction != null)
                        {
                            m_dispatcher.BeginInvoke(firstAction);
                        }
                    }
                    Push();

                    // Work that was already pending is drained once before pumping. This Run calls
                    // IdleCore directly, while Run<T> calls Idle, which repeats nested runs until
                    // no actions remain.
                    RevitContextIdleDispatcher.TheDispatcher.IdleCore(app);
                    RevitContextIdleDispatcher.TheDispatcher.RegisterIdleEvent(app);

                    Dispatcher.PushFrame(dispatcherFrame);
                }
                finally
                {
                    Pop();
                }
            }
        }

        /// <summary>
        /// The result is the value of the task that firstAction returns, read once the frame has
        /// ended; default when that task has not completed.
        /// </summary>
        public T Run<T>(UIApplication app, Func<Task<T>> firstAction = null)
        {
            T result = default(T);
            using (new BimRevitContext(app))
            {
                try
                {
                    DispatcherFrame dispatcherFrame = null;
                    DispatcherOperation operation = null;
                    lock (m_LockObj)
                    {
                        m_dispatcherFrame = dispatcherFrame = new DispatcherFrame();
                        m_dispatcher = Dispatcher.CurrentDispatcher;
                        if (firstAction != null)
                        {
                            operation = m_dispatcher.BeginInvoke(firstAction);
                        }
                    }
                    Push();

                    RevitContextIdleDispatcher.TheDispatcher.Idle(app);
                    RevitContextIdleDispatcher.TheDispatcher.RegisterIdleEvent(app);

                    Dispatcher.PushFrame(dispatcherFrame);
                    if (operation?.Result is Task<T> task && task.IsCompleted)
                        result = task.Result;
                }
                finally
                {
                    Pop();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when no blocking dispatcher is running. RevitContextIdleDispatcher.Queue
        /// then stores the action and wakes Revit instead.
        /// </summary>
        public static bool TryQueue(Action action)
        {
            RevitBlockingDispatcher dispatcher = CurrentDispatcher();
            if (dispatcher != null)
            {
                return dispatcher.TryQueueOnThis(action);
            }
            return false;
        }

        /// <summary>
        /// Returns false once this instance's Run has ended, because Pop clears m_dispatcher.
        /// </summary>
        public bool TryQueueOnThis(Action action)
        {
            Dispatcher dispatcher = SystemDispatcher();
            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(action);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calling Stop when not running does nothing. Popping here makes the outer dispatcher
        /// current at once, so the Pop in Run's finally later finds another instance current and
        /// only clears the fields.
        /// </summary>
        public void Stop()
        {
            DispatcherFrame frame = SystemDispatcherFrame();
            if (frame != null)
            {
                frame.Continue = false;
                Pop();
            }
        }

        /// <summary>
        /// Suppose A runs with B nested inside it, so B is current and B's last is A. If A is
        /// stopped first, A's Pop leaves B current. When B ends, A becomes current. A's frame is
        /// already null, so A is popped as well and the chain returns to A's predecessor.
        /// </summary>
        private void Pop()
        {
            lock (m_LockObj)
            {
                lock (m_currentDispatcherMutex)
                {
                    if (m_currentDispatcher == this)
                    {
                        SetCurrentDispatcher(m_lastDispatcher);
                        if (m_currentDispatcher != null && m_currentDispatcher.SystemDispatcherFrame() == null)
                            m_currentDispatcher.Pop();
                    }
                }
                m_dispatcherFrame = null;
                m_dispatcher = null;
            }
        }

        /// <summary>
        /// Push records the previous current instance as this one's predecessor, forming a linked
        /// stack through m_lastDispatcher.
        /// </summary>
        private void Push()
        {
            lock (m_LockObj)
            {
                lock (m_currentDispatcherMutex)
                {
                    m_lastDispatcher = m_currentDispatcher;
                    SetCurrentDispatcher(this);
                }
            }
        }

        private static RevitBlockingDispatcher m_currentDispatcher = null;
        private static readonly object m_currentDispatcherMutex = new object();
        private static RevitBlockingDispatcher CurrentDispatcher()
        {
            lock (m_currentDispatcherMutex)
            {
                return m_currentDispatcher;
            }
        }
        /// <summary>
        /// Callers must already hold m_currentDispatcherMutex.
        /// </summary>
        private static void SetCurrentDispatcher(RevitBlockingDispatcher dispatcher)
        {
            m_currentDispatcher = dispatcher;
        }

        private readonly object m_LockObj = new object();

        private RevitBlockingDispatcher m_lastDispatcher = null;

        Dispatcher m_dispatcher = null;
        private Dispatcher SystemDispatcher()
        {
            lock (m_LockObj)
            {
                return m_dispatcher;
            }
        }

        DispatcherFrame m_dispatcherFrame = null;
        private DispatcherFrame SystemDispatcherFrame()
        {
            lock (m_LockObj)
            {
                return m_dispatcherFrame;
            }
        }        
    }
}
