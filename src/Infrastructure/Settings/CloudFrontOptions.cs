/*
 * Bound in Program.cs from the "CloudFront" configuration section; a key left out keeps its
 * default, empty or 5 for UrlExpirationMinutes.
 */
namespace TalriNex.Infrastructure.Settings
{
    public class CloudFrontOptions
    {
        public string DistributionDomain { get; set; } = string.Empty;
        public string KeyPairId { get; set; } = string.Empty;
        public string PrivateKeyPath { get; set; } = string.Empty;
        public int UrlExpirationMinutes { get; set; } = 5;
    }
}
