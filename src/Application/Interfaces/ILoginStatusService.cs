/*
 * Login status service in which one entry takes an EncryptedRequest and returns an object, while
 * the other two take typed DTOs and return the same result types as the repository.
 */
using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    public interface ILoginStatusService
    {
        Task<object> InsertUpdateLoginStatusAsync(EncryptedRequest request);
        Task<LoginStatusResult> CreateLoginSessionAsync(LoginStatusRequestDto request);
        Task<LogoutStatusResult> CreateLogoutSessionAsync(LogoutStatusRequestDto request);
    }
}
