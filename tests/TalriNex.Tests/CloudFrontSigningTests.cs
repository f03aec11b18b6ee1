/*
 * Checks the back end's CloudFront URL signing. With a fresh RSA key and settings given to a
 * derived host, a signed URL keeps the requested path, carries the key pair id and holds a policy
 * whose signature the key verifies. A path with a space keeps it literally, and a path with a
 * wildcard is refused. Without those settings the service reports itself unconfigured and refuses
 * to sign.
 */
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Application.Interfaces;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class CloudFrontSigningTests
    {
        private readonly BackEndFixture _backEnd;

        public CloudFrontSigningTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void SignedUrl_CarriesAPolicyThatThePublicKeyVerifies()
        {
            using var key = RSA.Create(2048);
            var keyPath = Path.Combine(_backEnd.DataDirectory, "cloudfront-private-key.pem");
            File.WriteAllText(keyPath, key.ExportRSAPrivateKeyPem());
            // WithWebHostBuilder makes a separate factory and host with these settings, disposed
            // by using; the shared Factory keeps them unset, which the second test relies on.
            using var configured = _backEnd.Factory.WithWebHostBuilder(host => host
                .UseSetting("CloudFront:DistributionDomain", "scripts.cdn.example")
                .UseSetting("CloudFront:KeyPairId", "K2STANDINKEY")
                .UseSetting("CloudFront:PrivateKeyPath", keyPath));
            var signing = configured.Services.GetRequiredService<ICloudFrontSigningService>();

            var url = new Uri(signing.GenerateSignedUrl("answer-scripts/2026/B1234.pdf", "203.0.113.45")!);
            var query = HttpUtility.ParseQueryString(url.Query);
            var policy = FromCloudFrontBase64(query["Policy"]!);

            Assert.Equal("https://scripts.cdn.example/answer-scripts/2026/B1234.pdf", url.GetLeftPart(UriPartial.Path));
            Assert.Equal("K2STANDINKEY", query["Key-Pair-Id"]);
            Assert.StartsWith("{\"Statement\":[{\"Resource\":\"https://scripts.cdn.example/answer-scripts/2026/B1234.pdf\"", Encoding.UTF8.GetString(policy));
            // The signature is checked over the raw policy bytes with SHA-1 and PKCS#1 v1.5
            // padding.
            Assert.True(key.VerifyData(policy, FromCloudFrontBase64(query["Signature"]!), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            var spaced = HttpUtility.ParseQueryString(new Uri(signing.GenerateSignedUrl("answer-scripts/B 12.pdf", "203.0.113.45")).Query);
            Assert.Contains("\"Resource\":\"https://scripts.cdn.example/answer-scripts/B 12.pdf\"", Encoding.UTF8.GetString(FromCloudFrontBase64(spaced["Policy"]!)));
            Assert.Throws<ArgumentException>(() => signing.GenerateSignedUrl("answer-scripts/*", "203.0.113.45"));
        }

        [Fact]
        public void SignedUrl_IsRefusedWhenCloudFrontIsNotConfigured()
        {
            var signing = _backEnd.Factory.Services.GetRequiredService<ICloudFrontSigningService>();

            Assert.False(signing.IsConfigured());
            Assert.Throws<InvalidOperationException>(() => signing.GenerateSignedUrl("answer-scripts/2026/B1234.pdf", "203.0.113.45"));
        }

        /// <summary>
        /// Undoes CloudFront's URL-safe base64 by turning '-' back into '+', '_' into '=' and '~'
        /// into '/', so "ab-c~_" becomes "ab+c/=".
        /// </summary>
        private static byte[] FromCloudFrontBase64(string value)
            => Convert.FromBase64String(value.Replace('-', '+').Replace('_', '=').Replace('~', '/'));
    }
}
