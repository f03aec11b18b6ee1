/*
 * Carries one integer total_marks_id, which is zero until set.
 */
namespace TalriNex.Domain.Entities
{
    public class TotalMarksRequest
    {
        public int total_marks_id { get; set; }
    }
}
