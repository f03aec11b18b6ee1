/*
 * Provides authenticated AES-CBC encryption, drawing a random 16-byte IV for each call. Output is
 * a Base64 ciphertext, the IV as 32 lowercase hex characters, and a lowercase hex HMAC-SHA256 over
 * the text "iv.payload" under a key derived from the AES key. Encrypt(object) wraps the data with
 * a Unix-millisecond timestamp in an object with data and timestamp fields, the shape SecureApi
 * reads, while EncryptBinary and Encrypt(string, out) encrypt raw bytes without that wrapper.
 * Decrypt<T>, DecryptBinary and DecryptImage verify the HMAC before DecryptInternal runs, while
 * Decrypt(string, string) decrypts directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.AWS;

namespace TalriNex.Infrastructure.Security
{
    public class StrongCryptoService : ICryptoService
    {
        /// <summary>
        /// Raw AES key bytes, which also key the derivation of the HMAC key, so changing the key
        /// invalidates both ciphertexts and tags issued earlier.
        /// </summary>
        private readonly byte[] _key;
        /// <summary>
        /// Label hashed to derive the HMAC key; changing it changes every computed HMAC, so tags
        /// made with the old label stop verifying.
        /// </summary>
        private const string HmacContext = "ctet-transit-hmac-v1";

        public StrongCryptoService(SecretData secrets)
        {
            var aesKeyHex = secrets?.AES_KEY;
            // The environment variable is read only when the secret is absent or blank.
            if (string.IsNullOrWhiteSpace(aesKeyHex))
                aesKeyHex = Environment.GetEnvironmentVariable("AES_SECRET"); // fallback

            if (string.IsNullOrWhiteSpace(aesKeyHex))
                throw new Exception("Transit AES key not found (Secrets Manager AES_KEY / env AES_SECRET).");

            // The text is used as raw UTF-8 bytes, not decoded from hex. A 32-character ASCII key
            // therefore gives AES-256, while a 64-character hex string gives 64 bytes and fails
            // the check below.
            _key = Encoding.UTF8.GetBytes(aesKeyHex);

            // AES accepts 16/24/32-byte keys only
            if (_key.Length != 16 && _key.Length != 24 && _key.Length != 32)
            {
                throw new CryptographicException(
                    $"Invalid AES key length: {_key.Length} bytes. The key must be 16, 24, or 32 UTF-8 bytes.");
            }
        }
        /// <summary>
        /// 16 bytes matches the AES block size, and a fresh IV per call makes equal plaintexts
        /// encrypt differently.
        /// </summary>
        public byte[] GenerateIV()
        {
            byte[] iv = new byte[16];
            RandomNumberGenerator.Fill(iv); 
            return iv;
        }
        /// <summary>
        /// Wire form: Payload is Base64 ciphertext, IV is 32 lowercase hex characters and Hmac is
        /// 64 lowercase hex characters.
        /// </summary>
        public class EncryptedResponse
        {
            public string Payload { get; set; } = "";
            public string IV { get; set; } = "";
            public string Hmac { get; set; } = "";
        }
        public EncryptedResponse Encrypt(object data)
        {
            var iv = GenerateIV();

            // Add timestamp to prevent replay attacks
            var payloadObj = new
            {
                data = data,
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };

            // System.Text.Json keeps the anonymous type's property names, so the envelope reads
            // {"data":...,"timestamp":...}.
            var jsonString = JsonSerializer.Serialize(payloadObj);
            var jsonBytes = Encoding.UTF8.GetBytes(jsonString);

            byte[] encryptedBytes;

            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using var encryptor = aes.CreateEncryptor();
                encryptedBytes = encryptor.TransformFinalBlock(jsonBytes, 0, jsonBytes.Length);
            }

            var payload = Convert.ToBase64String(encryptedBytes);
            // Use lowercase hex to ensure consistent format across languages
            var ivHex = Convert.ToHexString(iv).ToLowerInvariant();
            // The tag covers the Base64 and hex strings as sent, not the raw bytes, so a verifier
            // must hash exactly those strings.
            var hmac = ComputeHmac(payload, ivHex);

            return new EncryptedResponse
            {
                Payload = payload,
                IV = ivHex,
                Hmac = hmac
            };
        }

        /// <summary>
        /// Goes through EncryptBinary, so no timestamp envelope is added. Only payload and IV reach
        /// the caller, who calls ComputeHmac(payload, ivHex) if a tag is needed.
        /// </summary>
        public string Encrypt(string plainText, out string ivHex)
        {
            var response = EncryptBinary(Encoding.UTF8.GetBytes(plainText));
            ivHex = response.IV;
            return response.Payload;
        }

        /// <summary>
        /// Decrypted bytes are read as UTF-8, and a malformed IV or payload throws
        /// CryptographicException from DecryptInternal.
        /// </summary>
        public string Decrypt(string cipherText, string ivHex)
        {
            return Encoding.UTF8.GetString(DecryptInternal(cipherText, ivHex));
        }

        /// <summary>
        /// Steps run in order: envelope fields, HMAC, decryption, then JSON. A JSON null result
        /// throws CryptographicException, while malformed JSON surfaces as JsonException.
        /// </summary>
        public T Decrypt<T>(EncryptedResponse response)
        {
            ValidateEnvelope(response);

            if (!VerifyHmac(response.Payload, response.IV, response.Hmac))
                throw new CryptographicException("Encrypted response integrity validation failed.");

            var jsonBytes = DecryptInternal(response.Payload, response.IV);
            var json = Encoding.UTF8.GetString(jsonBytes);

            var result = JsonSerializer.Deserialize<T>(json);
            if (result == null)
                throw new CryptographicException("Encrypted response could not be deserialized.");

            return result;
        }
        /// <summary>
        /// An empty array is accepted and encrypts to one 16-byte padding block, which is 24 Base64
        /// characters.
        /// </summary>
        public EncryptedResponse EncryptBinary(byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            var iv = GenerateIV();
            byte[] encryptedBytes;

            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using var encryptor = aes.CreateEncryptor();
                encryptedBytes = encryptor.TransformFinalBlock(data, 0, data.Length);
            }

            var payload = Convert.ToBase64String(encryptedBytes);
            // Use lowercase hex to ensure consistent format across languages
            var ivHex = Convert.ToHexString(iv).ToLowerInvariant();
            var hmac = ComputeHmac(payload, ivHex);

            return new EncryptedResponse
            {
                Payload = payload,
                IV = ivHex,
                Hmac = hmac
            };
        }
        public byte[] DecryptBinary(EncryptedResponse response)
        {
            ValidateEnvelope(response);

            if (!VerifyHmac(response.Payload, response.IV, response.Hmac))
                throw new CryptographicException("Encrypted binary integrity validation failed.");

            return DecryptInternal(response.Payload, response.IV);
        }
        /// <summary>
        /// Takes the three parts separately and skips ValidateEnvelope. A blank tag gets its own
        /// message, and the IV format is checked after the HMAC, inside DecryptInternal.
        /// </summary>
        public byte[] DecryptImage(string payload, string ivHex, string hmac)
        {
            if (string.IsNullOrWhiteSpace(hmac))
                throw new CryptographicException("Encrypted image HMAC is missing.");

            if (!VerifyHmac(payload, ivHex, hmac))
                throw new CryptographicException("Encrypted image integrity validation failed.");

            return DecryptInternal(payload, ivHex);
        }

        /// <summary>
        /// Decrypts using AES-CBC.
        /// This method does NOT validate integrity.
        /// Always call VerifyHmac first.
        /// </summary>
        private byte[] DecryptInternal(string payload, string ivHex)
        {
            // Validating first guarantees that FromHexString gets 32 hex characters, so the IV is
            // exactly the 16 bytes Aes requires.
            ValidateIV(ivHex);
            var iv = Convert.FromHexString(ivHex);

            byte[] encryptedBytes;
            try
            {
                encryptedBytes = Convert.FromBase64String(payload);
            }
            catch (FormatException ex)
            {
                throw new CryptographicException("Invalid encrypted payload.", ex);
            }

            using var aes = Aes.Create();
            aes.Key = _key;
            aes.IV = iv;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using var decryptor = aes.CreateDecryptor();

            try
            {
                // With a wrong key or altered ciphertext, the padding check usually fails here,
                // and the exception is rewrapped with a fixed message.
                return decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
            }
            catch (CryptographicException ex)
            {
                throw new CryptographicException("Encrypted data could not be decrypted.", ex);
            }
        }
        /// <summary>
        /// On every call, the key is derived as HMAC-SHA256 of HmacContext keyed with _key, giving
        /// 32 bytes. The message is the IV text, a dot, then the payload text, and the 32-byte
        /// result is returned as 64 lowercase hex characters.
        /// </summary>
        public string ComputeHmac(string payload, string iv)
        {
            // Derive context-specific HMAC key
            // This ensures HMAC key differs from encryption key
            byte[] hmacKey;
            using (var hkdf = new HMACSHA256(_key))
            {
                var contextBytes = Encoding.UTF8.GetBytes(HmacContext);
                hmacKey = hkdf.ComputeHash(contextBytes);
            }

            // Canonical format: {iv}.{payload}
            var message = iv + "." + payload;
            var messageBytes = Encoding.UTF8.GetBytes(message);

            using var hmac = new HMACSHA256(hmacKey);
            var hash = hmac.ComputeHash(messageBytes);

            return Convert.ToHexString(hash).ToLowerInvariant();
        }
        /// <summary>
        /// A blank tag returns false without hashing; any other tag is compared case-insensitively
        /// in fixed time.
        /// </summary>
        public bool VerifyHmac(string payload, string iv, string expectedHmac)
        {
            if (string.IsNullOrWhiteSpace(expectedHmac))
                return false;

            var computed = ComputeHmac(payload, iv);

            return ConstantTimeEquals(computed, expectedHmac);
        }
        /// <summary>
        /// Lowercasing lets an uppercase hex tag match. FixedTimeEquals returns false for different
        /// lengths, so a truncated 63-character tag fails.
        /// </summary>
        private static bool ConstantTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            var leftBytes = Encoding.UTF8.GetBytes(left.ToLowerInvariant());
            var rightBytes = Encoding.UTF8.GetBytes(right.ToLowerInvariant());
            return CryptographicOperations.FixedTimeEquals(leftBytes, rightBytes);
        }
        /// <summary>
        /// Checks run in order and the first failure sets the message, with the IV format checked
        /// last.
        /// </summary>
        private static void ValidateEnvelope(EncryptedResponse? response)
        {
            if (response == null)
                throw new CryptographicException("Encrypted response is missing.");

            if (string.IsNullOrWhiteSpace(response.Payload))
                throw new CryptographicException("Encrypted payload is missing.");

            if (string.IsNullOrWhiteSpace(response.IV))
                throw new CryptographicException("Encrypted IV is missing.");

            if (string.IsNullOrWhiteSpace(response.Hmac))
                throw new CryptographicException("Encrypted HMAC is missing.");

            ValidateIV(response.IV);
        }
        /// <summary>
        /// Uri.IsHexDigit accepts 0-9, a-f and A-F, so mixed-case IVs pass and FromHexString
        /// accepts them.
        /// </summary>
        private static void ValidateIV(string ivHex)
        {
            if (string.IsNullOrWhiteSpace(ivHex) || ivHex.Length != 32)
                throw new CryptographicException("Invalid IV. Expected 16 bytes / 32 hexadecimal characters.");

            foreach (var c in ivHex)
            {
                if (!Uri.IsHexDigit(c))
                    throw new CryptographicException("Invalid IV format.");
            }
        }
        /// <summary>
        /// The stream wraps the given array as a fixed-size buffer, and null throws
        /// ArgumentNullException.
        /// </summary>
        public MemoryStream ByteArrayToStream(byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
    }
}
