/*
 * Builds LoginResponseDto results: success, failed login and validation from a user, and an error
 * from a message alone.
 */
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    public interface ILoginResponseBuilder
    {
        LoginResponseDto BuildSuccess(UserLoginInfo user);
        LoginResponseDto BuildError(string message);
        LoginResponseDto BuildLoginFailed(UserLoginInfo user);
        LoginResponseDto BuildValidation(UserLoginInfo loginUser);
    }
}
