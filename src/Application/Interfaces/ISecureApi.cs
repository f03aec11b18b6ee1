/*
 * Decrypts an EncryptedRequest into a string or a typed T, with separate PDF and image variants,
 * and wraps response data as an IActionResult.
 */
using Microsoft.AspNetCore.Mvc;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    public interface ISecureApi
    {
        string DecryptRequest(EncryptedRequest request);
        T DecryptRequest<T>(EncryptedRequest request);
        IActionResult EncryptResponse(object data);
        string DecryptRequestPdf(EncryptedRequest request);
        string DecryptRequestImage(EncryptedRequest request);
    }
}
