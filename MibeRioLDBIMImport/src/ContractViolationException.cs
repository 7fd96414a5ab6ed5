using System;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Thrown when a collecting operation is set to stop at its first failure.
    /// </summary>
    public class ContractViolationException : Exception
    {
        public ContractViolationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
