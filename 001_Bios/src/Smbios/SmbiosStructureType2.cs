/*
 * Decodes the baseboard information structure. Parse reads the fixed fields and a variable-length
 * handle list. ToString prints the text fields, one line per tested feature flag that is set, and
 * the board type name. Unlike types 0 and 1, ToString prints the same lines whatever version is
 * passed.
 */
using System;

namespace Bios.Smbios
{
    public class SmbiosStructureType2 : SmbiosStructureHeader
    {
        public byte Manufacturer { get; set; }

        public byte Product { get; set; }

        public byte Version { get; set; }

        public byte SerialNumber { get; set; }

        public byte AssetTag { get; set; }

        public byte FeatureFlags { get; set; }

        public byte LocationInChassis { get; set; }

        public ushort ChassisHandle { get; set; }

        public byte BoardType { get; set; }

        public byte NumberOfContainedObjectHandles { get; set; }

        public ushort[] ContainedObjectHandles { get; set; }

        public SmbiosStructureType2() : base(2) { }

        internal override void Parse(SmbiosTable smbiosTable)
        {
            base.Parse(smbiosTable);

            // Manufacturer through AssetTag, and LocationInChassis below, are string numbers;
            // FeatureFlags and BoardType are raw codes.
            Manufacturer = smbiosTable.GetByte();
            Product = smbiosTable.GetByte();
            Version = smbiosTable.GetByte();
            SerialNumber = smbiosTable.GetByte();
            AssetTag = smbiosTable.GetByte();
            FeatureFlags = smbiosTable.GetByte();
            LocationInChassis = smbiosTable.GetByte();
            // ChassisHandle is a two-byte word, like the header's Handle.
            ChassisHandle = smbiosTable.GetWord();
            BoardType = smbiosTable.GetByte();
            // The count drives the list length: 0 gives an empty array, and 3 reads three more
            // words, six bytes, from the table.
            NumberOfContainedObjectHandles = smbiosTable.GetByte();
            // The array is sized from a byte count, so it holds at most 255 handles.
            ContainedObjectHandles = new ushort[NumberOfContainedObjectHandles];

            for (int i = 0; i < NumberOfContainedObjectHandles; i++) 
            {
                ContainedObjectHandles[i] = smbiosTable.GetWord();
            }
        }

        public override string ToString(byte smbiosMajorVersion, byte smbiosMinorVersion)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            stringBuilder.Append("Baseboard Information (Type 2)\r\n");
            // Handle prints as a decimal number.
            stringBuilder.Append($"\tHandle: {Handle}\r\n");
            stringBuilder.Append($"\tManufacturer: {GetString(Manufacturer)}\r\n");
            stringBuilder.Append($"\tProduct: {GetString(Product)}\r\n");
            stringBuilder.Append($"\tVersion: {GetString(Version)}\r\n");
            stringBuilder.Append($"\tSerial Number: {GetString(SerialNumber)}\r\n");
            stringBuilder.Append($"\tAsset Tag: {GetString(AssetTag)}\r\n");
            stringBuilder.Append("\tFeatures:\r\n");

            // Flags are listed from bit 4 down to bit 0, and bits 5 to 7 are not tested. Example:
            // 0x09 prints the replaceable line and the hosting board line.
            if (GetBit(FeatureFlags, 4))
            {
                stringBuilder.Append("\t\tThe board is hot swappable\r\n");
            }

            if (GetBit(FeatureFlags, 3))
            {
                stringBuilder.Append("\t\tThe board is replaceable\r\n");
            }

            if (GetBit(FeatureFlags, 2))
            {
                stringBuilder.Append("\t\tThe board is removable\r\n");
            }

            if (GetBit(FeatureFlags, 1))
            {
                stringBuilder.Append("\t\tThe board requires at least one daughter board\r\n");
            }

            if (GetBit(FeatureFlags, 0))
            {
                stringBuilder.Append("\t\tThe board is a hosting board\r\n");
            }

            // LocationInChassis goes through GetString, while ChassisHandle prints as a decimal
            // number.
            stringBuilder.Append($"\tLocation in Chassis: {GetString(LocationInChassis)}\r\n");
            stringBuilder.Append($"\tChassis Handle: {ChassisHandle}\r\n");
            stringBuilder.Append($"\tBoard Type: {GetBoardType(BoardType)}\r\n");

            return stringBuilder.ToString();
        }

        public string GetBoardType(byte boardType)
        {
            // Codes 0x01 to 0x0D have names, while 0x00 and anything above 0x0D fall back to the
            // same text as 0x02. Example: 0x0A gives Motherboard, and 0x0E gives Other.
            switch (boardType)
            {
                case 0x01:
                    return "Unknown";

                case 0x02:
                    return "Other";

                case 0x03:
                    return "Server Blade";

                case 0x04:
                    return "Connectivity Switch";

                case 0x05:
                    return "System Management Module";

                case 0x06:
                    return "Processor Module";

                case 0x07:
                    return "I/O Module";

                case 0x08:
                    return "Memory Module";

                case 0x09:
                    return "Daughter Board";

                case 0x0A:
                    return "Motherboard";

                case 0x0B:
                    return "Processor/Memory Module";

                case 0x0C:
                    return "Processor/IO Module";

                case 0x0D:
                    return "Interconnect Board";

                default:
                    return "Other";
            }
        }
    }
}
