namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for input validation of login credentials.
    /// </summary>
    public interface IInputValidationService
    {
        void ValidateLogin(string userId, string password);
    }
}
