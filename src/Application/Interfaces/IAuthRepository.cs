/*
 * Data-access contract for login checks, OTP storage and checks, master-login auditing, lookup by
 * numeric ID, password change, and an IP check for evaluation centres.
 */
using System.Data;
using System.Threading.Tasks;
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for authentication and user login repository operations.
    /// </summary>
    public interface IAuthRepository
    {
        Task<UserLoginInfo?> CheckMasterLoginAsync(string userId);
        Task<UserLoginInfo?> CheckLoginAsync(string userId, string password);
        Task InsertMasterLoginAuditAsync(string userId, string ipAddress);
        Task SaveOtpAsync(string userId, string otp);
        Task<OtpVerificationResult> VerifyOtpAsync(string userCode, string otp);
        /// <summary>
        /// The raw variants return an untyped, nullable object instead of UserLoginInfo.
        /// </summary>
        Task<object?> CheckLoginRawAsync(string userId, string encryptedPassword);
        Task<object?> CheckMasterLoginRawAsync(string userId);
        Task<UserLoginInfo?> GetUserByIdAsync(int userId);
        /// <summary>
        /// Reports the outcome of the password change as a bool.
        /// </summary>
        Task<bool> ChangePasswordAsync(int valuatorId, string encryptedPassword);
        Task<bool> IsEvaluationCenterIpAllowedAsync(string ipAddress);
        /// <summary>
        /// Returns a raw DataTable, whereas VerifyOtpAsync returns a typed OtpVerificationResult.
        /// </summary>
        Task<DataTable> ValidateLoginOtpAsync(string userId, string otp);
    }
}
