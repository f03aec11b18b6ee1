/*
 * Sends an OTP to an email address and returns a string result.
 */
using System.Threading.Tasks;

namespace TalriNex.Application.Interfaces
{
    public interface IEmailService
    {
        Task<string> SendOtpAsync(string email, string otp);
    }
}
