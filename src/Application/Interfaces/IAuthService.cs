using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for authentication and secure communication operations.
    /// </summary>
    public interface IAuthService
    {
        // Login Operations
        Task<object> CheckUserIDPasswordAsync(EncryptedRequest request);

        // Verification Operations
        Task<object> VerifyOtpAsync(EncryptedRequest request);

        // Session Operations
        Task<object> ForceLogoutAsync(EncryptedRequest request);
        Task<object> LogoutAsync(EncryptedRequest request);

        // Settings Operations
        Task<object> ChangePasswordAsync(EncryptedRequest request);
    }
}
