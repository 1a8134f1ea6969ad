/*
 * Encrypts and decrypts strings with Triple DES, using a key derived from an MD5 hash of a
 * passphrase. Encryption turns UTF-8 text into Base64 ciphertext, and decryption reverses it. Both
 * directions need the same passphrase to round-trip.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Britevan.Backup
{
    public class Crypto
    {

        #region Constructors
        /// <summary>
        /// Reads the passphrase from the "CryptoKey" app setting. If that setting is absent, the
        /// key is null and encoding it throws on the first call.
        /// </summary>
        public Crypto() : this(System.Configuration.ConfigurationManager.AppSettings["CryptoKey"]) { }

        public Crypto(string key) { Key = key; }

        #endregion

        private string Key { get; set; }

        public string EncryptString(string text)
        {
            byte[] bytes;
            var utfBytes = new UTF8Encoding();
            var md5Provider = new MD5CryptoServiceProvider();
            // MD5 always yields 16 bytes, a valid Triple DES key length, so a passphrase of any
            // length maps to a usable key.
            var keyBytes = md5Provider.ComputeHash(utfBytes.GetBytes(this.Key));
            var cryptoProvider = new TripleDESCryptoServiceProvider();

            cryptoProvider.Key = keyBytes;
            // ECB with PKCS7 uses no IV, so DecryptString can rebuild the same transform from the
            // passphrase alone.
            cryptoProvider.Mode = CipherMode.ECB;
            cryptoProvider.Padding = PaddingMode.PKCS7;
            var utfKey = utfBytes.GetBytes(text);

            try
            {
                var cryptoTransform = cryptoProvider.CreateEncryptor();

                bytes = cryptoTransform.TransformFinalBlock(utfKey, 0, utfKey.Length);
            }
            finally
            {
                cryptoProvider.Clear();
                md5Provider.Clear();
            }

            return Convert.ToBase64String(bytes);
        }

        public string DecryptString(string text)
        {
            try
            {
                byte[] bytes;
                var utfBytes = new UTF8Encoding();
                var md5Provider = new MD5CryptoServiceProvider();
                var keyBytes = md5Provider.ComputeHash(utfBytes.GetBytes(this.Key));
                var cryptoProvider = new TripleDESCryptoServiceProvider();

                cryptoProvider.Key = keyBytes;
                cryptoProvider.Mode = CipherMode.ECB;
                cryptoProvider.Padding = PaddingMode.PKCS7;
                // Input that is not valid Base64 throws here and is caught below.
                var utfKey = Convert.FromBase64String(text);

                try
                {
                    var cryptoTransform = cryptoProvider.CreateDecryptor();

                    bytes = cryptoTransform.TransformFinalBlock(utfKey, 0, utfKey.Length);
                }
                finally
                {
                    cryptoProvider.Clear();
                    md5Provider.Clear();
                }

                return utfBytes.GetString(bytes);
            }
            catch
            {
                // A wrong key, corrupt ciphertext or bad Base64 all return empty, which looks the
                // same as decrypting an encrypted empty string.
                return string.Empty;
            }
        }

    }
}
