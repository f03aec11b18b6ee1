/*
 * Carries valuator_id and role_id, both held as strings.
 */
namespace TalriNex.Domain.Entities
{
    public class GetValuatorHERequest
    {
        public string valuator_id { get; set; }
        public string role_id { get; set; }
    }
}
