/*
 * Carries cancellation, step-based progress and logging for a long-running operation, and fans
 * them out to subscribers. A context built with a parent forwards its log calls, its done signal
 * and every subscription to that parent, so a chain of nested contexts reports through its root.
 * Messages logged before any log subscriber exists are kept in a backlog and replayed to each
 * subscriber when it is added. Progress is turned into a percentage from the current step and the
 * count given to SetSteps. Disposing cancels the token, logs a translated "Done." if LogDone was
 * called, and sends an empty string to the static status reporters.
 */
using MibeRio.LDBIM.Import.Common.XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace MibeRio.LDBIM.Import.Common.Async
{
    public class AsyncContext : IDisposable
    {
        /// <summary>
        /// Number of four-space indents the Log* helpers use when their indent argument is
        /// negative. A child passes the indent to its parent unchanged, so a default indent
        /// resolves against the root's TabIndent, not the child's.
        /// </summary>
        public int TabIndent { get; set; } = 0;
        const string IndentText = "    ";

        CancellationTokenSource m_cancellationSource = new CancellationTokenSource();
        #region TaskSources
        /// <summary>
        /// Created on the first Log call that finds no log subscriber. It is never cleared, so
        /// every later subscriber is sent the whole backlog.
        /// </summary>
        List<string> m_backLog;
        #endregion TaskSources
        #region Event_Delcarations
        /// <summary>
        /// Static, so it is shared by every context in the process; it receives each message a root
        /// context logs, before the instance subscribers do.
        /// </summary>
        static event Action<string> m_statusReporter;
        event Action<string> m_onLog;
        event Action<int> m_onProgress;
        event Action m_onDone;
        #endregion Event_Declartions

        #region Private_Members
        /// <summary>
        /// Protected so that overrides of the virtual SetStep can take the same lock.
        /// </summary>
        protected object m_Lock = new object(); 
        /// <summary>
        /// Should only be accessed while holding the lock.
        /// </summary>
        int m_CurrentStep = 0;
        int m_Steps = 0;
        bool m_done = false;

        CancellationToken m_cancellationToken;

        AsyncContext m_parent;
        #endregion Private_Members

        #region Trivial_Ctor
        /// <summary>
        /// The parent takes over logging, the done signal and subscriptions, but each context keeps
        /// its own cancellation source, so cancelling a parent does not cancel a child's token.
        /// </summary>
        public AsyncContext( AsyncContext parent = null )
        {
            m_cancellationToken = m_cancellationSource.Token;
            CanCancel = true;
            m_parent = parent;
        }
        #endregion Trivial_Ctor

        public CancellationTokenSource CancellationTokenSource
        {
            get
            {
                return m_cancellationSource;
            }
        }

        public CancellationToken CancellationToken
        {
            get
            {
                // When CanCancel is false, callers get CancellationToken.None, so their waits
                // cannot be cancelled even after Cancel has been called.
                return CanCancel ? m_cancellationToken : CancellationToken.None;
            }
        }

        /// <summary>
        /// Signals the source whatever CanCancel says; CanCancel only decides whether the token is
        /// handed out and whether ThrowIfCancellationRequested throws.
        /// </summary>
        public void Cancel()
        {
            m_cancellationSource.Cancel();
        }

        public bool CanCancel { get; set; }

        #region Progress_Reporting
        public int CurrentStep
        {
            get
            {
                lock (m_Lock)
                {
                    return m_CurrentStep;
                }
            }
        }

        public int Steps
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Steps;
                }
            }
        }

        public void ResetStep()
        {
            m_CurrentStep = 0;
        }

        public void IncStep()
        {
            // Goes through SetStep, so each increment also raises a progress report.
            SetStep(m_CurrentStep + 1);
        }

        /// <summary>
        /// A step of zero or less keeps the current step but still reports progress. Integer
        /// division truncates: step 3 of 8 gives 300 / 8 = 37, and with no step count set the
        /// report is 0. Subscribers run while the lock is held.
        /// </summary>
        public virtual void SetStep(int step)
        {
            lock (m_Lock)
            {
                if (step > 0)
                    m_CurrentStep = step;

                if (m_onProgress != null)
                {
                    var progressPercentage = m_Steps > 0 ? m_CurrentStep * 100 / m_Steps : 0;
                    m_onProgress(progressPercentage);
                }
            }
        }
        /// <summary>
        /// Zero or a negative count stores 0, which makes SetStep report 0%.
        /// </summary>
        public void SetSteps(int steps)
        {
            m_Steps = 0;
            if (steps > 0)
                m_Steps = steps;
        }

        #endregion Progress_Reporting

        #region Exception_Mangement
        /// <summary>
        /// Throws only when CanCancel is true and Cancel has been called.
        /// </summary>
        public void ThrowIfCancellationRequested()
        {
            if (CanCancel)
                m_cancellationToken.ThrowIfCancellationRequested();
        }
        #endregion Exception_Mangement

        #region Logging
        /// <summary>
        /// Only a root context gets past the first check. The text must not be null. Only trailing
        /// '\n' characters are removed, one per pass: "a\n\n" becomes "a", while "a\r\n" becomes
        /// "a\r".
        /// </summary>
        public void Log(string text)
        {
            if (m_parent != null)
            {
                m_parent.Log(text);
                return;
            }

            for (; text.EndsWith("\n"); text = text.Substring(0, text.Length - 1))
            {
            }
            // Status reporters get every message, whether or not a log subscriber exists.
            if (m_statusReporter != null)
            {
                m_statusReporter(text);
            }

            if (m_onLog != null)
            {
                m_onLog(text);
            }
            else
            {
                if (m_backLog == null)
                    m_backLog = new List<string>();
                m_backLog.Add(text);
            }
        }
        /// <summary>
        /// The message becomes the indent, the local long time, a space and the text, so indent 2
        /// puts eight spaces before the time.
        /// </summary>
        public void LogInformation(string text, int indent = -1 )
        {
            if (m_parent != null)
            {
                m_parent.LogInformation(text, indent);
                return;
            }

            if( indent < 0 )
            {
                indent = TabIndent;
            }

            StringBuilder sbIndent = new StringBuilder();
            for(int i = 0; i < indent; i++ )
            {
                sbIndent.Append(IndentText);
            }

            for (; text.EndsWith("\n"); text = text.Substring(0, text.Length - 1))
            {
            }

            text = sbIndent.ToString() + DateTime.Now.ToLongTimeString() + " " + text;

            Log(text);
        }
        
        /// <summary>
        /// Same layout as LogInformation, with the tag [WRN] between the time and the text.
        /// </summary>
        public void LogWarning(string text, int indent = -1)
        {
            if (m_parent != null)
            {
                m_parent.LogWarning(text, indent);
                return;
            }
            if (indent < 0)
            {
                indent = TabIndent;
            }

            StringBuilder sbIndent = new StringBuilder();
            for (int i = 0; i < indent; i++)
            {
                sbIndent.Append(IndentText);
            }
            for (; text.EndsWith("\n"); text = text.Substring(0, text.Length - 1))
            {
            }

            text = sbIndent.ToString() + DateTime.Now.ToLongTimeString() + " [WRN] " + text;

            Log(text);
        }

        /// <summary>
        /// Same layout as LogInformation, with the tag [ERR] between the time and the text.
        /// </summary>
        public void LogError(string text, int indent = -1)
        {
            if (m_parent != null)
            {
                m_parent.LogError(text, indent);
                return;
            }
            if (indent < 0)
            {
                indent = TabIndent;
            }


            StringBuilder sbIndent = new StringBuilder();
            for (int i = 0; i < indent; i++)
            {
                sbIndent.Append(IndentText);
            }
            for (; text.EndsWith("\n"); text = text.Substring(0, text.Length - 1))
            {
            }

            text = sbIndent.ToString() + DateTime.Now.ToLongTimeString() + " [ERR] " + text;

            Log(text);
        }

        /// <summary>
        /// Same layout as LogInformation, with the tag [FTL] between the time and the text.
        /// </summary>
        public void LogCritical(string text, int indent = -1)
        {
            if (m_parent != null)
            {
                m_parent.LogCritical(text, indent);
                return;
            }
            if (indent < 0)
            {
                indent = TabIndent;
            }


            StringBuilder sbIndent = new StringBuilder();
            for (int i = 0; i < indent; i++)
            {
                sbIndent.Append(IndentText);
            }
            // Unlike the other helpers, this one accepts null and logs the word "Null" in its
            // place.
            text = text ?? "Null";
            for (; text.EndsWith("\n"); text = text.Substring(0, text.Length - 1))
            {
            }

            text = sbIndent.ToString() + DateTime.Now.ToLongTimeString() + " [FTL] " + text;

            Log(text);
        }

        /// <summary>
        /// Subscribers run before m_done is set. The flag is what makes Dispose log "Done.".
        /// </summary>
        public void LogDone()
        {
            if (m_parent != null)
            {
                m_parent.LogDone();
                return;
            }
            if (m_onDone != null)
            {
                m_onDone();
            }
            m_done = true;
        }

        #region OperationSubscription

        public void AddDoneSubscriber(Action action )
        {
            if (m_parent != null)
            {
                m_parent.AddDoneSubscriber(action);
                return;
            }
            m_onDone += action;
        }

        /// <summary>
        /// The backlog goes only to the new subscriber, after it has been attached. Once any
        /// subscriber exists, new messages skip the backlog, so a later subscriber gets only what
        /// was logged before the first one.
        /// </summary>
        public void AddLogSubscriber(Action<string> action)
        {
            if (m_parent != null)
            {
                m_parent.AddLogSubscriber(action);
                return;
            }
            m_onLog += action;
            if (m_backLog != null)
            {
                foreach (var s in m_backLog)
                    action(s);
            }
        }

        public void AddProgressSubscriber(Action<int> action)
        {
            if (m_parent != null)
            {
                m_parent.AddProgressSubscriber(action);
                return;
            }
            m_onProgress += action;
        }
        
        /// <summary>
        /// Static, so it applies to every context, including those created later.
        /// </summary>
        public static void AddStatusReporter(Action<string> action)
        {
            m_statusReporter += action;
        }

        #endregion OperationSubscription
        #endregion Logging

        #region IDisposable_Patterns

        bool disposedValue = false;
        /// <summary>
        /// Runs its body only once. The "Done." line goes through TR.Get and Log, so it is
        /// translated and reaches log subscribers or the backlog.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Cancel();
                    if (m_done)
                        Log(TR.Get( "Done." ));
                    if (m_statusReporter != null)
                    {
                        m_statusReporter("");
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable_Patterns
    }
}
