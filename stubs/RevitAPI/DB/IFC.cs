// Stands in for Revit's API (the host program): the IFC exporter's id helper.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Autodesk.Revit.DB.IFC
{
    public static class ExporterIFCUtils
    {
        const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        // One stable IFC id per element: a GUID derived from the element's unique id, written in IFC's
        // 22-character compressed form (first character carries 2 bits, the other 21 six bits each).
        public static string CreateAlternateGUID(Element element)
        {
            if (element == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(element));
            byte[] hash;
            using (var md5 = MD5.Create()) hash = md5.ComputeHash(Encoding.UTF8.GetBytes(element.UniqueId));
            var guid = new Guid(hash);
            byte[] bytes = guid.ToByteArray();
            // Big-endian order of the GUID's 128 bits, as it is written in text.
            byte[] be = new byte[16];
            be[0] = bytes[3]; be[1] = bytes[2]; be[2] = bytes[1]; be[3] = bytes[0];
            be[4] = bytes[5]; be[5] = bytes[4]; be[6] = bytes[7]; be[7] = bytes[6];
            Array.Copy(bytes, 8, be, 8, 8);
            var sb = new StringBuilder(22);
            sb.Append(Alphabet[be[0] >> 6]);
            int bit = 2;
            for (int i = 0; i < 21; i++)
            {
                int value = 0;
                for (int b = 0; b < 6; b++, bit++)
                    value = (value << 1) | ((be[bit / 8] >> (7 - bit % 8)) & 1);
                sb.Append(Alphabet[value]);
            }
            return sb.ToString();
        }
    }
}
