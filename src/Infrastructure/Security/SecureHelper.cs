/*
 * Encrypts and decrypts strings and byte arrays with AES in CBC mode with PKCS7 padding. Key and
 * IV are taken from SecretData as UTF-8 text on every call, and the same pair serves all four
 * methods. Strings travel as Base64 text over their UTF-8 bytes, while byte arrays travel as raw
 * ciphertext. Null or empty input returns an empty result without touching AES.
 */
using TalriNex.Infrastructure.AWS;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalriNex.Infrastructure.Security
{
    public class SecureHelper
    {
        private readonly SecretData _secrets;

        public SecureHelper(SecretData secrets)
        {
            _secrets = secrets;
        }

        /// <summary>
        /// The key text must encode to 16, 24 or 32 UTF-8 bytes and the IV text to exactly 16, or
        /// the Aes setters throw; both are re-read from _secrets on each call.
        /// </summary>
        private string AES_KEY => _secrets.AES_KEY;
        private string AES_IV => _secrets.AES_IV;

        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;

            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
            aes.IV = Encoding.UTF8.GetBytes(AES_IV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            ICryptoTransform encryptor = aes.CreateEncryptor();

            using var ms = new MemoryStream();
            // Disposing the writer flushes it and disposes the CryptoStream, which writes the
            // final padded block, so ms is read only after this block closes. ToArray still works
            // on the closed MemoryStream.
            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
            using (var sw = new StreamWriter(cs))
            {
                sw.Write(plainText);
            }

            // PKCS7 always adds padding, so 16 plaintext bytes become 32 cipher bytes, or 44
            // Base64 characters.
            return Convert.ToBase64String(ms.ToArray());
        }

        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            // Text that is not Base64 throws FormatException here, while a wrong key or altered
            // ciphertext usually fails padding removal with CryptographicException during
            // ReadToEnd.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
            aes.IV = Encoding.UTF8.GetBytes(AES_IV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            ICryptoTransform decryptor = aes.CreateDecryptor();

            using var ms = new MemoryStream(cipherBytes);

            using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);

            using var sr = new StreamReader(cs);

            return sr.ReadToEnd();
        }
        public byte[] EncryptBytes(byte[] plainBytes)
        {
            if (plainBytes == null || plainBytes.Length == 0)
                return Array.Empty<byte>();

            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
            aes.IV = Encoding.UTF8.GetBytes(AES_IV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using var ms = new MemoryStream();
            using var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(plainBytes, 0, plainBytes.Length);
            // The CryptoStream stays open until the method returns, so FlushFinalBlock is what
            // writes the last padded block; without it, ms.ToArray would miss that block.
            cs.FlushFinalBlock();
            return ms.ToArray();
        }

        public byte[] DecryptBytes(byte[] cipherBytes)
        {
            if (cipherBytes == null || cipherBytes.Length == 0)
                return Array.Empty<byte>();

            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
            aes.IV = Encoding.UTF8.GetBytes(AES_IV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using var ms = new MemoryStream(cipherBytes);
            using var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read);
            using var output = new MemoryStream();
            // Copying reads the stream to its end, which is when the padding is checked and
            // stripped.
            cs.CopyTo(output);
            return output.ToArray();
        }
    }
}
