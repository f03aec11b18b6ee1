using TalriNex.Domain.Entities;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for generating secure access/JWT tokens.
    /// </summary>
    public interface IJwtService
    {
        string GenerateToken(string usercode);
    }
}
