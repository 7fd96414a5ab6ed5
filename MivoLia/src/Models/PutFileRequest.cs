using System.IO;

namespace MivoLia.Models
{
    /// <summary>
    /// A file sent with a multipart request.
    /// </summary>
    public class PutFileRequest
    {
        public Stream InputStream { get; set; }

        public string FileName { get; set; }
    }
}
