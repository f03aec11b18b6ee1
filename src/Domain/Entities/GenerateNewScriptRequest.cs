/*
 * Carries ValuatorID and SubjectId; ValuationType is required and must be set in every object
 * initializer.
 */
namespace TalriNex.Domain.Entities
{
    public class GenerateNewScriptRequest
    {
        public int ValuatorID { get; set; }
        public int SubjectId { get; set; }
        public required string ValuationType { get; set; }
    }
}
