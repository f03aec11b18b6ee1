/*
 * The empty default on ValuationType gets replaced, because required makes every object
 * initializer set it.
 */
namespace TalriNex.Domain.Entities
{
    public class ValuatorDashboardRequest
    {
        public required string ValuationType { get; set; } = string.Empty;
    }
}
