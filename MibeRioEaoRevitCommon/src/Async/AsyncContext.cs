using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Diagnostics;

namespace MibeRio.EaoRevit.Common.Async
{
    /// <summary>
    /// Class for awaiting a context (thread) switch into some other context.
    /// Use with the async/await language feature.
    /// </summary>
    public struct ContextSwitch
    {
        /// <summary>
        /// Each call to GetAwaiter returns a copy of this field, so SetTrigger and SetComplete must
        /// be called before the struct is awaited.
        /// </summary>
        ContextSwitchAwaiter m_awaiter;

        public void SetTrigger(Action<Action> trigger) { m_awaiter.SetTrigger(trigger); }
        public void SetComplete() { m_awaiter.SetComplete(); }

        public ContextSwitchAwaiter GetAwaiter() { return m_awaiter; }

        /// <summary>
        /// Awaiter for a context switch. When IsCompleted is true, await continues on the current
        /// thread; otherwise OnCompleted hands the continuation to the trigger.
        /// </summary>
        public struct ContextSwitchAwaiter: INotifyCompletion
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            bool m;
            /// <summary>
            /// Defaults to false, so await goes through OnCompleted unless SetComplete was called
            /// first.
            /// </summary>
            public bool IsCompleted { get => m; private set => m = value; }

            Action<Action> m_trigger;

            /// <summary>
            /// Requirement for being the result of an await expression.
            /// </summary>
            public void GetResult() { }

            /// <summary>
            /// The trigger is taken and cleared before it runs. A second OnCompleted call on the
            /// same copy therefore schedules nothing, and neither does a call when no trigger was
            /// set.
            /// </summary>
            public void OnCompleted(Action continuation)
            {
                if (continuation == null) return;

                Action<Action> triggerFunction = m_trigger;
                m_trigger = null;

                if (triggerFunction != null)
                    triggerFunction(continuation);
            }

            public void SetComplete()
            {
                IsCompleted = true;
            }

            public void SetTrigger(Action<Action> trigger)
            {
                m_trigger = trigger;
            }
        }
    }

    /// <summary>
    /// Class for awaiting a context (thread) switch into some other context.
    /// Use with the async/await language feature.
    /// </summary>
    /// <remarks>
    /// This version of the ContextSwitch struct is generic because it
    /// allows us to store result information in the awaiter itself.
    /// </remarks>
    public struct ResultContextSwitch<RESULT>
    {
        /// <summary>
        /// Holds the task whose result GetResult returns; a default-constructed instance has no
        /// task.
        /// </summary>
        ContextSwitchAwaiter m_awaiter;

        public ResultContextSwitch(Task<RESULT> futureResult)
        {
            m_awaiter = new ContextSwitchAwaiter(futureResult);
        }

        public void SetTrigger(Action<Action> trigger) { m_awaiter.SetTrigger(trigger); }
        public void SetComplete() { m_awaiter.SetComplete(); }

        public ContextSwitchAwaiter GetAwaiter() { return m_awaiter; }

        /// <summary>
        /// Like ContextSwitch.ContextSwitchAwaiter, except the continuation is scheduled only after
        /// the future result task has finished.
        /// </summary>
        public struct ContextSwitchAwaiter : INotifyCompletion
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            bool n;
            public bool IsCompleted { get => n; private set => n = value; }

            Action<Action> m_trigger;
            Task<RESULT> m_futureResult;


            public ContextSwitchAwaiter(Task<RESULT> futureResult)
            {
                m_futureResult = futureResult;
                IsCompleted = false;
                m_trigger = null;
            }

            /// <summary>
            /// Provides the result of the async operation to the caller.
            /// </summary>
            /// <returns></returns>
            public RESULT GetResult()
            {
                // Blocks until the task finishes; a faulted task rethrows its exception wrapped in
                // an AggregateException.
                return m_futureResult.Result;
            }

            public void OnCompleted(Action continuation)
            {
                if (continuation == null) return;

                Action<Action> triggerFunction = m_trigger;
                m_trigger = null;

                // The continuation runs whether the task succeeded, faulted or was cancelled, and
                // GetResult then reports the outcome.
                if (triggerFunction != null)
                    // schedule a continuation of the current thread
                    // when the future result has arrived in the delegate environment
                    m_futureResult.ContinueWith((t) => triggerFunction(continuation));
            }

            public void SetComplete()
            {
                IsCompleted = true;
            }

            public void SetTrigger(Action<Action> trigger)
            {
                m_trigger = trigger;
            }
        }
    }

    /// <summary>
    /// Class for allowing asynchronous event handling.
    /// </summary>
    public class SerialExecuter
    {
        /// <summary>
        /// Queue an asynchronous operation in a non-blocking manner.
        /// </summary>
        /// <param name="f">The asynchronous function</param>
        public void InvokeAsyncSerialized(Func<Task> f)
        {
            // The returned task is dropped, so errors reach the caller only through ShowError.
            InvokeAsyncSerializedAsync(f);
        }

        /// <summary>
        /// Asynchronously queue an asynchronous operation in a non-blocking manner.
        /// </summary>
        /// <param name="f">The asynchronous function</param>
        /// <returns>A Task representing the asynchronous operation in progress.</returns>
        public async Task InvokeAsyncSerializedAsync(Func<Task> f)
        {
            // Yield makes f start after the caller's synchronous part instead of inline inside the
            // lock below.
            var wrapped = async () =>
            {
                // move somewhere else
                await Task.Yield();
                // await the task passed as argument
                await f();
            };

            Task myTask;
            // Waits for whichever task is current. If another caller enqueued in the meantime, the
            // check under the lock fails and the loop waits again, so operations run one at a time
            // in the order they won the lock.
            while (true)
            {
                // make local copy
                var previousTask = _currentTask;
                // await it, so we don't block
                await WithErrorReporting(previousTask);

                lock (_currentTaskLock)
                {
                    if (previousTask != _currentTask)
                        continue;

                    // The wrapped operation is started while the lock is held, so no other caller
                    // can chain onto the previous task in between.
                    myTask = _currentTask = wrapped();
                    break;
                }
            }

            // After the above loop, we know that the passed task 
            // (the version of wrapped with the current thread context) will be, or has been, executed.
            // See lock statement.

            await WithErrorReporting(myTask);
        }

        /// <summary>
        /// Failures are swallowed here and passed to ShowError. This keeps the queue moving after a
        /// failing operation.
        /// </summary>
        private async Task WithErrorReporting(Task t)
        {
            try { await t; }
            catch (Exception e)
            {
                // Resets the chain so that later callers do not await the same faulted task again
                // and report it a second time.
                lock (_currentTaskLock)
                    if (_currentTask == t)
                        _currentTask = Task.CompletedTask;

                // report the error
                ShowError(e);
            }
        }

        /// <summary>
        /// Does nothing by default; override to surface errors from queued operations.
        /// </summary>
        protected virtual void ShowError(Exception e) { }

        // Field to save asynchronous tasks.
        private Task _currentTask = Task.CompletedTask;

        // Special object for locking the class
        private readonly object _currentTaskLock = new object();
    }
}
