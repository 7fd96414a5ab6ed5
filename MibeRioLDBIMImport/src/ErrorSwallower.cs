using System.Collections.Generic;
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common.Async;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Failures preprocessor for the import's transactions: warnings are swallowed, errors are kept
    /// and recorded, and LogTransactionErrors writes the recorded errors to the async context.
    /// </summary>
    public class ErrorSwallower : IFailuresPreprocessor
    {
        public enum Mode
        {
            /// <summary>Errors roll the transaction back without asking the user.</summary>
            IgnoreErrors,
            /// <summary>Errors are left to Revit, so the change is committed only if the user confirms.</summary>
            ConfirmedOnly
        }

        private readonly AsyncContext m_asyncContext;
        private readonly Mode m_mode;
        private readonly List<string> m_errors = new List<string>();

        public ErrorSwallower(AsyncContext asyncContext, Mode mode)
        {
            m_asyncContext = asyncContext;
            m_mode = mode;
        }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            bool hasErrors = false;
            foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages())
            {
                if (failure.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(failure);
                    continue;
                }
                hasErrors = true;
                m_errors.Add(failure.GetDescriptionText());
            }
            if (hasErrors && m_mode == Mode.IgnoreErrors)
                return FailureProcessingResult.ProceedWithRollBack;
            return FailureProcessingResult.Continue;
        }

        /// <summary>
        /// Logs the errors recorded so far and forgets them. Without an async context nothing is
        /// logged.
        /// </summary>
        public void LogTransactionErrors()
        {
            foreach (string error in m_errors)
            {
                m_asyncContext?.LogError(error);
            }
            m_errors.Clear();
        }
    }
}
