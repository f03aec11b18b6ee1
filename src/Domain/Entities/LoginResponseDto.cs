namespace TalriNex.Domain.Entities
{
    // Named only by the signatures of interfaces that this codebase does not implement.
    public class LoginResponseDto { }
}
