// Stands in for Revit's API (the host program): the exceptions the host throws.
using System;

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        internal ApplicationException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        internal OperationCanceledException() : base("The user aborted the pick operation.") { }
    }

    public class InvalidOperationException : ApplicationException
    {
        internal InvalidOperationException(string message) : base(message) { }
    }

    /// <summary>
    /// This derives from System.ArgumentException; Revit's derives from its ApplicationException.
    /// </summary>
    public class ArgumentException : System.ArgumentException
    {
        internal ArgumentException(string message) : base(message) { }
    }

    public class ArgumentNullException : ArgumentException
    {
        internal ArgumentNullException(string paramName) : base("The argument " + paramName + " is null.") { }
    }

    public class FileNotFoundException : ApplicationException
    {
        internal FileNotFoundException(string message) : base(message) { }
    }
}
