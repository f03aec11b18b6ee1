/*
 * Login contract with three methods: one turns a plain login DTO into user info, and the other two
 * take an encrypted request and return an untyped object.
 */
using System.Threading.Tasks;
using TalriNex.Application.DTOs;
using TalriNex.Application.DTOs.Authentication;
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    public interface IAuthLoginProcessor
    {
        Task<UserLoginInfo> ProcessLoginAsync(LoginRequestDto request);
        Task<object> ProcessEncryptedLoginAsync(EncryptedRequest request);
        Task<object> LogoutAsync(EncryptedRequest request);
    }
}
