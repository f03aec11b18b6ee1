namespace TalriNex.Domain.Enums
{
    // Named only by the signature of ILoginAlertService, which this codebase does not implement.
    public class LoginFailureEvent { }
}
