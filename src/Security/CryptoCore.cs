using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ALTENOR.Security
{
    /// <summary>
    /// Encrypts the login values the program keeps in the registry (AES, fixed key, Base64).
    /// Text is handled as char[] so callers can clear it after use.
    /// </summary>
    public class CryptoCore
    {
        // The application's own key and IV (AES-256, CBC). They only need to stay the same
        // between runs, so values written by one run can be read by the next.
        private static readonly byte[] Key = new byte[]
        {
            0x4A, 0x91, 0x07, 0xE3, 0x5C, 0x22, 0xB8, 0x6F, 0x13, 0xD4, 0x7A, 0x38, 0xC1, 0x9E, 0x05, 0x66,
            0xAF, 0x52, 0x3B, 0xE8, 0x74, 0x1D, 0x90, 0xC6, 0x2E, 0x87, 0x49, 0xF0, 0x0B, 0xDA, 0x63, 0xB5
        };
        private static readonly byte[] IV = new byte[]
        {
            0x8C, 0x31, 0xE7, 0x02, 0x5A, 0xBD, 0x46, 0x99, 0x1F, 0x70, 0xC3, 0x2D, 0xA8, 0x64, 0xF5, 0x0E
        };

        public CryptoCore()
        {
        }

        /// <summary>Encrypts the text (as UTF-8) and returns the cipher text in Base64.</summary>
        public string EncryptString(char[] plainText)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                }
                Array.Clear(plainBytes, 0, plainBytes.Length);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>Decrypts Base64 cipher text made by EncryptString back to the text.</summary>
        public char[] DecryptString(string cipherText)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                }
                byte[] plainBytes = stream.ToArray();
                char[] plainText = Encoding.UTF8.GetChars(plainBytes);
                Array.Clear(plainBytes, 0, plainBytes.Length);
                return plainText;
            }
        }
    }
}
