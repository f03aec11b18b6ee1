/*
 * Sends an OTP to a mobile number and returns a string result.
 */
using System.Threading.Tasks;

namespace TalriNex.Application.Interfaces
{
    public interface ISmsService
    {
        Task<string> SendOtpAsync(string mobileNumber, string otp);
    }
}
