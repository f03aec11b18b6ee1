/*
 * Hands out database connections by delegating each request to an injected connection factory, so
 * the actual database choice lives in that factory; a null factory is rejected at construction.
 */
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.AWS;
using System.Data;
using Microsoft.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace TalriNex.Infrastructure.Persistence
{
    public sealed class DapperContext
    {
        private readonly IDbConnectionFactory _connectionFactory;

        public DapperContext(IDbConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory
                ?? throw new ArgumentNullException(nameof(connectionFactory));
        }

        /// <summary>
        /// Creates a new connection through the configured connection factory.
        /// </summary>
        public IDbConnection CreateConnection()
        {
            // The caller owns the returned connection and must dispose it, since nothing here
            // tracks or reuses connections.
            return _connectionFactory.CreateConnection();
        }

    }
}
