/*
 * Records marks, marks_added and a comment for one question within one total_marks_id entry, with
 * created_by; the marks are strings.
 */
namespace TalriNex.Domain.Entities
{
    public class QuestionMarkDto
    {
        public int total_marks_id { get; set; }
        public int question_id { get; set; }
        public string marks { get; set; } = string.Empty;
        public string marks_added { get; set; } = string.Empty;
        public string comment { get; set; } = string.Empty;
        public int created_by { get; set; }
    }
}
