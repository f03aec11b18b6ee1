using System.Data;
using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for image extraction based on barcode and question parameters.
    /// </summary>
    public interface IImageExtractionService
    {
        Task<DataTable> ExtractImagesAsync(ExtractImagesRequestDto request);
    }
}
