/*
 * Base for parsed SMBIOS structures: holds the string set and offers 1-based string lookup and bit
 * tests for formatting.
 */
using System;
using System.Collections.Generic;

namespace Bios.Smbios
{
    public class SmbiosStructure
    {
        public IList<string> Strings { get; set; }

        public string GetString(byte number)
        {
            // String numbers are 1-based. Number 2 returns Strings[1], while 0, a null list or a
            // number past the end give an empty string.
            var index = number - 1;

            if (index < 0)
            {
                return string.Empty;
            }

            return Strings != null ? index >= Strings.Count ? string.Empty : Strings[index] : string.Empty;
        }

        /// <summary>
        /// Bit ordinals count from the first byte of the array: ordinal 9 reads bit 1 of bitmap[1].
        /// </summary>
        internal bool GetBit(byte[] bitmap, int bitOrdinal)
        {
            // An ordinal at or beyond eight times the array length throws IndexOutOfRangeException
            // here.
            int index = bitOrdinal / 8;

            return GetBit(bitmap[index], bitOrdinal & 0x7);
        }

        internal bool GetBit(byte data, int bitOrdinal)
        {
            // Shifts the wanted bit to position 0: data 0x10 with ordinal 4 gives true.
            return ((data >> bitOrdinal) & 0x1) == 1;
        }

        public virtual string ToString(byte smbiosMajorVersion, byte smbiosMinorVersion)
        {
            return string.Empty;
        }
    }
}
