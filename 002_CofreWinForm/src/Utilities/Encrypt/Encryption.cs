using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilities.Encrypt
{
    /// <summary>
    /// Encrypts what the program sends to the Hub API (the certificate file and its password) with
    /// AES-256 under a key derived from the "HubEncryptionKey" app setting, which the Hub server
    /// shares to decrypt them. The result is the IV followed by the cipher text (base64 for text).
    /// </summary>
    public static class Encryption
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Utilities.Encrypt.Encryption");

        private static byte[] _key;
        private static byte[] Key
        {
            get
            {
                if (_key != null)
                    return _key;

                using (var derive = new Rfc2898DeriveBytes(ConfigurationManager.AppSettings["HubEncryptionKey"], Salt, 10000))
                    return _key = derive.GetBytes(32);
            }
        }

        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            return Convert.ToBase64String(EncryptByte(Encoding.UTF8.GetBytes(text)));
        }

        public static byte[] EncryptByte(byte[] bytes)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        crypto.Write(bytes, 0, bytes.Length);
                    return output.ToArray();
                }
            }
        }
    }
}
