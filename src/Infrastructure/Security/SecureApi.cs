/*
 * Turns encrypted request bodies into plain JSON text or typed objects, and encrypts response
 * objects for return. An incoming request is checked for blank fields and size, and its HMAC is
 * verified before any decryption. The decrypted text is then parsed as a JSON envelope whose
 * timestamp must be recent and whose data field becomes the result. Both parsing steps unwrap up
 * to three layers of JSON string encoding, so a body serialized several times still resolves to
 * its inner value. Every rejection surfaces as a CryptographicException, and responses are
 * serialized, encrypted and tagged through TransitCryptoHelper, then returned as a 200 result.
 */
using System;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalriNex.Application.DTOs;
using TalriNex.Application.Interfaces;

namespace TalriNex.Infrastructure.Security
{
    public sealed class SecureApi : ISecureApi
    {
        /// <summary>
        /// With the one-minute allowance in ValidateTimestamp, a request is accepted from one
        /// minute ahead of the server clock to five minutes behind it.
        /// </summary>
        private static readonly TimeSpan RequestLifetime = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Returns the data field as text: a string value is returned as its content and any other
        /// JSON value as compact JSON, and UnwrapJsonString then strips leftover quoting.
        /// </summary>
        public string DecryptRequest(EncryptedRequest request)
        {
            var envelopeData = DecryptEnvelopeData(request);
            return UnwrapJsonString(envelopeData);
        }

        /// <summary>
        /// Deserialization runs on the fully unwrapped text, and both malformed JSON and data that
        /// decodes to null, such as the text null, become CryptographicException.
        /// </summary>
        public T DecryptRequest<T>(EncryptedRequest request)
        {
            var envelopeData = DecryptEnvelopeData(request);
            var jsonPayload = UnwrapJsonString(envelopeData);
            try
            {
                var result = JsonConvert.DeserializeObject<T>(jsonPayload);
                if (result == null)
                {
                    throw new CryptographicException("Encrypted request data is empty.");
                }

                return result;
            }
            catch (JsonException ex)
            {
                throw new CryptographicException("Encrypted request data is invalid.", ex);
            }
        }

        /// <summary>
        /// The response is encrypted without a timestamp envelope, and the HMAC covers the
        /// ciphertext and IV strings so the receiver can verify before decrypting.
        /// </summary>
        public IActionResult EncryptResponse(object data)
        {
            var responseJson = JsonConvert.SerializeObject(data, Formatting.None);
            var encryptedPayload = TransitCryptoHelper.Encrypt(responseJson, out var ivHex);
            var hmac = TransitCryptoHelper.ComputeHmac(encryptedPayload, ivHex);

            return new OkObjectResult(new
            {
                Payload = encryptedPayload,
                Iv = ivHex,
                Hmac = hmac
            });
        }

        /// <summary>
        /// The PDF and image variants both go through the text path and return the decrypted data
        /// as a string.
        /// </summary>
        public string DecryptRequestPdf(EncryptedRequest request) => DecryptRequest(request);

        public string DecryptRequestImage(EncryptedRequest request) => DecryptRequest(request);

        /// <summary>
        /// Steps run in order: shape and size checks, HMAC, decryption, timestamp, then data.
        /// Moving decryption ahead of the HMAC check would pass unauthenticated ciphertext to the
        /// decryptor.
        /// </summary>
        private string DecryptEnvelopeData(EncryptedRequest request)
        {
            ValidateRequestEnvelope(request);

            var validIntegrity = TransitCryptoHelper.VerifyHmac(request.payload, request.iv, request.hmac);
            if (!validIntegrity)
            {
                throw new CryptographicException("Request integrity validation failed.");
            }

            var decryptedEnvelope = TransitCryptoHelper.Decrypt(request.payload, request.iv);
            if (string.IsNullOrWhiteSpace(decryptedEnvelope))
            {
                throw new CryptographicException("Encrypted request decrypted to an empty value.");
            }

            JToken envelopeToken;
            try
            {
                envelopeToken = ParseNestedJson(decryptedEnvelope);
            }
            catch (JsonException ex)
            {
                throw new CryptographicException("Encrypted request data is invalid.", ex);
            }

            // After unwrapping, only an object is accepted, so an array, or a string still quoted
            // after three layers, is rejected here.
            if (envelopeToken.Type != JTokenType.Object)
            {
                throw new CryptographicException("Encrypted request envelope must be a JSON object.");
            }

            var envelope = (JObject)envelopeToken;
            ValidateTimestamp(envelope["timestamp"]);
            var dataToken = envelope["data"];
            if (dataToken == null || dataToken.Type == JTokenType.Null)
            {
                throw new CryptographicException("Encrypted request data is missing.");
            }

            // For example, data "abc" yields abc, while data {"id":1} yields {"id":1} without
            // whitespace.
            if (dataToken.Type == JTokenType.String)
            {
                return dataToken.Value<string>() ?? string.Empty;
            }

            return dataToken.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Each pass treats a string token as JSON text and parses it again, so a JSON string whose
        /// content is {"data":1} parses first to a string and then to an object. It stops at a
        /// non-string, at a blank string or after three extra parses. A string whose content is not
        /// JSON throws JsonException, which the caller converts.
        /// </summary>
        private static JToken ParseNestedJson(string value)
        {
            var parsed = JToken.Parse(value);
            for (int depth = 0; depth < 3; depth++)
            {
                if (parsed.Type != JTokenType.String)
                {
                    break;
                }

                var inner = parsed.Value<string>() ?? string.Empty;
                if (string.IsNullOrWhiteSpace(inner))
                {
                    break;
                }

                parsed = JToken.Parse(inner);
            }

            return parsed;
        }

        /// <summary>
        /// Only text that starts and ends with a double quote after trimming is decoded, one layer
        /// per pass and up to three layers, so "\"hi\"" becomes hi. If decoding fails or yields
        /// null, the last good value is kept, and text that is never unwrapped is returned with its
        /// original whitespace.
        /// </summary>
        private static string UnwrapJsonString(string value)
        {
            var unwrapped = value;
            for (int depth = 0; depth < 3; depth++)
            {
                var trimmed = unwrapped.Trim();
                if (trimmed.Length < 2 || trimmed[0] != '"' || trimmed[^1] != '"')
                {
                    break;
                }

                string? result;
                try
                {
                    result = JsonConvert.DeserializeObject<string>(trimmed);
                }
                catch (JsonException)
                {
                    break;
                }

                if (result == null)
                {
                    break;
                }

                unwrapped = result;
            }

            return unwrapped;
        }

        private static void ValidateRequestEnvelope(EncryptedRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.payload) || string.IsNullOrWhiteSpace(request.iv) || string.IsNullOrWhiteSpace(request.hmac))
            {
                throw new CryptographicException("Encrypted request is incomplete.");
            }

            // The limit counts characters of the Base64 text and is checked before the HMAC, so
            // oversized bodies are refused without being hashed.
            if (request.payload.Length > 15_000_000)
            {
                throw new CryptographicException("Encrypted request is too large.");
            }
        }

        private static void ValidateTimestamp(JToken? timestampToken)
        {
            // The token's text form is parsed, so a JSON number and a numeric string are both
            // accepted, while a fractional value such as 1.5 fails and is reported as missing.
            if (timestampToken == null || !long.TryParse(timestampToken.ToString(), out var timestampUnixMs))
            {
                throw new CryptographicException("Request timestamp is missing.");
            }

            DateTimeOffset requestTime;
            try
            {
                // Values outside the range DateTimeOffset can represent throw here and are
                // reported as invalid rather than expired.
                requestTime = DateTimeOffset.FromUnixTimeMilliseconds(timestampUnixMs);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new CryptographicException("Request timestamp is invalid.", ex);
            }

            var age = DateTimeOffset.UtcNow - requestTime;
            // A negative age means the timestamp is ahead of the server clock, and up to one
            // minute ahead is tolerated. A timestamp six minutes old gives an age above
            // RequestLifetime and is rejected, while one 30 seconds ahead gives minus 30 seconds
            // and passes.
            if (age < TimeSpan.FromMinutes(-1) || age > RequestLifetime)
            {
                throw new CryptographicException("Encrypted request has expired.");
            }
        }
    }
}
