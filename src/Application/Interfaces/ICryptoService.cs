/*
 * String encryption contract whose HMAC compute and verify methods take the IV hex as well as the
 * payload.
 */
namespace TalriNex.Application.Interfaces
{
    public interface ICryptoService
    {
        string Encrypt(string plainText, out string ivHex);
        string Decrypt(string cipherText, string ivHex);
        string ComputeHmac(string payload, string ivHex);
        bool VerifyHmac(string payload, string ivHex, string expectedHmac);
    }
}
