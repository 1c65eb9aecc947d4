using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Foundry.Shared.Crypt
{
    /// <summary>
    /// Functions for symmetric encryption and decryption using the <see cref="AesManaged"/> cryptographic service provider (CSP).
    /// </summary>
    public static class SymmetricCrypt
    {
        /// <summary>
        /// Creates the new encryption key.
        /// </summary>
        /// <returns>Encryption key (Base64 encoded string)</returns>
        public static string CreateNewKey()
        {
            // Returns random raw key bytes: 32 bytes for the default 256-bit size. Encrypt and
            // Decrypt treat their key string as a password for derivation, not as raw key bytes.
            using (AesManaged aes = new AesManaged())
            {
                aes.GenerateKey();

                return Convert.ToBase64String(aes.Key);
            }
        }

        /// <summary>
        /// Creates the new encryption initial vector (IV).
        /// </summary>
        /// <returns>Encryption initial vector (Base64 encoded string)</returns>
        public static string CreateNewIV()
        {
            using (AesManaged aes = new AesManaged())
            {
                aes.GenerateIV();

                return Convert.ToBase64String(aes.IV);
            }
        }

        /// <summary>
        /// Encrypts the specified string using symmetric encryption algorithm.
        /// </summary>
        /// <param name="data">The text.</param>
        /// <param name="key">The encryption key.</param>
        /// <param name="iv">The initial vector.</param>
        /// <returns>Encrypted data (Base64 string)</returns>
        public static string Encrypt(string data, string key, string iv)
        {
            // UTF-8 in and Base64 out; Decrypt(string, ...) reverses both steps.
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(data), key, iv));
        }

        /// <summary>
        /// Encrypts the specified data using symmetric encryption algorithm.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="key">The encryption key.</param>
        /// <param name="iv">The initial vector.</param>
        /// <returns>Encrypted data</returns>
        public static byte[] Encrypt(byte[] data, string key, string iv)
        {
            if (data == null) throw new ArgumentNullException("data");

            AesManaged aes = null;
            MemoryStream ms = null;
            CryptoStream cs = null;

            try
            {
                // The key string is the password and the UTF-16 bytes of iv are the salt, so the
                // same pair always derives the same AES Key and IV. The salt must be at least 8
                // bytes, so iv needs at least 4 characters.
                var pdb = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(iv));

                aes = new AesManaged();
                // The Key takes the first 32 derived bytes and the IV the next 16. Swapping these
                // two lines changes both values and breaks decryption of existing data.
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                ms = new MemoryStream();
                cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);

                // Encrypt the data
                cs.Write(data, 0, data.Length);
                // This writes the padded last block. Output rounds up to whole 16-byte blocks: 10
                // bytes become 16, and 16 bytes become 32.
                cs.FlushFinalBlock();

                // Read before the finally block closes the streams.
                return ms.ToArray();
            }
            finally
            {
                // Closing the CryptoStream also closes ms, so the second Close has no further
                // effect.
                if (cs != null) cs.Close();
                if (ms != null) ms.Close();
                aes?.Clear();
            }
        }

        /// <summary>
        /// Decrypts the specified data using symmetric encryption algorithm.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="key">The encryption key.</param>
        /// <param name="iv">The initial vector.</param>
        /// <returns>Decrypted data</returns>
        public static byte[] Decrypt(byte[] data, string key, string iv)
        {
            if (data == null) throw new ArgumentNullException("data");

            AesManaged aes = null;
            MemoryStream ms = null;
            CryptoStream cs = null;

            try
            {
                var pdb = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(iv));

                aes = new AesManaged();
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                ms = new MemoryStream();
                cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);

                // Decrypt the data
                cs.Write(data, 0, data.Length);
                // Removes the padding. A wrong key or iv, or damaged data, usually throws
                // CryptographicException here.
                cs.FlushFinalBlock();

                return ms.ToArray();
            }
            finally
            {
                if (cs != null) cs.Close();
                if (ms != null) ms.Close();
                aes?.Clear();
            }
        }

        /// <summary>
        /// Decrypts the specified string using symmetric encryption algorithm.
        /// </summary>
        /// <param name="data">The encrypted data.</param>
        /// <param name="key">The encryption key.</param>
        /// <param name="iv">The initial vector.</param>
        /// <returns>Decrypted string</returns>
        public static string Decrypt(string data, string key, string iv)
        {
            var decrypted = Decrypt(Convert.FromBase64String(data), key, iv);

            // Assumes the plaintext was UTF-8, as Encrypt(string, ...) produces.
            return Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
        }
    }
}
