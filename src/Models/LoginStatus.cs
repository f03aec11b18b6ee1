/*
 * Describes one login or evaluator record, gathering session fields, evaluator details, center
 * details, subject settings and paper section and question settings into a single flat object.
 * Apart from the integer id, every property is a string that starts empty, so numbers, times and
 * status flags are all text and must be parsed or compared as strings by whatever reads them. The
 * class has no logic and keeps no rule tying its fields together, and any of them may stay empty.
 */
namespace TalriNex.Models
{
    public class LoginStatus
    {
        /// <summary>
        /// This is the only non-string member, and it defaults to 0 rather than empty, so a real id
        /// of 0 cannot be told apart from an unset one.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Counts like this one stay text, where an empty string means unset rather than zero and
        /// text ordering puts "10" before "9".
        /// </summary>
        public string ActiveLoginCnt { get; set; } = string.Empty;
        public string CenterCode { get; set; } = string.Empty;
        public string CenterID { get; set; } = string.Empty;
        public string CenterName { get; set; } = string.Empty;
        public string EvaluatorID { get; set; } = string.Empty;
        public string EvaluatorName { get; set; } = string.Empty;
        public string MobileNumber { get; set; } = string.Empty;
        public string NoOfEvaluatorsLoggedCnt { get; set; } = string.Empty;
        public string Parent { get; set; } = string.Empty;
        public string QuestionNumbers { get; set; } = string.Empty;
        public string SubjectNames { get; set; } = string.Empty;
        public string gsri_role { get; set; } = string.Empty;
        public string gsri_role_id { get; set; } = string.Empty;
        /// <summary>
        /// Times keep whatever format was assigned, so comparing or ordering them as text is only
        /// correct if every value uses one sortable format.
        /// </summary>
        public string lastActiveTime { get; set; } = string.Empty;
        public string login_id { get; set; } = string.Empty;
        public string login_status { get; set; } = string.Empty;
        public string login_time { get; set; } = string.Empty;
        public string logout_time { get; set; } = string.Empty;
        public string mcli_college_code { get; set; } = string.Empty;
        public string mcli_college_name { get; set; } = string.Empty;
        public string mcli_email { get; set; } = string.Empty;
        public string mcli_info_id { get; set; } = string.Empty;
        public string mcli_mobile_1 { get; set; } = string.Empty;
        public string mcri_course_code { get; set; } = string.Empty;
        public string mcri_course_name { get; set; } = string.Empty;
        public string mcri_info_id { get; set; } = string.Empty;
        public string mcri_short_name { get; set; } = string.Empty;
        public string mpqi_info_id { get; set; } = string.Empty;
        /// <summary>
        /// Marks and question limits are text, so parse them before summing them or checking one
        /// against another, and treat an empty value as missing.
        /// </summary>
        public string mpqi_max_marks { get; set; } = string.Empty;
        public string mpqi_paper_section_info_id { get; set; } = string.Empty;
        public string mpqi_question_id { get; set; } = string.Empty;
        public string mpsi_info_id { get; set; } = string.Empty;
        public string mpsi_max_marks { get; set; } = string.Empty;
        public string mpsi_max_questions { get; set; } = string.Empty;
        /// <summary>
        /// Holds a reference as text, and nothing in this class checks it against any other field.
        /// </summary>
        public string mpsi_parent_id { get; set; } = string.Empty;
        public string mpsi_questions_to_answered { get; set; } = string.Empty;
        public string mpsi_title { get; set; } = string.Empty;
        public string mrli_password { get; set; } = string.Empty;
        public string mrli_username { get; set; } = string.Empty;
        public string mrli_valuator_info_id { get; set; } = string.Empty;
        public string mrvi_centerid { get; set; } = string.Empty;
        public string mrvi_course_info_id { get; set; } = string.Empty;
        public string mrvi_email { get; set; } = string.Empty;
        public string mrvi_first_name { get; set; } = string.Empty;
        public string mrvi_intext { get; set; } = string.Empty;
        public string mrvi_lval { get; set; } = string.Empty;
        public string mrvi_naval { get; set; } = string.Empty;
        public string mrvi_status { get; set; } = string.Empty;
        public string mrvi_username { get; set; } = string.Empty;
        public string mrvi_val { get; set; } = string.Empty;
        public string msbi_course_info_id { get; set; } = string.Empty;
        public string msbi_info_id { get; set; } = string.Empty;
        public string msbi_no_of_valuations { get; set; } = string.Empty;
        public string msbi_semester { get; set; } = string.Empty;
        public string msbi_status { get; set; } = string.Empty;
        public string msbi_subject_code { get; set; } = string.Empty;
        public string msbi_subject_name { get; set; } = string.Empty;
        public string msbi_subject_qpcode { get; set; } = string.Empty;
        public string msbi_subject_quota { get; set; } = string.Empty;
        public string msbi_year_info_id { get; set; } = string.Empty;
        public string mtmi_subject_info_id { get; set; } = string.Empty;
        public string session_id { get; set; } = string.Empty;
        /// <summary>
        /// This status string sits alongside login_status and the other status fields without any
        /// link between them, so each one has to be set separately.
        /// </summary>
        public string status { get; set; } = string.Empty;
        public string subject_day_quota { get; set; } = string.Empty;
        public string userid { get; set; } = string.Empty;
    }
}
