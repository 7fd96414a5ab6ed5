using System.Net;

namespace MivoLia.Models
{
    /// <summary>
    /// Status and message of a call.
    /// </summary>
    public class MessageResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Status and message of a call plus the value it returned.
    /// </summary>
    public class ValueResponse<T> : MessageResponse
    {
        public T Value { get; set; }
    }
}
