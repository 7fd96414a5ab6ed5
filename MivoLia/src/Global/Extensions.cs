using System.IO;

namespace MivoLia.Global
{
    public static class Extensions
    {
        /// <summary>
        /// The rest of the stream from its current position.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        public static string SerializeToString<T>(this T value)
        {
            return JsonHelper.SerializeToString(value);
        }
    }
}
