/*
 * Declares password encoding, with an overload taking a winForms flag, and general string
 * encryption and decryption. It also declares AWS credential encryption and decryption with an
 * explicit vector and phrase, random hex and text strings of a given size, and paired
 * encrypt/decrypt methods for card number, security code and holder name.
 */
using System.Security.Cryptography;

namespace Logic.Setting
{
    public interface IEncryption
    {
        string EncodePassword(string password);
        string EncodePassword(string password, bool winForms);

        string Encrypt(string plainText);
        string Decrypt(string cipherText);

         string EncryptAWSCred(string plainText, string vector, string phrase);
         string DecryptAWSCred(string text, string vector, string phrase);
         string RandomHexaDecimal(int Size);
         string RandomString(int Size);

        string EncryptCreditCardNumber(string creditNumber);
        string DecryptCreditCardNumber(string creditNumber);

        string EncryptCreditCardSecurityCode(string creditSecurityCode);
        string DecryptCreditCardSecurityCode(string creditSecurityCode);

        string EncryptCreditCardName(string creditName);
        string DecryptCreditCardName(string creditName);

    }

   
}
