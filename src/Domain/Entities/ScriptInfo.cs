/*
 * Pairs a script file name with its password, both starting empty rather than null.
 */
namespace TalriNex.Domain.Entities
{
    public class ScriptInfo
    {
        public string ScriptFilename { get; set; } = string.Empty;
        public string ScriptPassword { get; set; } = string.Empty;
    }
}
