/*
 * Checks a session by session ID and then user code, returning a bool.
 */
using System.Threading.Tasks;

namespace TalriNex.Application.Interfaces
{
    public interface ISessionRepository
    {
        Task<bool> ValidateSessionAsync(string sessionId, string UserCode);
    }
}
