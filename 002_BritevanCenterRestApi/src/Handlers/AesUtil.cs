/*
 * Encrypts and decrypts strings with AES, taking and returning Base64 text. Encrypt and Decrypt
 * are a matched pair in ECB mode with PKCS7 padding. Their key is the UTF-8 bytes of the given
 * string and no IV travels with the output, so the same key string is all either side needs.
 * DecryptAES256CBC reads a separate CBC format whose key and IV both arrive as strings. All
 * methods are static and keep no state between calls.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Britevan.Center.RestApi.Handlers
{
    public class AesUtil
    {
        /// <summary>
        /// The key string must encode to 16, 24 or 32 UTF-8 bytes, or setting Key throws. In ECB
        /// the same plaintext and key always give the same Base64 output.
        /// </summary>
        public static string Encrypt(string plainText, string key)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.PKCS7;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new System.IO.MemoryStream())
                {
                    // The writer and crypto stream must be disposed before ToArray, because
                    // disposing flushes the final padded block; reading msEncrypt inside this
                    // block would lose it.
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (var swEncrypt = new System.IO.StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }

                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }

        /// <summary>
        /// Reverses Encrypt with the same key string. Invalid Base64 throws FormatException, and a
        /// wrong key normally fails the PKCS7 padding check with a CryptographicException.
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (var msDecrypt = new System.IO.MemoryStream(Convert.FromBase64String(cipherText)))
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (var srDecrypt = new System.IO.StreamReader(csDecrypt))
                {
                    return srDecrypt.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// The IV string must encode to exactly 16 UTF-8 bytes and the key to 16, 24 or 32, or the
        /// setters throw; the key length alone decides the AES key size.
        /// </summary>
        public static string DecryptAES256CBC(string encryptedData, string secretKey, string iv)
        {
            byte[] key = Encoding.UTF8.GetBytes(secretKey);
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            byte[] cipherText = Convert.FromBase64String(encryptedData);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = ivBytes;
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;

                using (ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV))
                using (var msDecrypt = new System.IO.MemoryStream(cipherText))
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (var srDecrypt = new System.IO.StreamReader(csDecrypt))
                {
                    return srDecrypt.ReadToEnd();
                }
            }
        }
    }
}
