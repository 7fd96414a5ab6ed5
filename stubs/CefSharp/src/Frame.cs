// Stands in for the embedded browser (CefSharp): the page's main frame. The stand-in has no script
// engine: it keeps every script it is given and answers each with a failed response.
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
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    internal class Frame : IFrame
    {
        private readonly string m_Url;
        private readonly List<string> m_Scripts = new List<string>();

        internal Frame(string url) => m_Url = url;

        internal IReadOnlyList<string> Scripts => m_Scripts;

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            lock (m_Scripts) m_Scripts.Add(script);
            return Task.FromResult(new JavascriptResponse
            {
                Success = false,
                Message = "No script engine to run the script in " + (m_Url ?? "about:blank"),
                Result = null
            });
        }
    }
}
