/*
 * Carries a single Prefix string, which stays null unless set.
 */
namespace TalriNex.Domain.Entities
{
    public class DeleteScriptImagesRequest
    {
        public string Prefix { get; set; }
    }
}
