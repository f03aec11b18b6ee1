/*
 * Extends AddEvaluatorRequest with rid, so it carries all fifteen evaluator fields plus rid.
 */
namespace TalriNex.Domain.Entities
{
    public class UpdateEvaluatorRequest : AddEvaluatorRequest
    {
        public string rid { get; set; }
    }
}
