/*
 * Loads the application's secret set once per process and hands the same SecretData instance to
 * every later caller. GetSecretsAsync tries AWS Secrets Manager first, and if anything in that
 * path throws, including a failed required-key check, it builds the set from the supplied
 * configuration instead. Both sources pass through ValidateRequiredSecrets before being cached in
 * the shared static field, so a cached value always has its required keys filled. The semaphore
 * serialises the first load so concurrent callers don't each go to AWS.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.SecretsManager;
using Amazon.SecretsManager.Model;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Text.Json;

namespace TalriNex.Infrastructure.AWS
{
    public static class AwsSecretHelper
    {
        private const string AwsSecretId = "rguhssecretkeys";
        private const string AwsRegionName = "ap-south-1";
        private const string AwsProvider = "AWS Secrets Manager";
        private const string UserSecretsProvider = ".NET User Secrets";
        /// <summary>
        /// Single-slot gate: only one caller at a time runs the load, and the others wait and then
        /// find the cached value.
        /// </summary>
        private static readonly SemaphoreSlim Gate = new(1, 1);
        /// <summary>
        /// Case-insensitive matching lets a JSON key such as "jwt_secret" bind to JWT_SECRET.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true
        };
        /// <summary>
        /// Stays null until a load fully succeeds; a failed load leaves it null, so the next call
        /// starts again from AWS.
        /// </summary>
        private static SecretData? _secret;

        public static async Task<SecretData> GetSecretsAsync(
            IConfiguration userSecretsConfiguration,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(userSecretsConfiguration);

            // Fast path that skips the gate once a value is cached.
            if (_secret != null)
                return _secret;

            // Cancellation while waiting here propagates to the caller, but cancellation during
            // the AWS read is caught below and leads to the local fallback.
            await Gate.WaitAsync(cancellationToken);
            try
            {
                // Checked again under the gate because another caller may have finished the load
                // while this one waited.
                if (_secret != null)
                    return _secret;

                // Every exception in this block is swallowed so that control reaches the
                // user-secrets fallback. That includes SDK errors, a blank or unparsable secret,
                // and missing required keys.
                try
                {
                    var awsSecrets = await ReadAwsSecretsAsync(cancellationToken);
                    ValidateRequiredSecrets(awsSecrets, AwsProvider);
                    _secret = awsSecrets;
                    return _secret;
                }
                catch (Amazon.SecretsManager.AmazonSecretsManagerException)
                {
                }
                catch (Amazon.Runtime.AmazonServiceException)
                {
                }
                catch (Amazon.Runtime.AmazonClientException)
                {
                }
                catch (Exception)
                {
                }

                // If the local set also fails validation, the exception escapes to the caller and
                // nothing is cached.
                var localSecrets = ReadUserSecrets(userSecretsConfiguration);
                ValidateRequiredSecrets(localSecrets, UserSecretsProvider);
                _secret = localSecrets;
                return _secret;
            }
            finally
            {
                // Released in finally so that a throwing load doesn't leave later callers waiting
                // forever.
                Gate.Release();
            }
        }

        private static async Task<SecretData> ReadAwsSecretsAsync(
            CancellationToken cancellationToken)
        {
            var region = RegionEndpoint.GetBySystemName(AwsRegionName);

            Console.WriteLine(
                $"[AWS] Creating Secrets Manager client. Region={AwsRegionName}. " +
                "AWS SDK credential chain will be used; credentials will not be logged.");

            // The SDK falls back to the default credential chain when no explicit
            // credentials are supplied.
            using var client = new AmazonSecretsManagerClient(region);
            var response = await client.GetSecretValueAsync(
                new GetSecretValueRequest { SecretId = AwsSecretId },
                cancellationToken);

            Console.WriteLine(
                $"[AWS] GetSecretValue request succeeded. RequestId={response.ResponseMetadata?.RequestId ?? "unknown"}; " +
                $"SecretStringPresent={!string.IsNullOrWhiteSpace(response.SecretString)}.");

            // A blank SecretString is rejected here, which sends GetSecretsAsync to the local
            // fallback.
            if (string.IsNullOrWhiteSpace(response.SecretString))
                throw new InvalidOperationException(
                    $"AWS secret '{AwsSecretId}' does not contain SecretString.");

            // Deserialize returns null for a JSON literal null, and that case is turned into an
            // exception as well.
            return JsonSerializer.Deserialize<SecretData>(response.SecretString, JsonOptions)
                ?? throw new InvalidOperationException(
                    $"AWS secret '{AwsSecretId}' could not be deserialized.");
        }

        /// <summary>
        /// Missing keys become empty strings rather than null, and ValidateRequiredSecrets decides
        /// which of those blanks matter.
        /// </summary>
        private static SecretData ReadUserSecrets(IConfiguration configuration)
        {
            // DB_CONNECTIONSTRING also accepts "ConnectionString" when the first key is absent or
            // blank.
            return new SecretData
            {
                DB_CONNECTIONSTRING = ReadConfiguration(
                    configuration,
                    "DB_CONNECTIONSTRING",
                    "ConnectionString"),
                DB_CONNECTIONSTRING_WINTER_2026 = ReadConfiguration(
                    configuration,
                    "DB_CONNECTIONSTRING_WINTER_2026"),
                DB_CONNECTIONSTRING_SUMMER_2026 = ReadConfiguration(
                    configuration,
                    "DB_CONNECTIONSTRING_SUMMER_2026"),
                SMTP_USERNAME = ReadConfiguration(configuration, "SMTP_USERNAME"),
                SMTP_PASSWORD = ReadConfiguration(configuration, "SMTP_PASSWORD"),
                SMTP_FROM_EMAIL = ReadConfiguration(configuration, "SMTP_FROM_EMAIL"),
                SMTP_FROM_NAME = ReadConfiguration(configuration, "SMTP_FROM_NAME"),
                SMS_TEMPLATE = ReadConfiguration(configuration, "SMS_TEMPLATE"),
                SMS_URL = ReadConfiguration(configuration, "SMS_URL"),
                SMS_PASSWORD = ReadConfiguration(configuration, "SMS_PASSWORD"),
                SMS_SENDER = ReadConfiguration(configuration, "SMS_SENDER"),
                JWT_SECRET = ReadConfiguration(configuration, "JWT_SECRET"),
                S3_ACCESSKEY = ReadConfiguration(configuration, "S3_ACCESSKEY"),
                S3_SECRETKEY = ReadConfiguration(configuration, "S3_SECRETKEY"),
                AES_KEY = ReadConfiguration(configuration, "AES_KEY"),
                AES_IV = ReadConfiguration(configuration, "AES_IV"),
                APP_SECRET = ReadConfiguration(configuration, "APP_SECRET"),
                PEPPER = ReadConfiguration(configuration, "PEPPER"),
                CTMP_HASH = ReadConfiguration(configuration, "CTMP_HASH"),
                Bucket_Name = ReadConfiguration(configuration, "Bucket_Name"),
                Region_Name = ReadConfiguration(configuration, "Region_Name")
            };
        }

        /// <summary>
        /// Returns the trimmed value of the first key, in the order given, whose value is not
        /// blank, and empty when none has one. For example, with DB_CONNECTIONSTRING set to "  "
        /// and ConnectionString set to " Server=x ", the result is "Server=x".
        /// </summary>
        private static string ReadConfiguration(
            IConfiguration configuration,
            params string[] keys)
        {
            foreach (var key in keys)
            {
                var value = configuration[key];
                if (!string.IsNullOrWhiteSpace(value))
                    return value.Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks only the three connection strings, JWT_SECRET, AES_KEY and AES_IV, so SMTP, SMS,
        /// S3 and the other values may be empty and still pass. Every missing name is gathered
        /// first, so a single exception reports all the gaps, e.g. "JWT_SECRET, AES_IV".
        /// </summary>
        private static void ValidateRequiredSecrets(SecretData secrets, string provider)
        {
            var missing = new List<string>();

            if (string.IsNullOrWhiteSpace(secrets.DB_CONNECTIONSTRING))
                missing.Add(nameof(secrets.DB_CONNECTIONSTRING));

            if (string.IsNullOrWhiteSpace(secrets.DB_CONNECTIONSTRING_WINTER_2026))
                missing.Add(nameof(secrets.DB_CONNECTIONSTRING_WINTER_2026));

            if (string.IsNullOrWhiteSpace(secrets.DB_CONNECTIONSTRING_SUMMER_2026))
                missing.Add(nameof(secrets.DB_CONNECTIONSTRING_SUMMER_2026));

            if (string.IsNullOrWhiteSpace(secrets.JWT_SECRET))
                missing.Add(nameof(secrets.JWT_SECRET));

            if (string.IsNullOrWhiteSpace(secrets.AES_KEY))
                missing.Add(nameof(secrets.AES_KEY));

            if (string.IsNullOrWhiteSpace(secrets.AES_IV))
                missing.Add(nameof(secrets.AES_IV));

            if (missing.Count == 0)
            {
                Console.WriteLine($"[SECRETS] Required-secret validation SUCCESS for provider: {provider}.");
                return;
            }

            // Logs key names only, never their values.
            Console.WriteLine($"[SECRETS] Required-secret validation FAILED for provider: {provider}. Missing keys: {string.Join(", ", missing)}.");
            throw new InvalidOperationException(
                $"The following required secrets are missing from {provider}: {string.Join(", ", missing)}");
        }
    }
}
