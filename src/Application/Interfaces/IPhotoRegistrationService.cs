using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for personnel photo registration.
    /// </summary>
    public interface IPhotoRegistrationService
    {
        Task<RegisterPhotoResultDto> RegisterPhotoAsync(RegisterPhotoRequestDto request);
    }
}
