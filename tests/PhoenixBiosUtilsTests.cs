/*
 * Checks the password-hash helpers. Hashing turns text into a SHA-256 digest of its UTF-16 bytes,
 * and the set and equality checks treat a missing hash like an all-zero one.
 */
using System;
using Bios.Phoenix;
using Xunit;

namespace Tests
{
    public class PhoenixBiosUtilsTests
    {
        [Fact]
        public void HashIsSha256OfUtf16AndEmptyGivesNull()
        {
            Assert.Equal(
                Convert.FromHexString("13e228567e8249fce53337f25d7970de3bd68ab2653424c7b8f9fd05e33caedf"),
                PhoenixBiosUtils.HashPassword("abc"));
            // Empty and null input both give no hash rather than a digest.
            Assert.Null(PhoenixBiosUtils.HashPassword(""));
            Assert.Null(PhoenixBiosUtils.HashPassword(null));
        }

        [Fact]
        public void PasswordIsSetOnlyWhenAByteIsNonZero()
        {
            Assert.False(PhoenixBiosUtils.IsPasswordSet(null));
            Assert.False(PhoenixBiosUtils.IsPasswordSet(new byte[32]));
            Assert.True(PhoenixBiosUtils.IsPasswordSet(PhoenixBiosUtils.HashPassword("abc")));
        }

        [Fact]
        public void AbsentHashEqualsAllZeroAndLengthsMustMatch()
        {
            byte[] hash = PhoenixBiosUtils.HashPassword("abc");

            Assert.True(PhoenixBiosUtils.IsPasswordSame(null, new byte[32]));
            // An empty array counts as absent, so it equals 32 zero bytes despite the difference
            // in length.
            Assert.True(PhoenixBiosUtils.IsPasswordSame(new byte[32], Array.Empty<byte>()));
            Assert.False(PhoenixBiosUtils.IsPasswordSame(null, hash));
            Assert.False(PhoenixBiosUtils.IsPasswordSame(hash, null));
            // Two present arrays of different lengths differ even when both are all zero.
            Assert.False(PhoenixBiosUtils.IsPasswordSame(new byte[16], new byte[32]));
            Assert.True(PhoenixBiosUtils.IsPasswordSame(hash, PhoenixBiosUtils.HashPassword("abc")));
            Assert.False(PhoenixBiosUtils.IsPasswordSame(hash, PhoenixBiosUtils.HashPassword("abd")));
        }
    }
}
