/*
 * Header at the start of the firmware table buffer, packed with no padding into eight bytes before
 * the table data.
 */
using System.Runtime.InteropServices;

namespace Bios.Smbios.Windows
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RawSMBIOSData
    {
        public byte Used20CallingMethod;
        public byte SMBIOSMajorVersion;
        public byte SMBIOSMinorVersion;
        public byte DmiRevision;
        public uint Length;
    };
}
