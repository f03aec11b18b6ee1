/*
 * Has the same two fields as ValuatorDaywiseReportRequest: an integer ValuatorID and a
 * ValuationType string.
 */
namespace TalriNex.Domain.Entities
{
    public class ValuatorReportRequest
    {
        public int ValuatorID { get; set; }
        public string ValuationType { get; set; }
    }
}
