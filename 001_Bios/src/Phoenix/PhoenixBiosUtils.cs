/*
 * Hashes passwords with SHA-256 and compares hash buffers, treating null, empty and all-zero
 * buffers alike as no password set.
 */
using System.Security.Cryptography;
using System.Text;

namespace Bios.Phoenix
{
    public static class PhoenixBiosUtils
    {
        public static byte[] HashPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return null;
            }

            // Hashes the UTF-16 little-endian bytes of the string, giving a 32-byte result; null
            // or empty input yields null instead of a hash.
            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(Encoding.Unicode.GetBytes(password));
            }
        }

        public static bool IsPasswordSet(byte[] hashedPassword)
        {
            if (hashedPassword == null) 
            {
                return false;
            }

            // Returns true as soon as any byte is nonzero; null, empty and all-zero buffers give
            // false.
            foreach (var b in hashedPassword) 
            {
                if (b != 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsPasswordSame(byte[] hashedPassword1, byte[] hashedPassword2)
        {
            // When one side is null or empty, the pair counts as equal only if the other side has
            // no nonzero byte. Example: null against a 32-byte buffer of zeros gives true.
            if (hashedPassword1 == null || hashedPassword1.Length == 0)
            {
                if (hashedPassword2 == null)
                {
                    return true;
                }

                foreach (var b in hashedPassword2)
                {
                    if (b != 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            if (hashedPassword2 == null || hashedPassword2.Length == 0)
            {
                foreach (var b in hashedPassword1)
                {
                    if (b != 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            // Both sides are non-empty here. Different lengths never match; otherwise bytes are
            // compared from the last index down.
            if (hashedPassword1.Length != hashedPassword2.Length)
            {
                return false;
            }

            for (int i = hashedPassword1.Length - 1; i >= 0; i--)
            {
                if (hashedPassword1[i] != hashedPassword2[i])
                {
                    return false;
                }
            }
            
            return true;
        }
    }
}
