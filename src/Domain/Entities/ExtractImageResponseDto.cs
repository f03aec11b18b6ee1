/*
 * Carries url, id, brand, ypos, pgno and an optional img for one extracted image.
 */
namespace TalriNex.Domain.Entities
{
    public class ExtractImageResponseDto
    {
        public string url { get; set; } = string.Empty;
        public int id { get; set; }
        public int brand { get; set; }
        public int ypos { get; set; }
        /// <summary>
        /// pgno is text here, unlike the integer pgno in AnnotationDto.
        /// </summary>
        public string pgno { get; set; } = string.Empty;
        public string? img { get; set; }
    }
}
