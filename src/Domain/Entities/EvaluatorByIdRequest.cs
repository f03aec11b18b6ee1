/*
 * Identifies one evaluator by rid, held as a string rather than a number.
 */
namespace TalriNex.Domain.Entities
{
    public class EvaluatorByIdRequest
    {
        public string rid { get; set; }
    }
}
