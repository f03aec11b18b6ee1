/*
 * Carries user_id as a string.
 */
namespace TalriNex.Domain.Entities
{
    public class UserIdRequest
    {
        public string user_id { get; set; }
    }
}
