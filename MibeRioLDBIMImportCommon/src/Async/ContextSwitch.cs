/*
 * An awaitable struct whose awaiter passes the code after the await to a trigger set by the
 * caller, so the trigger decides where and when that code resumes. Both are structs, so GetAwaiter
 * returns a copy: SetTrigger and SetComplete must come before the await.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MibeRio.LDBIM.Import.Common.Async
{
    public struct ContextSwitch
    {
        public void SetTrigger( Action<Action> trigger )
        {
            m_awaiter.SetTrigger(trigger);
        }
        public void SetComplete()
        {
            m_awaiter.SetComplete();
        }

        ContextSwitchAwaiter m_awaiter;

        public ContextSwitchAwaiter GetAwaiter()
        {
            return m_awaiter;
        }



        public struct ContextSwitchAwaiter : INotifyCompletion
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private bool m_isCompleted;

            Action<Action> m_trigger;

            public bool IsCompleted { get => m_isCompleted; private set => m_isCompleted = value; }

            public void GetResult()
            {
            }

            /// <summary>
            /// The trigger is used once and cleared. With no trigger, the continuation is never
            /// invoked and the awaiting method does not resume.
            /// </summary>
            public void OnCompleted(Action continuation)
            {
                if (continuation == null)
                    return;

                Action<Action> trigger = m_trigger;
                m_trigger = null;

                if (trigger != null)
                {
                    trigger(continuation);
                }
             }

            /// <summary>
            /// If this is set before the await, the await continues synchronously and the trigger
            /// is not used.
            /// </summary>
            public void SetComplete()
            {
                IsCompleted = true;
            }

            public void SetTrigger( Action<Action> trigger )
            {
                m_trigger = trigger;
            }
        }
    }
  
}
