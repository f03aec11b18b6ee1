/*
 * Maps a UserLoginInfo to an untyped object that serves as a response shape.
 */
using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    public interface ILegacyLoginResponseMapper
    {
        object Map(UserLoginInfo user);
    }
}
