/*
 * Carries an integer ValuatorID and a ValuationType string.
 */
namespace TalriNex.Domain.Entities
{
    public class ValuatorDaywiseReportRequest
    {
        public int ValuatorID { get; set; }
        public string ValuationType { get; set; }
    }
}
