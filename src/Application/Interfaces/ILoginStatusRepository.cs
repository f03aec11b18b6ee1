/*
 * Writes login or logout status from a typed request DTO and returns a typed result for each of
 * the two.
 */
using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    public interface ILoginStatusRepository
    {
        Task<LoginStatusResult> InsertUpdateLoginStatusAsync(LoginStatusRequestDto request);
        Task<LogoutStatusResult> InsertUpdateLogoutStatusAsync(LogoutStatusRequestDto request);
    }
}
