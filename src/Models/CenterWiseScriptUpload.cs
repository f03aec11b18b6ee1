/*
 * Carries one row of per-center, per-subject evaluation figures as a flat set of settable string
 * properties, with no behavior of its own. Every property starts as an empty string, so a new
 * instance reads as blank rather than null until it is filled. Counts, marks and dates are all
 * held as text, so any sum, comparison or date ordering must first parse them and decide how to
 * handle blank or non-numeric values.
 */
namespace TalriNex.Models
{
    public class CenterWiseScriptUpload
    {
        /// <summary>
        /// Counts are strings, so an empty value is not zero, and ordering them as text puts "10"
        /// before "9".
        /// </summary>
        public string CoempletEvalScrCnt { get; set; }=string.Empty;
        public string CompletedEvalCnt { get; set; }=string.Empty;
        public string EvalInprogressScrCnt { get; set; }=string.Empty;
        public string PendingEvalCnt { get; set; }=string.Empty;
        public string PendingEvalScrCnt { get; set; }=string.Empty;
        public string QPCode { get; set; }=string.Empty;
        public string RejectedEvalCnt { get; set; }=string.Empty;
        public string TotalEvalCnt { get; set; }=string.Empty;
        public string TotalEvalScrCnt { get; set; }=string.Empty;
        public string TotalRecCnt { get; set; }=string.Empty;
        public string mcliCenterCode { get; set; }=string.Empty;
        public string mcliCenterName { get; set; }=string.Empty;
        public string mcli_college_code { get; set; }=string.Empty;
        public string mcli_college_name { get; set; }=string.Empty;
        public string mcli_info_id { get; set; }=string.Empty;
        public string mcli_name { get; set; }=string.Empty;
        public string mrvi_first_name { get; set; }=string.Empty;
        public string msbi_subject_code { get; set; }=string.Empty;
        public string msbi_subject_name { get; set; }=string.Empty;
        public string mtmi_barcode { get; set; }=string.Empty;
        public string mtmi_subject_info_id { get; set; }=string.Empty;
        public string mtmi_total_marks { get; set; }=string.Empty;
        public string mtmi_valuation_date { get; set; }=string.Empty;
        public string mtmi_valuator_info_id { get; set; }=string.Empty;
        public string scriptlastevaluated { get; set; }=string.Empty;
        public string scriptsassigned { get; set; }=string.Empty;
        public string scriptscorrectd { get; set; }=string.Empty;
        public string scriptsverified { get; set; }=string.Empty;
        public string scripttotal { get; set; }=string.Empty;
        public string uploadScript { get; set; }=string.Empty;
    }
}
