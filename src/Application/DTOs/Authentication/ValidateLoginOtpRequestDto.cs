/*
 * Pairs a user ID and an OTP, serialized under the keys "UserID" and "OTP".
 */
using Newtonsoft.Json;

namespace TalriNex.Application.DTOs.Authentication
{
    public sealed class ValidateLoginOtpRequestDto
    {
        [JsonProperty("UserID")]
        public string UserId { get; set; } = string.Empty;

        [JsonProperty("OTP")]
        public string Otp { get; set; } = string.Empty;
    }
}
