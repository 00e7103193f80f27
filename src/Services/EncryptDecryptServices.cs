/*
 * Encrypts and decrypts strings with AES, producing and accepting Base64 text. Both methods use
 * the static key unless a non-empty key is passed, and both use the same fixed 16-byte IV. Text
 * encrypted by EncryptString therefore decrypts with DecryptString only when the same key is
 * given.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CyvaVia.Services
{
    public class EncryptDecryptServices
    {

        static string key = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";

        /// <summary>
        /// The key string's UTF-8 bytes become the AES key, so its encoded length must be 16, 24 or
        /// 32 bytes, or setting aes.Key throws.
        /// </summary>
        public static string EncryptString(string plainText, string encryptionKey= "")
        {
            string currentKey = key;
            if(encryptionKey != "")
            {
                currentKey = encryptionKey;
            }

            byte[] iv = new byte[16];
            byte[] array;

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(currentKey);
                aes.IV = iv;
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(plainText);
                        }

                        // Read only after the StreamWriter's using block ends. Disposing the
                        // writer disposes the CryptoStream, which writes the final padded block;
                        // reading any earlier would miss that block.
                        array = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(array);
        }

        /// <summary>
        /// Throws FormatException if cipherText is not valid Base64. When the key differs from the
        /// one used to encrypt, it usually throws a CryptographicException on padding.
        /// </summary>
        public static string DecryptString(string cipherText, string encryptionKey = "")
        {
            string currentKey = key;
            if (encryptionKey != "")
            {
                currentKey = encryptionKey;
            }

            byte[] iv = new byte[16];
            byte[] buffer = Convert.FromBase64String(cipherText);

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(currentKey);
                aes.IV = iv;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }

    }
}
