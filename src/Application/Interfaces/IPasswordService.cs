namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for password hashing and verification.
    /// </summary>
    public interface IPasswordService
    {
        bool VerifyPassword(string password);
        string HashPassword(string password);
    }
}
