/*
 * Returns a flat login summary in which every field, including user_id, role_id and college_id, is
 * a string with no default, so each is null until set.
 */
namespace TalriNex.Domain.Entities
{
    public class UserLoginResult
    {
        public string user_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string mobile_no { get; set; }
        public string email { get; set; }
        public string role_id { get; set; }
        public string college_id { get; set; }
        public string mobile_fcm_token { get; set; }
        public string responsecode { get; set; }
    }
}
