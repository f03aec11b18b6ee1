/*
 * Checks a login session by running a stored procedure on whichever database the connection
 * factory selects for the current request, treating any positive integer result as valid.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.AWS;
using System.Data;

namespace TalriNex.Infrastructure.Repositories
{
    public class SessionRepository : ISessionRepository
    {
        private readonly IDbConnectionFactory _connectionFactory;

        public SessionRepository(IDbConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
        }

        public async Task<bool> ValidateSessionAsync(string sessionId, string UserCode)
        {
            using var connection = _connectionFactory.CreateConnection();

            int isValid = await connection.QueryFirstOrDefaultAsync<int>(
                "usp_ValidateLoginSession",
                new
                {
                    SessionId = sessionId,
                    UserCode = UserCode
                },
                commandType: CommandType.StoredProcedure
            );

            // When the procedure returns no rows, the result is the int default 0, so an empty
            // result counts as invalid.
            return isValid > 0;
        }

    }
}
