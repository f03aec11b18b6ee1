using System.Security.Cryptography;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for Key Exchange operations.
    /// </summary>
    public interface IKeyExchangeService
    {
        KeyExchangeResponse CreateKeyExchange(string clientPublicKey);
    }
}
