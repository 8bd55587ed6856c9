/*
 * Turns a stored password into base64 text and back with AES, using one process-wide 32-byte key
 * stretched by PBKDF2 with a fixed salt and 10000 rounds. Encrypt and Decrypt both read Key, which
 * is worked out on first use and then cached, so a changed setting is picked up only by a new
 * process. Both map null or empty input to an empty string.
 */
using CofreWinForm.DownloadCenter;
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CofreWinForm.Util
{
    /// <summary>
    /// Encrypts the passwords the download centre stores (certificates, NFS-e SP login) with
    /// AES-256. The key is derived from the "EncryptionKey" app setting; without it, from a random
    /// key made once and kept in the download centre's settings. The text is base64 of the IV
    /// followed by the cipher text.
    /// </summary>
    public static class Encryption
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("CofreWinForm.Util.Encryption");

        private static byte[] _key;
        private static byte[] Key
        {
            get
            {
                if (_key != null)
                    return _key;

                var keyMaterial = ConfigurationManager.AppSettings["EncryptionKey"];
                if (string.IsNullOrEmpty(keyMaterial))
                {
                    var stored = string.Empty;
                    // When the app setting is absent, the value kept in the download centre's
                    // settings becomes the key material. Changing either source makes text
                    // encrypted under the old key fail to decrypt.
                    keyMaterial = ConfigDownCenter.GettingValueAndSetIfEmpty("EncryptionKey", ref stored, Convert.ToBase64String(RandomBytes(32)));
                }

                using (var derive = new Rfc2898DeriveBytes(keyMaterial, Salt, 10000))
                    return _key = derive.GetBytes(32);
            }
        }

        private static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }

        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // A fresh random IV on each call makes the same password encrypt to different text
                // each time.
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    // ToArray runs after the CryptoStream is disposed, because disposing it writes
                    // the final padded block. For example, a 5-byte password gives 16 IV bytes
                    // plus one 16-byte block, which is 32 bytes or 44 base64 characters.
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var bytes = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // BlockSize is 128 bits for AES, so the first 16 bytes are the IV and the rest is
                // the cipher text.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length));
            }
        }
    }
}
