/*
 * Contracts for checking an OTP, signing in with a cookie, finding the client's IP and location,
 * and stripping token fields from results, which pass between them as plain objects.
 */
namespace TalriNex.Application.Interfaces;

public interface IOtpVerificationService
{
    Task<object?> VerifyOtpAsync(string userId, string otp);
}

public interface IAuthenticationCookieService
{
    Task SignInAsync(string userId, object verificationResult);
}

public interface IClientInfoService
{
    string? GetClientIpAddress();
    Task<DTOs.ClientLocationResponse> GetLocationFromIpAsync(string ipAddress);
}

public interface IResponseSanitizer
{
    object SanitizeJwtFields(object result);
}
