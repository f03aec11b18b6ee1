/*
 * Data-access contract for the evaluation workflow: it issues scripts to valuators and reads
 * subject schemas, marks, annotations and dashboards. It also saves valuation details, handles
 * forgot-password OTPs and profile updates, and fetches PDFs and images. Most reads return
 * IEnumerable<object>, which leaves the row shape to the implementation and the caller. The PDF,
 * image, script and profile lookups return nullable typed results instead.
 */
using TalriNex.Application.DTOs;
using TalriNex.Domain.Entities;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace TalriNex.Application.Interfaces
{
    /// <summary>
    /// Interface for Evaluation repository operations.
    /// </summary>
    public interface IEvaluationRepository
    {
        /// <summary>
        /// The valuation-type code is passed next to the request DTO rather than inside it.
        /// </summary>
        Task<IEnumerable<object>> GenerateNewScriptAsync(GenerateNewScriptRequestDto request, string valuationTypeCode);
        Task LogErrorAsync(string totalMarksId, string errorMessage);
        Task<IEnumerable<object>> GetSubjectSchemaAsync(GetSubjectSchemaRequestDto request);
        Task<IEnumerable<object>> GetQuestionWiseMarksAsync(string fvTotalMarksId);
        /// <summary>
        /// The three annotation reads share one request DTO, and their signatures differ only by
        /// name.
        /// </summary>
        Task<IEnumerable<object>> GetAnnotationsAsync(GetAnnotationsRequestDto request);
        Task<IEnumerable<object>> GetAnnotations_ModAsync(GetAnnotationsRequestDto request);
        Task<IEnumerable<object>> GetAnnotations_RedAsync(GetAnnotationsRequestDto request);
        Task<IEnumerable<object>> GetValuatorWithIdAsync(int userId);
        Task<IEnumerable<object>> GetSubCompleteCountAsync(string scriptType, string subjectId, string valuatorId);
        /// <summary>
        /// Takes the user ID first and the session ID second, the reverse of ISessionRepository's
        /// order, so argument order matters at call sites.
        /// </summary>
        Task<bool> ValidateSessionAsync(string userId, string sessionId);
        Task<IEnumerable<object>> GetForgotPasswordUserAsync(string userId, string mobileNo);
        Task<IEnumerable<object>> ValidateForgotPasswordOTPAsync(string userId, string otp);
        Task<IEnumerable<object>> ForgotPasswordResetAsync(string userId, string passwordHash);
        Task<int> InsertForgotPasswordOtpAsync(string userId, string otp);
        /// <summary>
        /// Takes the whole DataSet and a cancellation token that defaults to none, and returns a
        /// nullable string.
        /// </summary>
        Task<string?> InsertUpdateValuationDetailsAsync(DataSet ds, CancellationToken cancellationToken = default);
        Task<int> MarkFaceRegisteredAsync(string userCode);
        Task<IEnumerable<object>> GetUserCompletedCountAsync(string valId);
        Task<string?> GetScriptProfileAsync(string barcode);
        Task<IEnumerable<object>> GetValuatorDashboardAsync(int valuatorId, string valuationType);
        Task<IEnumerable<object>> GetValuatorDashboardCommonAsync(int valuatorId, string valuationType);
        Task<IEnumerable<object>> GetFacultyDayQuotaCheckAsync(int valuatorId);
        /// <summary>
        /// The four PDF lookups by file name here and below each return a nullable PdfResponseDto.
        /// </summary>
        Task<PdfResponseDto?> GetQPPdfAsync(string fileName);
        Task<PdfResponseDto?> GetAnswerPdfAsync(string fileName);
        Task<IEnumerable<object>> GetParentSectionWiseAsync(int subid);
        Task<IEnumerable<object>> GetSectionWiseAsync(int subid);
        Task<IEnumerable<object>> GetSubjectStepsSchemaAsync(int subid);
        Task<IEnumerable<object>> GetQNoCommentsAsync(string fvTotalMarksId);
        Task<IEnumerable<object>> UpdateEvaluatorAsync(string valuatorId, string valuatorName, string mobileNo, string email);
        Task<IEnumerable<object>> UpdateEvaluatorBankAsync(string valuatorId, string bankName, string ifscCode, string bankAddress, string bankUsername, string bankAccountNo);
        /// <summary>
        /// The first password change sets the new password directly, while the second also passes
        /// the old one.
        /// </summary>
        Task<IEnumerable<object>> ChangePasswordAsync(string valuatorId, string newPassword);
        Task<IEnumerable<object>> ChangePasswordNewAsync(string valuatorId, string oldPassword, string newPassword);
        Task<PdfResponseDto?> GetPdfAsync(string fileName);
        Task<PdfResponseDto?> GetFinalPdfAsync(string fileName);
        /// <summary>
        /// The only method here that returns a typed ScriptInfo, keyed by the valuator and subject
        /// IDs as ints.
        /// </summary>
        Task<ScriptInfo?> GetNextScriptAsync(int valuatorId, int subjectId);
        Task<byte[]?> GetImageAsync(string fileName);
        Task DeleteScriptImagesAsync(string guidval);
    }
}
