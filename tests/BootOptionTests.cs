using System;
using System.Linq;
using System.Text;
using OSAL;
using OSAL.Enums.EFI;
using Xunit;

namespace Tests
{
    public class BootOptionTests
    {
        /// <summary>
        /// A load option: attributes, device path length, the UTF-16 description with its
        /// terminator, the device path, then the optional data.
        /// </summary>
        internal static byte[] LoadOption(string description, string devicePath, byte[] optionalData)
        {
            byte[] path = Encoding.Unicode.GetBytes(devicePath + "\0");
            return BitConverter.GetBytes(1u)
                .Concat(BitConverter.GetBytes((ushort)path.Length))
                .Concat(Encoding.Unicode.GetBytes(description + "\0"))
                .Concat(path)
                .Concat(optionalData)
                .ToArray();
        }

        [Fact]
        public void ParsesDescriptionDevicePathAndOptionalData()
        {
            byte[] data = LoadOption("Windows Boot Manager", "HD(1,GPT)", new byte[] { 7, 8, 9 });

            Assert.True(BootOption.Constructor(data, data.Length, out BootOption option));
            Assert.Equal(EfiLoadOptionAttributes.Active, option.Attributes);
            Assert.Equal("Windows Boot Manager", option.Description);
            Assert.Equal("HD(1,GPT)", option.DevicePath);
            Assert.Equal(new byte[] { 7, 8, 9 }, option.OptionalData);
        }

        [Fact]
        public void RejectsShortUnterminatedOrOverlongData()
        {
            byte[] data = LoadOption("Boot", "PciRoot(0)", Array.Empty<byte>());

            // Shorter than the header and an empty description.
            Assert.False(BootOption.Constructor(data, 7, out BootOption option));
            Assert.Null(option);
            // The description has no terminator within the size given.
            Assert.False(BootOption.Constructor(data, 6 + 6, out _));
            // The device path length runs past the data.
            data[4] = 200;
            Assert.False(BootOption.Constructor(data, data.Length, out _));
        }

        [Fact]
        public void ThrowsOnNullDataOrNegativeSize()
        {
            Assert.Throws<ArgumentNullException>(() => BootOption.Constructor(null, 0, out _));
            Assert.Throws<ArgumentOutOfRangeException>(() => BootOption.Constructor(new byte[8], -1, out _));
        }
    }
}
