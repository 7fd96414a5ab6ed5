using System;

namespace MibeRio.EaoRevit
{
    /// <summary>
    /// IFC global ids: a 128-bit value written as 22 characters of the IFC base-64 alphabet,
    /// the first character carrying the top 2 bits and each further one 6 bits.
    /// </summary>
    public static class GlobalId
    {
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        /// <summary>
        /// Turns a 22-character IFC global id into the Guid it encodes (most significant byte first,
        /// as the Guid is written).
        /// </summary>
        public static Guid Parse(string globalId)
        {
            if (globalId == null || globalId.Length != 22)
                throw new FormatException("An IFC global id has 22 characters");
            byte[] bytes = new byte[16];
            int first = Alphabet.IndexOf(globalId[0]);
            if (first < 0 || first > 3)
                throw new FormatException("Invalid IFC global id: " + globalId);
            ulong high = 0;
            ulong low = (ulong)first;
            for (int i = 1; i < 22; i++)
            {
                int digit = Alphabet.IndexOf(globalId[i]);
                if (digit < 0)
                    throw new FormatException("Invalid IFC global id: " + globalId);
                // 128-bit shift left by 6 across (high, low), then add the digit.
                high = (high << 6) | (low >> 58);
                low = (low << 6) | (uint)digit;
            }
            for (int i = 0; i < 8; i++)
            {
                bytes[7 - i] = (byte)(high >> (8 * i));
                bytes[15 - i] = (byte)(low >> (8 * i));
            }
            return new Guid(bytes, bigEndian: true);
        }
    }
}
