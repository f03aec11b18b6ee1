/*
 * Checks a user's login OTP by calling the usp_VerifyLoginOtp stored procedure and mapping its
 * first row to a verification result. When the procedure returns no row, a result with status
 * "Failure" and the message "Invalid OTP." is returned instead, so the result is never null.
 */
using System.Data;
using Dapper;
using TalriNex.Application.Interfaces;
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Services;

public class OtpVerificationService : IOtpVerificationService
{
    private readonly IDbConnectionFactory _connectionFactory;

    public OtpVerificationService(IDbConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    public async Task<object?> VerifyOtpAsync(string userId, string otp)
    {
        using var connection = _connectionFactory.CreateConnection();

        var result = await connection.QueryFirstOrDefaultAsync<OtpVerificationResult>(
            "usp_VerifyLoginOtp",
            new
            {
                UserId = userId,
                Otp = otp
            },
            commandType: CommandType.StoredProcedure
        );

        return result ?? new OtpVerificationResult
        {
            Status = "Failure",
            Message = "Invalid OTP."
        };
    }
}
