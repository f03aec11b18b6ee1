/*
 * Exposes one read-only script path string for implementations to supply.
 */
namespace TalriNex.Application.Interfaces
{
    public interface IScriptSettings
    {
        string ScriptPath { get; }
    }
}
