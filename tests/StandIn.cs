using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Windows API stand-in's state directory, named by WIN32_STANDIN_DIR; the tests that use
    /// it share one collection and so run one after another.
    /// </summary>
    internal static class StandIn
    {
        public static readonly string Dir = Directory.CreateDirectory(Environment.GetEnvironmentVariable("WIN32_STANDIN_DIR")).FullName;

        public static string PathOf(string name) => Path.Combine(Dir, name);

        public static void Write(string name, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
            File.WriteAllBytes(PathOf(name), data);
        }

        public static void WriteText(string name, string text) => Write(name, Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// The RSMB file: the RawSMBIOSData header, then the records.
        /// </summary>
        public static void WriteSmbios(byte major, byte minor, params byte[][] records)
        {
            byte[] table = records.SelectMany(r => r).ToArray();
            Write("RSMB", new byte[] { 0, major, minor, 0 }.Concat(BitConverter.GetBytes(table.Length)).Concat(table).ToArray());
        }

        /// <summary>
        /// One record: type, length, handle, the rest of the formatted area, then its strings.
        /// </summary>
        public static byte[] Record(byte type, ushort handle, byte[] formatted, params string[] strings)
        {
            var record = new List<byte> { type, (byte)(4 + formatted.Length) };
            record.AddRange(BitConverter.GetBytes(handle));
            record.AddRange(formatted);
            foreach (string s in strings)
                record.AddRange(Encoding.ASCII.GetBytes(s + "\0"));
            record.Add(0);
            if (strings.Length == 0)
                record.Add(0);
            return record.ToArray();
        }

        /// <summary>
        /// BIOS record of version 2.4: vendor, version and date strings, a 1024K ROM, PCI (bit 7),
        /// upgradeable flash (bit 11) and, in the extension bytes, ACPI; EC firmware 3.4.
        /// </summary>
        public static byte[] Type0() => Record(0, 0,
            new byte[] { 1, 2, 0x00, 0xE8, 3, 0x0F, 0x80, 0x08, 0, 0, 0, 0, 0, 0, 0x01, 0, 1, 2, 3, 4 },
            "LENOVO", "N2HET77W (1.60 )", "02/06/2024");

        /// <summary>
        /// System record of version 2.4 with the given version string (string 3).
        /// </summary>
        public static byte[] Type1(string version) => Record(1, 1,
            new byte[] { 1, 2, 3, 4 }.Concat(Enumerable.Range(1, 16).Select(i => (byte)i)).Concat(new byte[] { 6, 5, 6 }).ToArray(),
            "LENOVO", "20XW", version, "PF2ABCDE", "LENOVO_MT_20XW", "ThinkPad X1");

        /// <summary>
        /// Baseboard record with one contained handle and the given asset tag string number.
        /// </summary>
        public static byte[] Type2(byte assetTag = 5) => Record(2, 2,
            new byte[] { 1, 2, 3, 4, assetTag, 0x09, 6, 0x03, 0x00, 0x0A, 1, 0x34, 0x12 },
            "LENOVO", "20XWCTO1WW", "SDK0J40697", "L1HF2AB", "Not Available", "Top");
    }

    [CollectionDefinition("StandIn", DisableParallelization = true)]
    public class StandInCollection { }
}
