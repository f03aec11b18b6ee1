/*
 * Service-level counterpart of the evaluation repository. Most calls take an EncryptedRequest
 * instead of typed parameters, while the schema, marks, annotation and section reads take plain
 * IDs. Returns are mostly IEnumerable<object>, alongside typed PDF results, a bool session check,
 * an int from the OTP insert and a byte array for images.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalriNex.Application.DTOs;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for Evaluation operations.
    /// </summary>
    public interface IEvaluationService
    {
        /// <summary>
        /// Takes no valuation-type code, unlike the repository method of the same name.
        /// </summary>
        Task<IEnumerable<object>> GenerateNewScriptAsync(GenerateNewScriptRequestDto request);
        Task<object> ExtractImagesAsync(EncryptedRequest request);
        Task<object> GetImageSecureAsync(EncryptedRequest request);
        /// <summary>
        /// Takes the subject ID as a string, while the section and steps schema reads take an int
        /// subid.
        /// </summary>
        Task<IEnumerable<object>> GetSubjectSchemaAsync(string subId);
        Task<IEnumerable<object>> GetQuestionWiseMarksAsync(string fvTotalMarksId);
        /// <summary>
        /// These annotation reads take a bare total-marks ID string rather than
        /// GetAnnotationsRequestDto.
        /// </summary>
        Task<IEnumerable<object>> GetAnnotationsAsync(string totalMarksId);
        Task<IEnumerable<object>> GetAnnotationsModAsync(string totalMarksId);
        Task<IEnumerable<object>> GetAnnotationsRedAsync(string totalMarksId);
        Task<IEnumerable<object>> GetUserCompletedCountAsync(EncryptedRequest request);
        Task<IEnumerable<object>> UpdateEvaluatorAsync(EncryptedRequest request);
        Task<IEnumerable<object>> UpdateEvaluatorBankAsync(EncryptedRequest request);
        Task<IEnumerable<object>> ChangePasswordAsync(EncryptedRequest request);
        Task<IEnumerable<object>> ChangePasswordNewAsync(EncryptedRequest request);
        Task<PdfResponseDto?> GetFinalPdfAsync(EncryptedRequest request);
        Task<PdfResponseDto?> GetPdfAsync(EncryptedRequest request);
        /// <summary>
        /// The QP and answer PDFs return a nullable object, not PdfResponseDto as the final and
        /// plain PDF methods do.
        /// </summary>
        Task<object?> GetQPPdfAsync(EncryptedRequest request);
        Task<object?> GetAnswerPdfAsync(EncryptedRequest request);
        Task<bool> ValidateSessionAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetForgotPasswordUserAsync(EncryptedRequest request);
        Task<IEnumerable<object>> ValidateForgotPasswordOTPAsync(EncryptedRequest request);
        Task<IEnumerable<object>> ForgotPasswordResetAsync(EncryptedRequest request);
        /// <summary>
        /// This method and GetImageAsync take plain strings, not an encrypted request.
        /// </summary>
        Task<int> InsertForgotPasswordOtpAsync(string userId, string otp);
        Task<byte[]?> GetImageAsync(string fileName);
        Task DeleteScriptImagesAsync(EncryptedRequest request);
        /// <summary>
        /// Returns a plain object, whereas the repository method returns a nullable string.
        /// </summary>
        Task<object> InsertUpdateValuationDetailsAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetValuatorDashboardAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetFacultyDayQuotaCheckAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetValuatorWithIdAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetSubCompleteCountAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetValuatorDashboardCommonAsync(EncryptedRequest request);
        Task<IEnumerable<object>> GetParentSectionWiseAsync(int subid);
        Task<IEnumerable<object>> GetSectionWiseAsync(int subid);
        Task<IEnumerable<object>> GetSubjectStepsSchemaAsync(int subid);
        Task<IEnumerable<object>> GetQNoCommentsAsync(string fvTotalMarksId);
    }
}
