/*
 * Describes one annotation on a page, tied to a total_marks_id and created_by, with a step name
 * and step marks.
 */
namespace TalriNex.Domain.Entities
{
    public class AnnotationDto
    {
        public int total_marks_id { get; set; }
        public int pgno { get; set; }
        public string annotation { get; set; } = string.Empty;
        /// <summary>
        /// Coordinates are strings running from (xposfrom, yposfrom) to (xposto, yposto), so no
        /// numeric range is enforced here; each starts empty rather than null.
        /// </summary>
        public string xposfrom { get; set; } = string.Empty;
        public string yposfrom { get; set; } = string.Empty;
        public string xposto { get; set; } = string.Empty;
        public string yposto { get; set; } = string.Empty;
        public string stepname { get; set; } = string.Empty;
        public string stepmarks { get; set; } = string.Empty;
        public int created_by { get; set; }
    }
}
