namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for securely hashing passwords.
    /// </summary>
    public interface IPasswordHasher
    {
        string HashPassword(string password);
    }
}
