// Stands in for the embedded browser (CefSharp): a console message written by the page.
using System;

namespace CefSharp
{
    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
