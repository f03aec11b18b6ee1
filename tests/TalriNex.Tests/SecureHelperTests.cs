/*
 * Round-trips text and bytes through SecureHelper and ISecureHelperService, both resolved from the
 * fixture's root services.
 */
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Application.Interfaces;
using TalriNex.Infrastructure.Security;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class SecureHelperTests
    {
        private readonly IServiceProvider _services;

        public SecureHelperTests(BackEndFixture backEnd)
        {
            _services = backEnd.Factory.Services;
        }

        [Fact]
        public void SecureHelper_RoundTripsTextAndBytesWithTheSecretKeys()
        {
            var helper = _services.GetRequiredService<SecureHelper>();
            var bytes = Encoding.UTF8.GetBytes("face image");

            var cipherText = helper.Encrypt("valuator-password");

            Assert.NotEqual("valuator-password", cipherText);
            Assert.Equal("valuator-password", helper.Decrypt(cipherText));
            Assert.Equal(bytes, helper.DecryptBytes(helper.EncryptBytes(bytes)));
            // Empty input gives empty output instead of cipher text.
            Assert.Empty(helper.Encrypt(""));
        }

        [Fact]
        public void SecureHelperService_RoundTripsTextWithTheEnvironmentKeys()
        {
            var service = _services.GetRequiredService<ISecureHelperService>();

            var cipherText = service.Encrypt("9876543210");

            // Equal output shows the service uses the same keys as SecureHelper. It relies on both
            // encrypting the same input to the same text.
            Assert.Equal(_services.GetRequiredService<SecureHelper>().Encrypt("9876543210"), cipherText);
            Assert.Equal("9876543210", service.Decrypt(cipherText));
        }
    }
}
