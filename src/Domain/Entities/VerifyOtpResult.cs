/*
 * Carries a Status and Message pair, both starting as empty strings.
 */
namespace TalriNex.Domain.Entities
{
    public class VerifyOtpResult
    {
        public string Status { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }
}
