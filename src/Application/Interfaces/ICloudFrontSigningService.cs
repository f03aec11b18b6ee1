namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Service interface for generating Amazon CloudFront Signed URLs.
    /// </summary>
    public interface ICloudFrontSigningService
    {
        /// <summary>
        /// Generates an Amazon CloudFront Signed URL for the specified S3 object key.
        /// </summary>
        /// <param name="s3ObjectKey">Target S3 object key</param>
        /// <param name="requesterIp">The requester's IP address</param>
        /// <returns>The generated Amazon CloudFront Signed URL.</returns>
        string? GenerateSignedUrl(string s3ObjectKey, string requesterIp);

        /// <summary>
        /// Checks whether CloudFront is configured.
        /// </summary>
        /// <returns>True if configured, false otherwise.</returns>
        bool IsConfigured();
    }
}
