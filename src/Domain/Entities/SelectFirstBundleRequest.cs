/*
 * Carries one ValuatorId with SubjectId, MasterIds and TotalMarkIds as strings, each empty until
 * set.
 */
namespace TalriNex.Domain.Entities
{
    public class SelectFirstBundleRequest
    {
        public int ValuatorId { get; set; }
        public string SubjectId { get; set; } = string.Empty;
        public string MasterIds { get; set; } = string.Empty;
        public string TotalMarkIds { get; set; } = string.Empty;
    }
}
