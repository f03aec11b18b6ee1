/*
 * Holds one user's account, profile, bank, login-session and response data in a single mutable
 * object. Integer and boolean fields default to zero and false, nullable fields and CollegeInfo to
 * null, and several strings start empty. The login outcome travels in responsecode, responsedesc,
 * Status and Message, and the token in jwtToken.
 */
namespace TalriNex.Domain.Entities
{
    public class UserLoginInfo
    {
        // ── DB-mapped fields ──────────────
        public int user_id { get; set; }
        /// <summary>
        /// first_name and last_name are nullable yet start empty, so they are null only when set
        /// that way explicitly.
        /// </summary>
        public string? first_name { get; set; } = string.Empty;
        public string? last_name { get; set; } = string.Empty;
        /// <summary>
        /// middle_name has no initializer, so it stays null until assigned.
        /// </summary>
        public string middle_name { get; set; }
        public string mobile_no { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
        public string user_code { get; set; } = string.Empty;
        public string user_password { get; set; } = string.Empty;
        public int user_status { get; set; }
        public int college_id { get; set; }
        public int branch_id { get; set; }
        /// <summary>
        /// teach_experience and teaching_experience are separate properties; setting one leaves the
        /// other unchanged.
        /// </summary>
        public string teach_experience { get; set; }
        public int role_id { get; set; }
        /// <summary>
        /// day_max and val_max are nullable decimals, so an unset value is null and stays distinct
        /// from zero.
        /// </summary>
        public decimal? day_max { get; set; }
        public decimal? val_max { get; set; }
        public string bank_name { get; set; }
        public string ifsc_code { get; set; }
        public string bank_address { get; set; }
        public string bank_user_name { get; set; }
        public string bank_ac_no { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Nullable timestamps such as created_datetime stay null until set, rather than holding
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? created_datetime { get; set; }
        public string modified_by { get; set; }
        public DateTime? modified_datetime { get; set; }
        public string aadhaar_no { get; set; }
        public string facerec { get; set; }
        public string teaching_experience { get; set; }
        public string industry_experience { get; set; }
        public string qualification { get; set; }
        public string designation { get; set; }
        public int? institute_id { get; set; }
        public DateTime? user_start_date { get; set; }
        public DateTime? user_end_date { get; set; }
        /// <summary>
        /// login_reset and login_status_id are nullable integers, so an unset value is null, not
        /// zero.
        /// </summary>
        public int? login_reset { get; set; }
        public string email_2 { get; set; }
        public string mobile_no_2 { get; set; }
        public string OtpNumber { get; set; }
        public string Category { get; set; }
        public int? login_status_id { get; set; }
        public DateTime? login_datetime { get; set; }
        public DateTime? logout_datetime { get; set; }
        public string private_ipaddress { get; set; }
        public string public_ipaddress { get; set; }
        public string mac_id { get; set; }
        public string login_location { get; set; }
        public string login_country { get; set; }
        public string login_region { get; set; }
        public string login_latitude { get; set; }
        public string login_longitude { get; set; }
        public string login_session { get; set; }
        /// <summary>
        /// responsecode starts empty while responsedesc has no initializer and starts null.
        /// </summary>
        public string responsecode { get; set; } = string.Empty;
        public string responsedesc { get; set; }
        public string jwtToken { get; set; } = string.Empty;
        // True when the authenticated user is a master.
        public bool IsMasterLogin { get; set; }
        // College metadata of the valuator.
        public ValuatorCollegeInfo CollegeInfo { get; set; }
        // ── SMS / Email delivery results ──
        public string SMSStatus { get; set; } = string.Empty;
        /// <summary>
        /// Each channel has its own string, so one channel's outcome cannot overwrite the other's.
        /// </summary>
        public string EmailStatus { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;

        /// <summary>
        /// Message starts as an empty string literal, the same starting value as the string.Empty
        /// defaults above.
        /// </summary>
        public string Message { get; set; } = "";
    }
}
