/*
 * Gathers one valuation save: totals, time taken, status, client Ip and MacId, script and reject
 * comments, and per-question marks and page annotations.
 */
namespace TalriNex.Domain.Entities
{
    public class ValuationSaveRequest
    {
        public int TotalMarksId { get; set; }
        public int ValuatorId { get; set; }
        public string TotalMarks { get; set; } = string.Empty;
        public string TimeTaken { get; set; } = string.Empty;
        public int Status { get; set; }
        public string Ip { get; set; } = string.Empty;
        public string MacId { get; set; } = string.Empty;
        public string ScriptComment { get; set; } = string.Empty;
        public string RejectReason { get; set; } = string.Empty;
        public string RejectComment { get; set; } = string.Empty;
        public string MarksString { get; set; } = string.Empty;
        public int ValuatorRoleId { get; set; }
        /// <summary>
        /// Both lists start empty, so items can be added without a null check; each QuestionMarkDto
        /// and AnnotationDto also carries its own total_marks_id and created_by.
        /// </summary>
        public List<QuestionMarkDto> QuestionMarks { get; set; } = new();
        public List<AnnotationDto> Annotations { get; set; } = new();
    }
}
