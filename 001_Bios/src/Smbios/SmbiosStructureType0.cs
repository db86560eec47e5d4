/*
 * Decodes the BIOS information structure. Parse reads the fixed fields in table order after the
 * shared header, and ToString renders them as indented text, gated by the SMBIOS version the
 * caller passes. String-valued fields hold string numbers resolved through GetString. The
 * characteristics are shown as a list of flag lines.
 */
namespace Bios.Smbios
{
    public class SmbiosStructureType0 : SmbiosStructureHeader
    {
        public byte Vendor { get; set; }

        public byte BIOSVersion { get; set; }

        public ushort BIOSStartingAddressSegment { get; set; }

        public byte BIOSReleaseDate { get; set; }

        public byte BIOSROMSize { get; set; }

        /// <summary>
        /// Eight flag bytes; bit ordinal n is bit n mod 8 of byte n / 8.
        /// </summary>
        public byte[] BIOSCharacteristics { get; set; }

        /// <summary>
        /// Two extension flag bytes, tested by direct byte index in ToString.
        /// </summary>
        public byte[] BIOSCharacteristicsExtensionBytes { get; set; }

        public byte SystemBIOSMajorRelease { get; set; }

        public byte SystemBIOSMinorRelease { get; set; }

        public byte ECFirmwareMajorRelease { get; set; }

        public byte ECFirmwareMinorRelease { get; set; }

        public SmbiosStructureType0() : base(0) { }

        internal override void Parse(SmbiosTable smbiosTable)
        {
            // Every field below is read whatever Length says. An EndOfStreamException from any
            // read makes SmbiosParser.Parse drop the whole structure.
            base.Parse(smbiosTable);

            // Vendor, version and release date are string numbers, not text; the text is in
            // Strings, which SmbiosParser fills after Parse.
            Vendor = smbiosTable.GetByte();
            BIOSVersion = smbiosTable.GetByte();
            BIOSStartingAddressSegment = smbiosTable.GetWord();
            BIOSReleaseDate = smbiosTable.GetByte();
            BIOSROMSize = smbiosTable.GetByte();
            // Eight bytes of characteristics flags, a little-endian QWORD read in table order.
            BIOSCharacteristics = smbiosTable.GetBytes(8);
            BIOSCharacteristicsExtensionBytes = smbiosTable.GetBytes(2);
            SystemBIOSMajorRelease = smbiosTable.GetByte();
            SystemBIOSMinorRelease = smbiosTable.GetByte();
            ECFirmwareMajorRelease = smbiosTable.GetByte();
            ECFirmwareMinorRelease = smbiosTable.GetByte();
        }

        /// <summary>
        /// Output uses CRLF line endings and tab indentation, adding lines in version order until a
        /// gate returns.
        /// </summary>
        public override string ToString(byte smbiosMajorVersion, byte smbiosMinorVersion)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            stringBuilder.Append("BIOS Information (Type 0)\r\n");

            // Before major version 2, only the title line is produced.
            if (smbiosMajorVersion < 2)
            {
                return stringBuilder.ToString();
            }

            // Handle prints as a decimal number. The next three lines resolve string numbers, so a
            // number of 0 prints an empty value.
            stringBuilder.Append($"\tHandle: {Handle}\r\n");
            stringBuilder.Append($"\tVendor: {GetString(Vendor)}\r\n");
            stringBuilder.Append($"\tBIOS Version: {GetString(BIOSVersion)}\r\n");
            stringBuilder.Append($"\tBIOS Release Date: {GetString(BIOSReleaseDate)}\r\n");
            // Size is stored as the count of 64K blocks minus one: a value of 15 prints 64 * 16 =
            // 1024K, and 0 prints 64K.
            stringBuilder.Append($"\tBIOS ROM Size: {64 * (BIOSROMSize + 1)}K\r\n");
            stringBuilder.Append($"\tBIOS Characteristics:\r\n");

            if (!GetBit(BIOSCharacteristics, 3))
            {
                stringBuilder.Append("\t\tBIOS\r\n");
            }

            // Ordinals map into the array: 4 through 7 are bits of BIOSCharacteristics[0], 8
            // through 15 of [1], and 16 through 19 of [2], so 19 is bit 3 of byte 2.
            if (GetBit(BIOSCharacteristics, 4))
            {
                stringBuilder.Append("\t\tISA\r\n");
            }

            if (GetBit(BIOSCharacteristics, 5))
            {
                stringBuilder.Append("\t\tMCA\r\n");
            }

            if (GetBit(BIOSCharacteristics, 6))
            {
                stringBuilder.Append("\t\tEISA\r\n");
            }

            if (GetBit(BIOSCharacteristics, 7))
            {
                stringBuilder.Append("\t\tPCI\r\n");
            }

            if (GetBit(BIOSCharacteristics, 8))
            {
                stringBuilder.Append("\t\tPC card (PCMCIA)\r\n");
            }

            if (GetBit(BIOSCharacteristics, 9))
            {
                stringBuilder.Append("\t\tPlug and Play\r\n");
            }

            if (GetBit(BIOSCharacteristics, 10))
            {
                stringBuilder.Append("\t\tAPM\r\n");
            }

            if (GetBit(BIOSCharacteristics, 11))
            {
                stringBuilder.Append("\t\tBIOS is upgradeable (flash)\r\n");
            }

            if (GetBit(BIOSCharacteristics, 12))
            {
                stringBuilder.Append("\t\tBIOS shadowing\r\n");
            }

            if (GetBit(BIOSCharacteristics, 13))
            {
                stringBuilder.Append("\t\tVL-VESA\r\n");
            }

            if (GetBit(BIOSCharacteristics, 14))
            {
                stringBuilder.Append("\t\tESCD support\r\n");
            }

            if (GetBit(BIOSCharacteristics, 15))
            {
                stringBuilder.Append("\t\tBoot from CD\r\n");
            }

            if (GetBit(BIOSCharacteristics, 16))
            {
                stringBuilder.Append("\t\tSelectable boot\r\n");
            }

            if (GetBit(BIOSCharacteristics, 17))
            {
                stringBuilder.Append("\t\tBIOS ROM is socketed\r\n");
            }

            if (GetBit(BIOSCharacteristics, 18))
            {
                stringBuilder.Append("\t\tBoot from PC card (PCMCIA)\r\n");
            }

            if (GetBit(BIOSCharacteristics, 19))
            {
                stringBuilder.Append("\t\tEDD specification\r\n");
            }

            // Versions 2.0 through 2.3 stop here, before the extension bytes. A major version
            // above 2 continues whatever the minor number, so 3.0 prints everything.
            if (smbiosMajorVersion == 2 && smbiosMinorVersion < 4)
            {
                return stringBuilder.ToString();
            }

            // Byte 0 of the extension holds the next eight flags, bits 0 to 7 in order.
            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 0))
            {
                stringBuilder.Append("\t\tACPI\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 1))
            {
                stringBuilder.Append("\t\tUSB Legacy\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 2))
            {
                stringBuilder.Append("\t\tAGP\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 3))
            {
                stringBuilder.Append("\t\tI2O Boot\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 4))
            {
                stringBuilder.Append("\t\tLS-120 SuperDisk boot\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 5))
            {
                stringBuilder.Append("\t\tATAPI ZIP drive boot\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 6))
            {
                stringBuilder.Append("\t\t1394 boot\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[0], 7))
            {
                stringBuilder.Append("\t\tSmart battery\r\n");
            }

            // Byte 1 contributes bits 0 to 6; bit 7 is not tested.
            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 0))
            {
                stringBuilder.Append("\t\tBIOS Boot specification\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 1))
            {
                stringBuilder.Append("\t\tFunction key-initiated network service boot\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 2))
            {
                stringBuilder.Append("\t\tEnabled targeted content distribution\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 3))
            {
                stringBuilder.Append("\t\tUEFI Specification\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 4))
            {
                stringBuilder.Append("\t\tSMBIOS Table describes a virtual machine\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 5))
            {
                stringBuilder.Append("\t\tManufacturing mode is supported\r\n");
            }

            if (GetBit(BIOSCharacteristicsExtensionBytes[1], 6))
            {
                stringBuilder.Append("\t\tManufacturing mode is enabled\r\n");
            }

            // The embedded controller releases print as raw numbers, not string lookups.
            stringBuilder.Append($"\tEmbedded Controller Firmware Major Release: {ECFirmwareMajorRelease}\r\n");
            stringBuilder.Append($"\tEmbedded Controller Firmware Minor Release: {ECFirmwareMinorRelease}\r\n");

            return stringBuilder.ToString();
        }
    }
}
