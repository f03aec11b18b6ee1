/*
 * Tests transit encryption, with StrongCryptoService playing the client and ISecureApi the server,
 * both taken from the fixture's services. RequestFor turns a client envelope into the
 * EncryptedRequest the server reads. Responses from EncryptResponse are decrypted back with the
 * client. The refusal tests change one part of a valid request at a time, so each exception
 * message shows which check rejected it.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TalriNex.Application.DTOs;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.AWS;
using TalriNex.Infrastructure.Security;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class TransitCryptoTests
    {
        private readonly StrongCryptoService _client;
        private readonly ISecureApi _secureApi;

        public TransitCryptoTests(BackEndFixture backEnd)
        {
            _client = backEnd.Factory.Services.GetRequiredService<StrongCryptoService>();
            _secureApi = backEnd.Factory.Services.GetRequiredService<ISecureApi>();
        }

        /// <summary>
        /// Copies payload, IV and HMAC unchanged; only the property names differ between the two
        /// shapes.
        /// </summary>
        private EncryptedRequest RequestFor(object data)
        {
            var envelope = _client.Encrypt(data);
            return new EncryptedRequest { payload = envelope.Payload, iv = envelope.IV, hmac = envelope.Hmac };
        }

        [Fact]
        public void SecureApi_DecryptsARequestAndEncryptsTheResponse()
        {
            var request = RequestFor(new { userId = "V001", otp = "123456" });

            Assert.Equal("V001", _secureApi.DecryptRequest<JObject>(request)["userId"]!.ToString());
            // Without a type argument, the decrypted JSON comes back as text.
            Assert.Contains("\"otp\":\"123456\"", _secureApi.DecryptRequest(request));

            var response = (OkObjectResult)_secureApi.EncryptResponse(new { status = "Success" });
            // The OkObjectResult value is read as JSON, where the IV property is named Iv.
            var body = JObject.FromObject(response.Value!);
            var decrypted = _client.Decrypt<JsonElement>(new StrongCryptoService.EncryptedResponse
            {
                Payload = body["Payload"]!.ToString(),
                IV = body["Iv"]!.ToString(),
                Hmac = body["Hmac"]!.ToString()
            });
            Assert.Equal("Success", decrypted.GetProperty("status").GetString());
        }

        [Fact]
        public void SecureApi_RefusesTamperedAndIncompleteRequests()
        {
            var tampered = RequestFor(new { userId = "V001" });
            // Zeros replace the HMAC while the payload and IV stay valid, so only the integrity
            // check can fail.
            tampered.hmac = new string('0', 64);
            var incomplete = RequestFor(new { userId = "V001" });
            incomplete.iv = "";
            // This payload carries a timestamp ten minutes old and gets a valid HMAC below, so
            // only the age check can reject it.
            var replayed = _client.Encrypt($"{{\"data\":\"V001\",\"timestamp\":{DateTimeOffset.UtcNow.AddMinutes(-10).ToUnixTimeMilliseconds()}}}", out var replayedIv);

            Assert.Equal("Request integrity validation failed.", Assert.Throws<CryptographicException>(() => _secureApi.DecryptRequest(tampered)).Message);
            Assert.Equal("Encrypted request is incomplete.", Assert.Throws<CryptographicException>(() => _secureApi.DecryptRequest(incomplete)).Message);
            Assert.Equal("Encrypted request has expired.", Assert.Throws<CryptographicException>(() => _secureApi.DecryptRequest(
                new EncryptedRequest { payload = replayed, iv = replayedIv, hmac = _client.ComputeHmac(replayed, replayedIv) })).Message);
        }

        [Fact]
        public void StrongCrypto_RoundTripsObjectsBytesAndImages()
        {
            var bytes = Encoding.UTF8.GetBytes("%PDF-1.7 scanned answer script");

            var envelope = _client.Encrypt(new[] { 4, 5 });
            var binary = _client.EncryptBinary(bytes);

            // Encrypt wraps the value, so the array is found under data rather than at the root.
            Assert.Equal("[4,5]", _client.Decrypt<JsonElement>(envelope).GetProperty("data").GetRawText());
            Assert.Equal(bytes, _client.DecryptBinary(binary));
            Assert.Equal("answer text", _client.Decrypt(_client.Encrypt("answer text", out var textIv), textIv));
            // DecryptImage takes the same three parts separately and gives back the original
            // bytes.
            Assert.Equal(bytes, _client.DecryptImage(binary.Payload, binary.IV, binary.Hmac));
            Assert.True(_client.VerifyHmac(binary.Payload, binary.IV, _client.ComputeHmac(binary.Payload, binary.IV)));
        }

        [Fact]
        public void StrongCrypto_RefusesTamperingABadIvAndAWrongKeyLength()
        {
            var binary = _client.EncryptBinary(new byte[] { 1, 2, 3 });
            // Sixteen zero bytes replace the payload while the IV and HMAC are kept, so decryption
            // must refuse it.
            var tampered = new StrongCryptoService.EncryptedResponse { Payload = Convert.ToBase64String(new byte[16]), IV = binary.IV, Hmac = binary.Hmac };
            var badIv = new StrongCryptoService.EncryptedResponse { Payload = binary.Payload, IV = "not-hex", Hmac = binary.Hmac };

            Assert.Throws<CryptographicException>(() => _client.DecryptBinary(tampered));
            Assert.Contains("Invalid IV", Assert.Throws<CryptographicException>(() => _client.DecryptBinary(badIv)).Message);
            // The constructor checks the key length, so a bad AES_KEY fails before any encryption
            // happens.
            Assert.Contains("Invalid AES key length", Assert.Throws<CryptographicException>(() => new StrongCryptoService(new SecretData { AES_KEY = "short-key" })).Message);
        }
    }
}
