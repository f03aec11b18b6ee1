/*
 * Carries fv_total_marks_id as a string, whereas TotalMarksRequest holds total_marks_id as an int.
 */
namespace TalriNex.Domain.Entities
{
    public class FvTotalMarksRequest
    {
        public string fv_total_marks_id { get; set; }
    }
}
