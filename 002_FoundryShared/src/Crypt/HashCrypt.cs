/*
 * Hashes text or bytes with SHA-1; the string overload encodes UTF-8 and returns the 20-byte
 * digest as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Foundry.Shared.Crypt
{
    public static class HashCrypt
    {
        public static string ComputeHash(string value)
        {
            return Convert.ToBase64String(ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        public static byte[] ComputeHash(byte[] data)
        {
            using (var hasher = new SHA1Managed())
            {
                return hasher.ComputeHash(data);
            }
        }
    }
}
