/*
 * Single-argument string encrypt and decrypt with no IV or HMAC parameters.
 */
namespace TalriNex.Application.Interfaces
{
    public interface ISecureHelperService
    {
        string Encrypt(string plainText);
        string Decrypt(string cipherText);
    }
}
