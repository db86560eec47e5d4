/*
 * Writes an SMBIOS table with a chosen version into the shared RSMB file, parses it with
 * SmbiosParser, and checks which records are kept and how their strings and fields are read. It
 * also checks how each record type describes itself for a given SMBIOS version. The parser keeps
 * types 0 to 2, so other records serve only to prove that they are skipped.
 */
using System.Linq;
using Bios.Smbios;
using SwissArmyKnife.Exceptions;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class SmbiosTests
    {
        private static SmbiosParser Parse(byte major, byte minor, params byte[][] records)
        {
            StandIn.WriteSmbios(major, minor, records);
            var parser = new SmbiosParser();
            parser.Parse();
            return parser;
        }

        [Fact]
        public void KeepsTypes0To2AndSkipsOthers()
        {
            byte[] chassis = StandIn.Record(3, 9, new byte[] { 1, 0x0A }, "LENOVO");
            SmbiosParser parser = Parse(2, 4, StandIn.Type1("ThinkPad X1 Carbon"), chassis, StandIn.Type0(), StandIn.Type2());

            // The table lists types 1, 3, 0 and 2, yet enumeration yields 0, 1, 2 with type 3
            // gone.
            Assert.Equal(new byte[] { 0, 1, 2 }, parser.Select(s => s.Type).ToArray());
            Assert.Equal(2, parser.SmbiosMajorVersion);
            Assert.Equal(4, parser.SmbiosMinorVersion);
            Assert.False(parser.TryGetStructures(3, out _));

            var system = (SmbiosStructureType1)parser.GetStructures(1).Single();
            Assert.Equal("LENOVO", system.GetString(system.Manufacturer));
            Assert.Equal("ThinkPad X1 Carbon", system.GetString(system.Version));
            Assert.Equal("ThinkPad X1", system.GetString(system.Family));

            var board = (SmbiosStructureType2)parser.GetStructures(2).Single();
            // The bytes 0x34 and 0x12 that follow the count of 1 read little-endian as 0x1234.
            Assert.Equal(new ushort[] { 0x1234 }, board.ContainedObjectHandles);
            Assert.Equal("Top", board.GetString(board.LocationInChassis));
        }

        [Fact]
        public void DropsAShortLastRecordAndThrowsForAnAbsentType()
        {
            byte[] board = StandIn.Type2();
            // The board record declares 4 + 13 formatted bytes, but only 12 bytes and no strings
            // remain, so the parser drops it.
            SmbiosParser parser = Parse(2, 4, StandIn.Type0(), board.Take(12).ToArray());

            Assert.Single(parser);
            Assert.Throws<NotFoundException>(() => parser.GetStructures(2));
        }

        [Fact]
        public void DescribesTheBiosRecordByVersion()
        {
            var bios = (SmbiosStructureType0)Parse(2, 4, StandIn.Type0()).GetStructures(0).Single();

            string v23 = bios.ToString(2, 3);
            Assert.Contains("\tVendor: LENOVO\r\n", v23);
            // The size byte 0x0F gives (15 + 1) × 64K = 1024K.
            Assert.Contains("\tBIOS ROM Size: 1024K\r\n", v23);
            Assert.Contains("\t\tPCI\r\n", v23);
            Assert.Contains("\t\tBIOS is upgradeable (flash)\r\n", v23);
            Assert.DoesNotContain("ACPI", v23);
            Assert.DoesNotContain("Embedded Controller", v23);

            string v24 = bios.ToString(2, 4);
            Assert.Contains("\t\tACPI\r\n", v24);
            Assert.Contains("\tEmbedded Controller Firmware Minor Release: 4\r\n", v24);
            // Version 1.0 yields the heading alone.
            Assert.Equal("BIOS Information (Type 0)\r\n", bios.ToString(1, 0));
        }

        [Fact]
        public void DescribesABoardWithAnAbsentString()
        {
            var board = (SmbiosStructureType2)Parse(3, 0, StandIn.Type2(assetTag: 0)).GetStructures(2).Single();

            string text = board.ToString(3, 0);
            // String number 0 prints as an empty value.
            Assert.Contains("\tSerial Number: L1HF2AB\r\n\tAsset Tag: \r\n", text);
        }

        [Fact]
        public void DescribesTheSystemRecordByVersion()
        {
            var system = (SmbiosStructureType1)Parse(2, 4, StandIn.Type1("ThinkPad")).GetStructures(1).Single();

            string v23 = system.ToString(2, 3);
            // The UUID bytes 01 to 10 print with the first three groups byte-reversed.
            Assert.Contains("\tUUID: 04030201-0605-0807-090a-0b0c0d0e0f10\r\n", v23);
            // The wake-up byte 6 prints as Power Switch.
            Assert.Contains("\tWake-up Type: Power Switch\r\n", v23);
            Assert.DoesNotContain("SKU", v23);

            string v24 = system.ToString(2, 4);
            Assert.Contains("\tSKU Number: LENOVO_MT_20XW\r\n", v24);
            Assert.Contains("\tFamily: ThinkPad X1\r\n", v24);
            // A 2.0 description leaves out even the UUID.
            Assert.DoesNotContain("UUID", system.ToString(2, 0));
        }
    }
}
