/*
 * Single-argument string encrypt and decrypt, with no IV passed or returned.
 */
namespace TalriNex.Application.Interfaces
{
    public interface IEncryptionService
    {
        string Encrypt(string text);
        string Decrypt(string text);
    }
}
