/*
 * Encrypts strings to Base64 AES-CBC ciphertext and back, using a key and IV read once from
 * environment variables at construction. Both methods build an identically configured Aes
 * instance, so a value decrypts only with the same AES_KEY and AES_IV that encrypted it.
 */
using TalriNex.Application.Interfaces;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalriNex.Infrastructure.Security
{
    public class SecureHelperService : ISecureHelperService
    {
        private readonly string _aesKey;
        private readonly string _aesIV;

        /// <summary>
        /// Construction throws InvalidOperationException if either variable is unset, so no
        /// instance exists without both.
        /// </summary>
        public SecureHelperService()
        {
            _aesKey = Environment.GetEnvironmentVariable("AES_KEY")
                      ?? throw new InvalidOperationException("AES_KEY environment variable not found.");
            _aesIV = Environment.GetEnvironmentVariable("AES_IV")
                      ?? throw new InvalidOperationException("AES_IV environment variable not found.");
        }

        public string Encrypt(string plainText)
        {
            // Null or whitespace-only input returns an empty string, and Decrypt maps that back to
            // an empty string.
            if (string.IsNullOrWhiteSpace(plainText))
                return string.Empty;

            using Aes aes = Aes.Create();
            // The UTF-8 byte count must be 16, 24 or 32, or the setter throws; a 32-character
            // ASCII value gives AES-256.
            aes.Key = Encoding.UTF8.GetBytes(_aesKey);
            // The IV must encode to exactly 16 bytes.
            aes.IV = Encoding.UTF8.GetBytes(_aesIV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using ICryptoTransform encryptor = aes.CreateEncryptor();
            using MemoryStream ms = new();
            // Disposing the writer and CryptoStream flushes the final padded block, which ToArray
            // would otherwise miss.
            using (CryptoStream cs = new(ms, encryptor, CryptoStreamMode.Write))
            using (StreamWriter sw = new(cs))
            {
                sw.Write(plainText);
            }

            return Convert.ToBase64String(ms.ToArray());
        }

        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrWhiteSpace(cipherText))
                return string.Empty;

            // Non-Base64 input throws FormatException here.
            byte[] buffer = Convert.FromBase64String(cipherText);

            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(_aesKey);
            aes.IV = Encoding.UTF8.GetBytes(_aesIV);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using ICryptoTransform decryptor = aes.CreateDecryptor();
            using MemoryStream ms = new(buffer);
            using CryptoStream cs = new(ms, decryptor, CryptoStreamMode.Read);
            using StreamReader sr = new(cs);

            return sr.ReadToEnd();
        }
    }
}
