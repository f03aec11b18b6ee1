/*
 * OTP contract in which GenerateOtp is synchronous, the login step takes a user and yields a
 * LoginResponseDto, and two encrypted-request checks return an object.
 */
using System.Threading.Tasks;
using TalriNex.Application.DTOs;
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    public interface IOtpService
    {
        string GenerateOtp();
        Task<LoginResponseDto> ProcessLoginOtpAsync(UserLoginInfo loginUser);
        Task<object> ProcessVerifyOtpAsync(EncryptedRequest request);
        Task<object> ValidateLoginOtpAsync(EncryptedRequest request);
    }
}
