/*
 * Decodes the system information structure. Parse reads the fixed fields after the header.
 * ToString prints them in steps gated by the SMBIOS version passed in, using a lookup for the
 * wake-up code.
 */
using System;

namespace Bios.Smbios
{
    public class SmbiosStructureType1 : SmbiosStructureHeader
    {
        public byte Manufacturer { get; set; }

        public byte ProductName { get; set; }

        public byte Version { get; set; }

        public byte SerialNumber { get; set; }

        public byte[] UUID {get;set;}

        public byte WakeUpType { get; set; }

        public byte SKUNumber { get; set; }

        public byte Family { get; set; }

        public SmbiosStructureType1() : base(1) { }

        internal override void Parse(SmbiosTable smbiosTable)
        {
            base.Parse(smbiosTable);

            // These four bytes are string numbers resolved later through GetString.
            Manufacturer = smbiosTable.GetByte();
            ProductName = smbiosTable.GetByte();
            Version = smbiosTable.GetByte();
            SerialNumber = smbiosTable.GetByte();
            // The UUID is taken as 16 raw bytes and kept as read.
            UUID = smbiosTable.GetBytes(16);
            WakeUpType = smbiosTable.GetByte();
            SKUNumber = smbiosTable.GetByte();
            Family = smbiosTable.GetByte();
        }

        public override string ToString(byte smbiosMajorVersion, byte smbiosMinorVersion)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            stringBuilder.Append("System Information (Type 1)\r\n");

            // Gates: below 2.0, only the title; 2.0 ends after the serial number; 2.1 to 2.3 add
            // UUID and wake-up type; 2.4 and any major above 2 also add SKU and family.
            if (smbiosMajorVersion < 2)
            {
                return stringBuilder.ToString();
            }

            stringBuilder.Append($"\tHandle: {Handle}\r\n");
            stringBuilder.Append($"\tManufacturer: {GetString(Manufacturer)}\r\n");
            stringBuilder.Append($"\tProduct Name: {GetString(ProductName)}\r\n");
            stringBuilder.Append($"\tVersion: {GetString(Version)}\r\n");
            stringBuilder.Append($"\tSerial Number: {GetString(SerialNumber)}\r\n");

            if (smbiosMajorVersion == 2 && smbiosMinorVersion < 1)
            {
                return stringBuilder.ToString();
            }

            // new Guid(byte[]) needs exactly 16 bytes and reads the first three groups
            // little-endian, so the printed text follows that byte order.
            stringBuilder.Append($"\tUUID: {new Guid(UUID)}\r\n");
            stringBuilder.Append($"\tWake-up Type: {GetWakeUpType(WakeUpType)}\r\n");

            if (smbiosMajorVersion == 2 && smbiosMinorVersion < 4)
            {
                return stringBuilder.ToString();
            }

            stringBuilder.Append($"\tSKU Number: {GetString(SKUNumber)}\r\n");
            stringBuilder.Append($"\tFamily: {GetString(Family)}\r\n");

            return stringBuilder.ToString();
        }

        public string GetWakeUpType(byte wakeUpType)
        {
            // Codes 0x00 to 0x08 have their own text, and every other code falls back to the same
            // text as 0x01. Example: 0x06 gives Power Switch, and 0x2A gives Other.
            switch (wakeUpType)
            {
                case 0x00:
                    return "Reserved";

                case 0x01:
                    return "Other";

                case 0x02:
                    return "Unkown";

                case 0x03:
                    return "APM Timer";

                case 0x04:
                    return "Modem Ring";

                case 0x05:
                    return "LAN Remote";

                case 0x06:
                    return "Power Switch";

                case 0x07:
                    return "PCI PME#";

                case 0x08:
                    return "AC Power Restored";

                default:
                    return "Other";
            }
        }
    }
}
