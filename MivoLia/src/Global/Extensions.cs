using System.Collections;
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

        /// <summary>
        /// Folds the hash codes of the items in order, a null item as 0, so sequences that
        /// SequenceEqual finds equal hash alike.
        /// </summary>
        public static int SequenceHashCode(this IEnumerable items)
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in items)
                    hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
                return hash;
            }
        }

        public static string SerializeToString<T>(this T value)
        {
            return JsonHelper.SerializeToString(value);
        }
    }
}
