/*
 * Chooses which SQL Server database a connection targets from the current HTTP request's exam
 * series header. CreateConnection reads and trims the header, falls back to the default connection
 * string when it is absent or blank, maps the two recognised series case-insensitively to their
 * own connection strings, and throws for any other value. Each private helper checks its string
 * from the injected secrets and returns a new, unopened SqlConnection. The choice is made on every
 * call.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.AspNetCore.Http;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.AWS;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using MySql.Data.MySqlClient;

namespace TalriNex.Infrastructure.Persistence
{
    public sealed class DbConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// ASP.NET Core looks up header names case-insensitively, so only the value's spelling
        /// matters.
        /// </summary>
        private const string ExamSeriesHeader = "X-Exam-Series";
        /// <summary>
        /// Compared ignoring case, so a value of winter-2026 also routes to the winter database.
        /// </summary>
        private const string Winter2026 = "Winter-2026";
        private const string Summer2026 = "Summer-2026";

        private readonly SecretData _secrets;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILogger<DbConnectionFactory> _logger;

        public DbConnectionFactory(
            SecretData secrets,
            IHttpContextAccessor httpContextAccessor,
            ILogger<DbConnectionFactory> logger)
        {
            _secrets = secrets
                ?? throw new ArgumentNullException(nameof(secrets));

            _httpContextAccessor = httpContextAccessor
                ?? throw new ArgumentNullException(nameof(httpContextAccessor));

            _logger = logger
                ?? throw new ArgumentNullException(nameof(logger));
        }

        public IDbConnection CreateConnection()
        {
            // HttpContext is null outside a request, for example in background work, which makes
            // the chain below yield null and selects the default database.
            var httpContext = _httpContextAccessor.HttpContext;

            // If the header is sent more than once, only its first value is used; a missing header
            // gives null.
            var examSeriesHeader = httpContext?
                .Request
                .Headers[ExamSeriesHeader]
                .FirstOrDefault();

            // Trimming lets a value like " Summer-2026 " match, while a value of only spaces
            // becomes empty and counts as absent.
            var examSeries = examSeriesHeader?.Trim();

            _logger.LogInformation(
                "DATABASE ROUTING - ExamSeries header: {ExamSeries}",
                string.IsNullOrWhiteSpace(examSeries)
                    ? "<none>"
                    : examSeries);

            if (string.IsNullOrWhiteSpace(examSeries))
            {
                _logger.LogInformation(
                    "ExamSeries header not supplied. Using default database.");

                return CreateDefaultConnection();
            }

            if (string.Equals(
                    examSeries,
                    Winter2026,
                    StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogInformation(
                    "ExamSeries={ExamSeries}. Using Winter-2026 database.",
                    examSeries);
                return CreateWinterConnection();
            }

            if (string.Equals(
                    examSeries,
                    Summer2026,
                    StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogInformation(
                    "ExamSeries={ExamSeries}. Using Summer-2026 database.",
                    examSeries);
                return CreateSummerConnection();
            }

            // A non-blank but unknown value stops here rather than falling back to the default
            // database.
            _logger.LogError(
                "Invalid ExamSeries received: {ExamSeries}",
                examSeries);

            throw new InvalidOperationException(
                $"Invalid ExamSeries '{examSeries}'. " +
                $"Allowed values are '{Winter2026}' and '{Summer2026}'.");
        }

        /// <summary>
        /// Checking for a missing or blank string first reports the misconfiguration by name when
        /// the connection is created, rather than only when it is opened.
        /// </summary>
        private IDbConnection CreateDefaultConnection()
        {
            if (string.IsNullOrWhiteSpace(_secrets.DB_CONNECTIONSTRING))
            {
                throw new InvalidOperationException(
                    "DB_CONNECTIONSTRING is not configured.");
            }

            return new SqlConnection(_secrets.DB_CONNECTIONSTRING);
        }

        private IDbConnection CreateWinterConnection()
        {
            if (string.IsNullOrWhiteSpace(
                    _secrets.DB_CONNECTIONSTRING_WINTER_2026))
            {
                throw new InvalidOperationException(
                    "DB_CONNECTIONSTRING_WINTER_2026 is not configured.");
            }

            return new SqlConnection(
                _secrets.DB_CONNECTIONSTRING_WINTER_2026);
        }

        private IDbConnection CreateSummerConnection()
        {
            if (string.IsNullOrWhiteSpace(
                    _secrets.DB_CONNECTIONSTRING_SUMMER_2026))
            {
                throw new InvalidOperationException(
                    "DB_CONNECTIONSTRING_SUMMER_2026 is not configured.");
            }

            return new SqlConnection(
                _secrets.DB_CONNECTIONSTRING_SUMMER_2026);
        }
    }
}
