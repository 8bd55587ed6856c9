/*
 * Encrypts and decrypts text with AES and hashes passwords with SHA-256 to lowercase hex. The AES
 * key is the SHA-256 hash of a pass phrase, the IV is the MD5 hash of a vector, and ciphertext
 * travels as Base64. Encrypt/Decrypt and the credit-card methods differ only in which pass-phrase
 * setting they read. Every public entry point fetches its settings through SettingService on each
 * call and builds a fresh Aes object.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Logic.Infrastructure;
using Logic.Utils;

namespace Logic.Setting
{
    /// <summary>
    /// AES (256-bit key from a pass phrase, IV from a vector) with Base64 text, and salted SHA-256 password hashes.
    /// The key material comes from the settings Encryption.PassPhrase, Encryption.InitVector,
    /// Encryption.CreditCard.PassPhrase and Encryption.Password.Salt.
    /// </summary>
    public class Encryption : IEncryption
    {
        /// <summary>
        /// Resolved from the container on every access instead of being injected, so the class
        /// needs no constructor arguments.
        /// </summary>
        private static ISettingService SettingService => IoC.Resolve<ISettingService>();

        private static string Vector => SettingService.GetSettingValue("Encryption.InitVector");

        public string EncodePassword(string password)
        {
            return EncodePassword(password, false);
        }

        /// <summary>
        /// The tray program (winForms) hashes the bare password; the web sign-in adds the site's salt.
        /// </summary>
        public string EncodePassword(string password, bool winForms)
        {
            // Salt S and password p hash the text Sp; with winForms the text is p alone, so the
            // two forms of one password give different hashes. A null salt adds nothing to the
            // text.
            var text = (winForms ? string.Empty : SettingService.GetSettingValue("Encryption.Password.Salt")) + password;
            using (var sha = SHA256.Create())
            {
                // The 32 hash bytes become 64 lowercase hex digits once BitConverter's dashes are
                // removed.
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public string Encrypt(string plainText)
        {
            return EncryptAWSCred(plainText, Vector, SettingService.GetSettingValue("Encryption.PassPhrase"));
        }

        public string Decrypt(string cipherText)
        {
            return DecryptAWSCred(cipherText, Vector, SettingService.GetSettingValue("Encryption.PassPhrase"));
        }

        public string EncryptAWSCred(string plainText, string vector, string phrase)
        {
            // Null passes through as null instead of throwing; empty text still encrypts to a
            // non-empty Base64 block because of the cipher's padding.
            if (plainText == null)
                return null;

            using (var aes = CreateAes(vector, phrase))
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public string DecryptAWSCred(string text, string vector, string phrase)
        {
            if (text == null)
                return null;

            using (var aes = CreateAes(vector, phrase))
            using (var decryptor = aes.CreateDecryptor())
            {
                // Throws when the text is not Base64, and decryption can throw when the text was
                // not made with the same phrase and vector.
                var bytes = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public string RandomHexaDecimal(int Size)
        {
            // Each random byte gives two hex digits, so an odd size draws one extra byte and trims
            // the last digit: Size 5 draws 3 bytes, makes 6 digits and keeps 5.
            var bytes = new byte[(Size + 1) / 2];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", string.Empty).Substring(0, Size);
        }

        public string RandomString(int Size)
        {
            return Common.RandomString(Size);
        }

        /// <summary>
        /// Card number, security code and name are all encrypted alike, with the credit-card pass
        /// phrase kept apart from the general one.
        /// </summary>
        public string EncryptCreditCardNumber(string creditNumber) => EncryptCreditCard(creditNumber);
        public string DecryptCreditCardNumber(string creditNumber) => DecryptCreditCard(creditNumber);
        public string EncryptCreditCardSecurityCode(string creditSecurityCode) => EncryptCreditCard(creditSecurityCode);
        public string DecryptCreditCardSecurityCode(string creditSecurityCode) => DecryptCreditCard(creditSecurityCode);
        public string EncryptCreditCardName(string creditName) => EncryptCreditCard(creditName);
        public string DecryptCreditCardName(string creditName) => DecryptCreditCard(creditName);

        private string EncryptCreditCard(string text)
        {
            return EncryptAWSCred(text, Vector, SettingService.GetSettingValue("Encryption.CreditCard.PassPhrase"));
        }

        private string DecryptCreditCard(string text)
        {
            return DecryptAWSCred(text, Vector, SettingService.GetSettingValue("Encryption.CreditCard.PassPhrase"));
        }

        private static Aes CreateAes(string vector, string phrase)
        {
            // A new Aes per call, disposed by the callers' using blocks; the hash objects are
            // disposed here once the key and IV are set.
            var aes = Aes.Create();
            using (var sha = SHA256.Create())
            using (var md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(phrase ?? string.Empty));
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(vector ?? string.Empty));
            }
            return aes;
        }
    }
}
