namespace TalriNex.Application.Services;

public class OtpVerificationService
{
}
