/*
 * Pairs a request that names one script by ScriptId with a result that locates one highlighted
 * region.
 */
namespace TalriNex.Domain.Entities
{
    public class AiHighlightRequest
    {
        public string ScriptId { get; set; }
    }

    /// <summary>
    /// The region is a Page number plus an integer X, Y, Width and Height rectangle; Question and
    /// Explanation may be null.
    /// </summary>
    public class AiHighlightResult
    {
        public int Page { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string? Question { get; set; }
        public string? Explanation { get; set; }
    }
}
