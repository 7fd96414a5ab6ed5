// Stands in for the embedded browser (CefSharp): the page's main frame. The stand-in has no script
// engine: it keeps every script it is given and answers each with no result.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IFrame
    {
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
    }

    public class JavascriptResponse
    {
        public object Result { get; }
    }

    internal class Frame : IFrame
    {
        private readonly List<string> m_Scripts = new List<string>();

        internal IReadOnlyList<string> Scripts => m_Scripts;

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            lock (m_Scripts) m_Scripts.Add(script);
            return Task.FromResult(new JavascriptResponse());
        }
    }
}
