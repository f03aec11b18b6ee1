/*
 * Holds fifteen nullable string fields for one evaluator, so any of them may be absent;
 * UpdateEvaluatorRequest extends it with rid.
 */
namespace TalriNex.Domain.Entities
{
    public class AddEvaluatorRequest
    {
        public string? distt { get; set; }
        public string? sch_no { get; set; }
        public string? name { get; set; }
        /// <summary>
        /// dob is plain text, so no date format is enforced here.
        /// </summary>
        public string? dob { get; set; }
        public string? subject { get; set; }
        public string? post { get; set; }
        public string? app_nat { get; set; }
        public string? sub_12 { get; set; }
        public string? exp_12 { get; set; }
        public string? abbr_name { get; set; }
        public string? appear10 { get; set; }
        public string? appear12 { get; set; }
        public string? mobile { get; set; }
        public string? uid { get; set; }
        public string? Email { get; set; }
    }
}
