/*
 * Checks that the X-Exam-Series header chooses the database. The connection factory maps each
 * known series to its own database and rejects an unknown one. A session row written in one
 * series' database is found only there, and only for its own user code.
 */
using Dapper;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.Persistence;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class DatabaseRoutingTests
    {
        private readonly BackEndFixture _backEnd;

        public DatabaseRoutingTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void ConnectionFactory_PicksTheDatabaseOfTheExamSeries()
        {
            // No header gives the base database; a padded, lower-case series is expected to map
            // like its trimmed, capitalised form, with the hyphen becoming an underscore after the
            // TalriNex_ prefix.
            foreach (var (examSeries, database) in new[] { (null, "TalriNex"), ("Winter-2026", "TalriNex_Winter_2026"), (" summer-2026 ", "TalriNex_Summer_2026") })
            {
                using var request = _backEnd.Request(examSeries);
                using var connection = request.ServiceProvider.GetRequiredService<DapperContext>().CreateConnection();
                Assert.Equal(database, connection.Database);
            }

            using var unknown = _backEnd.Request("Winter-2025");
            var error = Assert.Throws<InvalidOperationException>(() => unknown.ServiceProvider.GetRequiredService<IDbConnectionFactory>().CreateConnection());
            Assert.StartsWith("Invalid ExamSeries 'Winter-2025'.", error.Message);
        }

        [Fact]
        public async Task SessionRepository_FindsTheOpenSessionInTheExamSeriesDatabaseOnly()
        {
            // A fresh GUID means the lookups below can only match the row inserted here.
            var sessionId = Guid.NewGuid().ToString();
            using (var winter = _backEnd.Request("Winter-2026"))
            using (var connection = winter.ServiceProvider.GetRequiredService<IDbConnectionFactory>().CreateConnection())
            {
                await connection.ExecuteAsync(
                    "INSERT INTO tbl_login_session (session_id, user_code, is_active) VALUES (@sessionId, 'V001', 1)",
                    new { sessionId });
            }

            Assert.True(await ValidateAsync("Winter-2026", sessionId, "V001"));
            Assert.False(await ValidateAsync("Winter-2026", sessionId, "V002"));
            Assert.False(await ValidateAsync("Summer-2026", sessionId, "V001"));
        }

        /// <summary>
        /// Each check opens its own scope, so the header, and with it the database, comes only from
        /// examSeries.
        /// </summary>
        private async Task<bool> ValidateAsync(string examSeries, string sessionId, string userCode)
        {
            using var request = _backEnd.Request(examSeries);
            return await request.ServiceProvider.GetRequiredService<ISessionRepository>().ValidateSessionAsync(sessionId, userCode);
        }
    }
}
