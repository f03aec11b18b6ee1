/*
 * Login fields bound by Newtonsoft.Json to keys matching their names: user ID, password, client IP
 * and MAC address, and a debug flag.
 */
using Newtonsoft.Json;

namespace TalriNex.Application.DTOs.Authentication
{
    public sealed class LoginRequestDto
    {
        [JsonProperty("UserID")]
        public string UserID { get; set; } = string.Empty;

        [JsonProperty("Password")]
        public string Password { get; set; } = string.Empty;

        [JsonProperty("IPAddress")]
        public string IPAddress { get; set; } = string.Empty;

        [JsonProperty("MacAddress")]
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// DebugMode is a string, not a bool, and stays "No" if the key is absent.
        /// </summary>
        [JsonProperty("DebugMode")]
        public string DebugMode { get; set; } = "No";
    }
}
