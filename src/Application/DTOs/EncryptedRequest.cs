/*
 * Carries a request body as three strings, payload, iv and hmac, each empty until set.
 */
namespace TalriNex.Application.DTOs
{
    public class EncryptedRequest
    {
        public string payload { get; set; } = string.Empty;
        public string iv { get; set; } = string.Empty;
        public string hmac { get; set; } = string.Empty;
    }
}
