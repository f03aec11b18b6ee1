/*
 * Gives static code one shared ICryptoService, which Initialize stores in a static field used by
 * every caller in the process. Each of the four crypto methods passes its arguments and result
 * unchanged to that service, and Encrypt hands back the IV through its out parameter. Calling any
 * of them before Initialize throws InvalidOperationException. Initialize rejects null, and calling
 * it again replaces the stored service.
 */
using TalriNex.Application.Interfaces;

namespace TalriNex.Infrastructure.Security
{
    public static class TransitCryptoHelper
    {
        private static ICryptoService? _cryptoService;

        public static void Initialize(ICryptoService cryptoService)
        {
            ArgumentNullException.ThrowIfNull(cryptoService);
            _cryptoService = cryptoService;
        }

        private static ICryptoService GetCryptoService()
            => _cryptoService ?? throw new InvalidOperationException(
                   "TransitCryptoHelper has not been initialized. Call TransitCryptoHelper.Initialize(cryptoService) during application startup.");

        public static string Encrypt(string plainText, out string ivHex) => GetCryptoService().Encrypt(plainText, out ivHex);

        public static string Decrypt(string cipherText, string ivHex) => GetCryptoService().Decrypt(cipherText, ivHex);

        public static string ComputeHmac(string payload, string ivHex) => GetCryptoService().ComputeHmac(payload, ivHex);

        public static bool VerifyHmac(string payload, string ivHex, string expectedHmac) => GetCryptoService().VerifyHmac(payload, ivHex, expectedHmac);
    }
}
