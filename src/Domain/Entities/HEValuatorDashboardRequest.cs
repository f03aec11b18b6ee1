/*
 * Carries an integer ValuatorID plus required ValuationType and RoleID strings that every object
 * initializer must set.
 */
namespace TalriNex.Domain.Entities
{
    public class HEValuatorDashboardRequest
    {
        public int ValuatorID { get; set; }
        public required string ValuationType { get; set; }
        public required string RoleID { get; set; }
    }
}
