/*
 * Reads the raw SMBIOS table through the Windows firmware table API and keeps its header, so the
 * version properties reflect the last ReadRawData call and read zero before it.
 */
using Bios.Smbios.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Bios.Smbios.Windows
{
    internal class SmbiosParserOnWindows : ISmbiosReader 
    {
        private const UInt32 RSMB = 0x52534D42;
        private RawSMBIOSData _rawData;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern UInt32 GetSystemFirmwareTable(UInt32 FirmwareTableProviderSignature, UInt32 FirmwareTableID, IntPtr pFirmwareTableBuffer, UInt32 BufferSize);

        public byte SmbiosMajorVersion => _rawData.SMBIOSMajorVersion;

        public byte SmbiosMinorVersion => _rawData.SMBIOSMinorVersion;

        public byte DmiRevision => _rawData.DmiRevision;

        public byte[] ReadRawData()
        {
            // The first call passes no buffer and only asks for the size. Zero means failure,
            // reported from the last Win32 error.
            uint firmwareTableSize = GetSystemFirmwareTable(RSMB, 0, IntPtr.Zero, 0);

            if (firmwareTableSize == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr firmwareTable = Marshal.AllocHGlobal((int)firmwareTableSize);

            try
            {
                if (GetSystemFirmwareTable(RSMB, 0, firmwareTable, firmwareTableSize) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                _rawData = (RawSMBIOSData)Marshal.PtrToStructure(firmwareTable, typeof(RawSMBIOSData));

                // The returned array is sized from the header's Length, and the copy takes
                // everything after the eight-byte header: a 1000-byte result copies 992 bytes.
                byte[] buffer = new byte[_rawData.Length];

                Marshal.Copy(IntPtr.Add(firmwareTable, Marshal.SizeOf(typeof(RawSMBIOSData))), buffer, 0, (int)firmwareTableSize - Marshal.SizeOf(typeof(RawSMBIOSData)));

                return buffer;
            }
            finally 
            {
                // The unmanaged buffer is freed on every path, including when the second call
                // throws.
                Marshal.FreeHGlobal(firmwareTable);
            }
        }
    }
}
