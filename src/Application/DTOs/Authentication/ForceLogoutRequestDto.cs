/*
 * Carries a user ID and code with client IP, MAC address and location fields, each bound by
 * Newtonsoft.Json to a JSON key spelled like the property.
 */
using Newtonsoft.Json;

namespace TalriNex.Application.DTOs.Authentication
{
    public sealed class ForceLogoutRequestDto
    {
        [JsonProperty("UserId")]
        public int UserId { get; set; }

        [JsonProperty("UserCode")]
        public string UserCode { get; set; } = string.Empty;

        [JsonProperty("IPAddress")]
        public string IPAddress { get; set; } = string.Empty;

        [JsonProperty("MacAddress")]
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// Location, Country and Region keep "Not Defined" when the JSON omits them, while the code
        /// and address fields stay empty.
        /// </summary>
        [JsonProperty("Location")]
        public string Location { get; set; } = "Not Defined";

        [JsonProperty("Country")]
        public string Country { get; set; } = "Not Defined";

        [JsonProperty("Region")]
        public string Region { get; set; } = "Not Defined";
    }
}
