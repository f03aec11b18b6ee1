using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace TalriNex.Infrastructure.Security
{
    /// <summary>
    /// Service to manage revoked JWT tokens.
    /// Uses in-memory ConcurrentDictionary for single-instance deployments.
    /// </summary>
    public class TokenRevocationService
    {
        private readonly ConcurrentDictionary<string, DateTimeOffset> _revokedTokens = new();

        /// <summary>
        /// Revokes a token by its JTI (JWT ID).
        /// </summary>
        /// <param name="jti">The unique token identifier (jti claim)</param>
        /// <param name="tokenExpiry">When the token normally expires</param>
        public void RevokeToken(string jti, DateTimeOffset tokenExpiry)
        {
            _revokedTokens.TryAdd(jti, tokenExpiry);
        }

        /// <summary>
        /// Checks if a token has been revoked.
        /// </summary>
        /// <param name="jti">The token's JTI claim</param>
        /// <returns>True if the token is in the revocation list</returns>
        public bool IsTokenRevoked(string jti)
        {
            return _revokedTokens.ContainsKey(jti);
        }

        /// <summary>
        /// Cleans up expired entries from the revocation list.
        /// Should be called periodically to prevent memory leaks.
        /// </summary>
        public int CleanupExpiredEntries()
        {
            var removed = 0;
            var now = DateTimeOffset.UtcNow;

            foreach (var kvp in _revokedTokens)
            {
                if (kvp.Value < now)
                {
                    if (_revokedTokens.TryRemove(kvp.Key, out _))
                    {
                        removed++;
                    }
                }
            }

            return removed;
        }
    }

    /// <summary>
    /// Background service to periodically clean up expired revocation entries.
    /// </summary>
    public class TokenRevocationCleanupService : Microsoft.Extensions.Hosting.BackgroundService
    {
        private readonly TokenRevocationService _revocationService;
        private readonly Microsoft.Extensions.Logging.ILogger<TokenRevocationCleanupService> _logger;

        public TokenRevocationCleanupService(
            TokenRevocationService revocationService,
            Microsoft.Extensions.Logging.ILogger<TokenRevocationCleanupService> logger)
        {
            _revocationService = revocationService;
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                // Run cleanup every 30 minutes
                await Task.Delay(TimeSpan.FromMinutes(30), stoppingToken);

                var removed = _revocationService.CleanupExpiredEntries();
                if (removed > 0)
                {
                    _logger.LogInformation(
                        "[TokenRevocation] Cleaned up {Count} expired revocation entries", removed);
                }
            }
        }
    }
}
