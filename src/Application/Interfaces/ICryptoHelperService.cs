/*
 * Contract for string and byte encryption with hex IVs and HMACs; Encrypt hands back its IV
 * through an out parameter, and the binary decrypt methods take the IV and HMAC alongside the
 * payload.
 */
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    public interface ICryptoHelperService
    {
        string Decrypt(string cipherText, string ivHex);
        string Encrypt(string plainText, out string ivHex);
        string ComputeHmac(string data);
        byte[] EncryptBinary(byte[] data);
        byte[] DecryptBinary(byte[] payload, string iv, string hmac);
        EncryptedBinaryResult EncryptBinaryToBase64(byte[] data);
        byte[] DecryptBinaryFromBase64(string payload, string iv, string hmac);
        bool VerifyHmac(byte[] data, string hmac);
    }
}
