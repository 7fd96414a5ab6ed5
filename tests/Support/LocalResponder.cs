/*
 * The constructor picks a free loopback port, starts an HttpListener on it and runs ServeAsync in
 * the background. Tests register replies with On and read Requests afterwards. ServeAsync records
 * each request before looking up its handler, so unmatched or failing calls still appear in
 * Requests. The handlers and requests are shared between the test thread and the serve loop, and
 * each collection is guarded by a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace MibeRio.Tests.Support
{
    /// <summary>
    /// A small HTTP responder on http://127.0.0.1:&lt;free port&gt;/ for client tests: it records
    /// every request and answers from the handler registered for the request's path (404 when
    /// none is).
    /// </summary>
    public sealed class LocalResponder : IDisposable
    {
        public sealed record Request(string Method, string PathAndQuery, IReadOnlyDictionary<string, string> Headers, byte[] Body)
        {
            public string BodyText => Encoding.UTF8.GetString(Body);

            /// <summary>
            /// Returns null rather than throwing when the header is absent; the lookup ignores case
            /// because the dictionary is built with OrdinalIgnoreCase.
            /// </summary>
            public string Header(string name) => Headers.TryGetValue(name, out var value) ? value : null;
        }

        public sealed record Reply(int Status, byte[] Body, string ContentType)
        {
            public static Reply Json(string json, int status = 200) => new(status, Encoding.UTF8.GetBytes(json), "application/json");

            public static Reply Bytes(byte[] body, int status = 200) => new(status, body, "application/octet-stream");
        }

        private readonly HttpListener m_Listener = new();
        /// <summary>
        /// Keys are paths without a query, and matching ignores case, so "/api/folder/add" also
        /// reaches a handler registered for "/api/Folder/Add".
        /// </summary>
        private readonly Dictionary<string, Func<Request, Reply>> m_Handlers = new(StringComparer.OrdinalIgnoreCase);
        private readonly List<Request> m_Requests = new();

        public LocalResponder()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped at once so that
            // HttpListener can bind the same number, though another process could take it in
            // between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            _ = Task.Run(ServeAsync);
        }

        /// <summary>The base address, ending in '/'.</summary>
        public string BaseUrl { get; }

        /// <summary>The requests received so far, in order.</summary>
        public IReadOnlyList<Request> Requests
        {
            // Returns a copy, so the caller can enumerate it while the serve loop keeps adding
            // requests.
            get { lock (m_Requests) return m_Requests.ToArray(); }
        }

        /// <summary>Answers requests to <paramref name="path"/> (no query, e.g. "/api/User/Get").</summary>
        public void On(string path, Func<Request, Reply> handler)
        {
            // Registering the same path again replaces the earlier handler.
            lock (m_Handlers) m_Handlers[path] = handler;
        }

        /// <summary>
        /// Every request to this path gets the same Reply object.
        /// </summary>
        public void On(string path, Reply reply) => On(path, _ => reply);

        private async Task ServeAsync()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose closes the listener, and returning here ends
                // the loop.
                try { context = await m_Listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }

                try
                {
                    using var body = new MemoryStream();
                    // The whole body is read before replying, so both the recorded request and the
                    // handler see all of it.
                    await context.Request.InputStream.CopyToAsync(body).ConfigureAwait(false);
                    var headers = context.Request.Headers.AllKeys.ToDictionary(k => k, k => context.Request.Headers[k], StringComparer.OrdinalIgnoreCase);
                    // RawUrl keeps the query and its percent-encoding exactly as sent, which the
                    // DELETE test compares. The handler lookup below uses Url.AbsolutePath
                    // instead, which has no query.
                    var request = new Request(context.Request.HttpMethod, context.Request.RawUrl, headers, body.ToArray());
                    lock (m_Requests) m_Requests.Add(request);

                    Func<Request, Reply> handler;
                    lock (m_Handlers) m_Handlers.TryGetValue(context.Request.Url.AbsolutePath, out handler);
                    Reply reply;
                    // A handler exception becomes a 500 whose message names the exception type, so
                    // the client gets a failure reply instead of waiting on an unanswered request.
                    try { reply = handler?.Invoke(request) ?? Reply.Json("{\"message\":\"no handler\"}", 404); }
                    catch (Exception ex) { reply = Reply.Json("{\"message\":\"handler failed: " + ex.GetType().Name + "\"}", 500); }

                    context.Response.StatusCode = reply.Status;
                    context.Response.ContentType = reply.ContentType;
                    // Setting ContentLength64 sends the body with a fixed length rather than
                    // chunked encoding.
                    context.Response.ContentLength64 = reply.Body.Length;
                    await context.Response.OutputStream.WriteAsync(reply.Body).ConfigureAwait(false);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The client went away; keep serving the others.
                }
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }
}
