namespace TalriNex.Domain.Entities
{
    public class OtpVerificationResult
    {
        public string Status { get; set; } = string.Empty; // Success/Failure
        public string Message { get; set; } = string.Empty; // Message from DB
        public int user_id { get; set; }        // For mapping OUT params
        public int role_id { get; set; }        // For mapping OUT params
        public string user_code { get; set; } = string.Empty;   // For mapping OUT params
        public string mobile_no { get; set; } = string.Empty;     // For mapping OUT params
        public string main_valuator_name { get; set; } = string.Empty;
        public string IPAddress { get; set; } = string.Empty; // For mapping OUT params
        public string MacAddress { get; set; } =string.Empty; // For mapping OUT params
        public string Location { get; set; } = string.Empty; // For mapping OUT params
        public string Country { get; set; } = string.Empty;   // For mapping OUT params
        public string Region { get; set; } = string.Empty;  // For mapping OUT params

    }
}
