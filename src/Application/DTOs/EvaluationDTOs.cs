/*
 * Plain data shapes for valuation marks and OTP verification results. TotalMarksDto stores every
 * value as a string in snake-case fields prefixed pin_. ValuationHeaderDto holds a subset of those
 * values under Pascal-case names. ValuationRequestDto types its IDs and status as int and carries
 * lists of per-question marks and annotations. VerifyOtpResponseDto pairs a success flag and
 * message with a token, a session string and user identifiers.
 */
using System.Collections.Generic;
using TalriNex.Domain.Entities;

namespace TalriNex.Application.DTOs
{
    /// <summary>
    /// Every field is a string that defaults to empty, so numeric values such as total marks, max
    /// marks and page counts travel as text and must be parsed by whoever reads them.
    /// </summary>
    public class TotalMarksDto
    {
        public string pin_total_marks_id { get; set; } = "";
        public string pin_valuator_id { get; set; } = "";
        public string pin_status { get; set; } = "";
        public string pin_total_marks { get; set; } = "";
        public string pin_time_taken { get; set; } = "";
        public string pin_ip { get; set; } = "";
        public string pin_macid { get; set; } = "";
        public string pin_script_comment { get; set; } = "";
        public string pin_marks_string { get; set; } = "";
        public string pin_programme { get; set; } = "";
        public string pin_semester { get; set; } = "";
        public string pin_subject_code { get; set; } = "";
        public string pin_script_barcode { get; set; } = "";
        public string pin_valuator_code { get; set; } = "";
        public string pin_val_type { get; set; } = "";
        public string pin_max_marks { get; set; } = "";
        public string pin_total_pages { get; set; } = "";
        public string pin_reject_reason { get; set; } = "";
        public string pin_reject_comment { get; set; } = "";
        public string pin_valuator_role_id { get; set; } = "";
        public string pin_option_type { get; set; } = "";
    }

    /// <summary>
    /// Unlike TotalMarksDto, this has no total-marks ID, programme, semester, subject code, script
    /// barcode, valuator code or valuation-type field.
    /// </summary>
    public class ValuationHeaderDto
    {
        public string ValuatorId { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string TotalMarks { get; set; } = string.Empty;
        public string MaxMarks { get; set; } = string.Empty;
        public string TotalPages { get; set; } = string.Empty;
        public string TimeTaken { get; set; } = string.Empty;
        public string Ip { get; set; } = string.Empty;
        public string MacId { get; set; } = string.Empty;
        public string ScriptComment { get; set; } = string.Empty;
        public string RejectReason { get; set; } = string.Empty;
        public string RejectComment { get; set; } = string.Empty;
        public string ValuatorRoleId { get; set; } = string.Empty;
        public string MarksString { get; set; } = string.Empty;
        public string OptionType { get; set; } = string.Empty;
    }

    /// <summary>
    /// The marks-record ID, valuator ID, status and role ID are int here and read as zero when
    /// unset, while total marks and time taken stay strings.
    /// </summary>
    public class ValuationRequestDto
    {
        public int TotalMarksId { get; set; }
        public int ValuatorId { get; set; }
        public int Status { get; set; }
        public int ValuatorRoleId { get; set; }
        public string ValuationType { get; set; } = string.Empty;
        
        public string TotalMarks { get; set; } = string.Empty;
        public string TimeTaken { get; set; } = string.Empty;
        public string Ip { get; set; } = string.Empty;
        public string MacId { get; set; } = string.Empty;
        public string ScriptComment { get; set; } = string.Empty;
        public string RejectReason { get; set; } = string.Empty;
        public string RejectComment { get; set; } = string.Empty;
        public string MarksString { get; set; } = string.Empty;
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to or enumerate them without
        /// a null check.
        /// </summary>
        public List<QuestionMarkDto> QuestionMarks { get; set; } = new List<QuestionMarkDto>();
        public List<AnnotationDto> Annotations { get; set; } = new List<AnnotationDto>();
    }

    /// <summary>
    /// Success defaults to false and the strings to empty, so a new instance reads as a failed
    /// result with no token until its fields are set.
    /// </summary>
    public class VerifyOtpResponseDto
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public string JwtToken { get; set; } = string.Empty;
        public string UserCode { get; set; } = "";
        public string MobileNo { get; set; } = "";
        public string ValuatorName { get; set; } = "";
        public string LoginSession { get; set; } = string.Empty;
        public int UserId { get; set; }
        public int RoleId { get; set; }
    }
}
