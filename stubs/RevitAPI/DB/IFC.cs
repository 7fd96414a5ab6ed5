// Stands in for Revit's API (the host program): the IFC exporter's id helper.
using System.Security.Cryptography;
using System.Text;

namespace Autodesk.Revit.DB.IFC
{
    public static class ExporterIFCUtils
    {
        const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        // One stable IFC id per element: a GUID derived from the element's unique id (its 128 bits in the order
        // they are written in text), in IFC's 22-character compressed form (first character carries 2 bits, the
        // other 21 six bits each).
        public static string CreateAlternateGUID(Element element)
        {
            if (element == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(element));
            byte[] bits = MD5.HashData(Encoding.UTF8.GetBytes(element.UniqueId));
            var sb = new StringBuilder(22);
            sb.Append(Alphabet[bits[0] >> 6]);
            int bit = 2;
            for (int i = 0; i < 21; i++)
            {
                int value = 0;
                for (int b = 0; b < 6; b++, bit++)
                    value = (value << 1) | ((bits[bit / 8] >> (7 - bit % 8)) & 1);
                sb.Append(Alphabet[value]);
            }
            return sb.ToString();
        }
    }
}
