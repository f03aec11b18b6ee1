/*
 * Revokes one token that expired a second ago and one valid for two hours, then checks lookups
 * before and after cleanup.
 */
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Infrastructure.Security;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class TokenRevocationTests
    {
        private readonly BackEndFixture _backEnd;

        public TokenRevocationTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void RevokedTokens_AreFoundUntilTheyExpireAndAreCleanedUp()
        {
            var revocations = _backEnd.Factory.Services.GetRequiredService<TokenRevocationService>();
            var expired = Guid.NewGuid().ToString();
            var current = Guid.NewGuid().ToString();

            revocations.RevokeToken(expired, DateTimeOffset.UtcNow.AddSeconds(-1));
            revocations.RevokeToken(current, DateTimeOffset.UtcNow.AddHours(2));

            // An expired entry still counts as revoked until cleanup removes it.
            Assert.True(revocations.IsTokenRevoked(expired));
            Assert.False(revocations.IsTokenRevoked(Guid.NewGuid().ToString()));
            // The count is at least one because the shared service may also hold expired entries
            // from elsewhere; fresh GUIDs keep these two entries distinct.
            Assert.True(revocations.CleanupExpiredEntries() >= 1);
            Assert.False(revocations.IsTokenRevoked(expired));
            Assert.True(revocations.IsTokenRevoked(current));
        }
    }
}
