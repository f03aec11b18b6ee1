using System.Data;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Abstraction for creating database connections.
    /// </summary>
    public interface IDbConnectionFactory
    {
        IDbConnection CreateConnection();
    }
}
