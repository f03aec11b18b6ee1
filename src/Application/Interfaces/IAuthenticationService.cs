/*
 * Single-method contract that asynchronously turns a login DTO into an AuthenticationResult.
 */
using System.Threading.Tasks;
using TalriNex.Application.DTOs;
using TalriNex.Application.DTOs.Authentication;

namespace TalriNex.Application.Interfaces
{
    public interface IAuthenticationService
    {
        Task<AuthenticationResult> AuthenticateAsync(LoginRequestDto request);
    }
}
