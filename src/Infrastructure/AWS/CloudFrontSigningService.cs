/*
 * Produces time-limited CloudFront signed URLs from a custom policy signed with an RSA private key
 * read from a PEM file. The constructor decides once whether signing is possible. If it is, the
 * constructor parses the key with BouncyCastle into a .NET RSA instance that every later
 * GenerateSignedUrl call reuses. Each call builds a compact JSON policy with an expiry and signs
 * it with SHA-1 and PKCS#1 v1.5. It then appends the policy, the signature and the key pair id to
 * the URL in CloudFront's base64 variant.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Options;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.Settings;

namespace TalriNex.Infrastructure.AWS
{
    public class CloudFrontSigningService : ICloudFrontSigningService
    {
        private readonly CloudFrontOptions _options;
        private readonly string _privateKeyPath;
        private readonly bool _isConfigured;
        private RSA? _rsa;

        /// <summary>
        /// Missing or partial configuration leaves the service unconfigured without throwing. A PEM
        /// file that exists but holds an unrecognised object type throws here instead.
        /// </summary>
        public CloudFrontSigningService(IOptions<CloudFrontOptions> options)
        {
            _options = options.Value;

            // Resolve a relative private key path against the application base directory
            _privateKeyPath = Path.IsPathRooted(_options.PrivateKeyPath) ? _options.PrivateKeyPath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _options.PrivateKeyPath);
            // Graceful degradation: CloudFront config is optional (may not exist in all environments)
            _isConfigured = !string.IsNullOrEmpty(_options.DistributionDomain)
                         && !string.IsNullOrEmpty(_options.KeyPairId)
                         && !string.IsNullOrEmpty(_options.PrivateKeyPath)
                         // Only load the key if configured and the file exists server-side.
                         // _isConfigured remains false when the PEM is absent.
                         && File.Exists(_privateKeyPath);


            if (_isConfigured)
            {
                var pem = File.ReadAllText(_privateKeyPath);
                using var reader = new StringReader(pem);
                var pemReader = new PemReader(reader);
                var obj = pemReader.ReadObject();

                RsaPrivateCrtKeyParameters rsaKey;
                // Accepts both a key-pair PEM, from which only the private half is kept, and a
                // bare RSA private-key PEM.
                if (obj is AsymmetricCipherKeyPair keyPair)
                {
                    rsaKey = (RsaPrivateCrtKeyParameters)keyPair.Private;
                }
                else if (obj is RsaPrivateCrtKeyParameters parameters)
                {
                    rsaKey = parameters;
                }
                else
                {
                    throw new InvalidOperationException("Unsupported PEM key format.");
                }

                _rsa = RSA.Create();
                _rsa.ImportParameters(DotNetUtilities.ToRSAParameters(rsaKey));
            }
        }

        /// <summary>
        /// Throws rather than returning a value when unconfigured, so callers can ask IsConfigured
        /// first.
        /// </summary>
        public string GenerateSignedUrl(string s3ObjectKey, string requesterIp)
        {
            if (!_isConfigured) throw new InvalidOperationException("CloudFront signing not configured. Check DistributionDomain, KeyPairId, PrivateKeyPath.");
            // A '?' would start the query string early, and a '*' acts as a wildcard in a policy
            // Resource, so either could change what the signature covers.
            if (s3ObjectKey.Contains('*') || s3ObjectKey.Contains('?')) throw new ArgumentException("Wildcard paths not permitted.");

            if (_rsa == null)
                throw new InvalidOperationException("CloudFront RSA signing key is not initialized.");

            var resourceUrl = $"https://{_options.DistributionDomain}/{s3ObjectKey}";
            // For example, with UrlExpirationMinutes of 15 and a current time of epoch
            // 1,700,000,000, the policy's expiry is 1,700,000,900.
            var expiration = DateTime.UtcNow.AddMinutes(_options.UrlExpirationMinutes);

            var policy = BuildPolicy(resourceUrl, expiration);
            var policyBytes = Encoding.UTF8.GetBytes(policy);
            var signature = _rsa.SignData(policyBytes, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);

            var policyB64 = ToCloudFrontBase64(policyBytes);
            var signatureB64 = ToCloudFrontBase64(signature);

            return $"{resourceUrl}?Policy={policyB64}&Signature={signatureB64}&Key-Pair-Id={_options.KeyPairId}";
        }

        private static string BuildPolicy(string resourceUrl, DateTime expiration)
        {
            // The cast drops fractional seconds, so the expiry falls at or just before the
            // computed time.
            var expiresEpoch = (long)(expiration - DateTime.UnixEpoch).TotalSeconds;
            var policyTemplate = $@"{{
                    ""Statement"":[{{
                        ""Resource"":""{resourceUrl}"",
                        ""Condition"":{{
                            ""DateLessThan"":{{
                                ""AWS:EpochTime"":{expiresEpoch}
                            }}
                        }}
                    }}]
                }}";
            // Strip the template's line breaks and indentation — CloudFront requires compact JSON for signing
            return System.Text.RegularExpressions.Regex.Replace(policyTemplate, @"\s*\n\s*", "");
        }

        /// <summary>
        /// Swaps the three characters that are unsafe in query strings for the ones CloudFront
        /// expects: '+' becomes '-', '=' becomes '_' and '/' becomes '~'.
        /// </summary>
        private static string ToCloudFrontBase64(byte[] data)
        {
            return Convert.ToBase64String(data)
                          .Replace('+', '-')
                          .Replace('=', '_')
                          .Replace('/', '~');
        }

        /// <summary>
        /// Lets callers check before calling GenerateSignedUrl, which throws when this is false.
        /// </summary>
        public bool IsConfigured() => _isConfigured;
    }
}
