/*
 * Same signature as ISessionRepository: session ID first, user code second, and a bool result.
 */
using System.Threading.Tasks;

namespace TalriNex.Application.Interfaces
{
    public interface ISessionValidationService
    {
        Task<bool> ValidateSessionAsync(string sessionId, string UserCode);
    }
}
