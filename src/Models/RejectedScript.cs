/*
 * Holds one rejected-script row as string properties that default to empty, including a path and
 * password for the script PDF and two separate rejection date fields, rejectdate and rejecteddate,
 * which the class never ties together.
 */
namespace TalriNex.Models
{
    public class RejectedScript
    {
        public string Evaluator { get; set; }=string.Empty;
        public string ScriptPDFPassword { get; set; }=string.Empty;
        public string ScriptPDFPath { get; set; }=string.Empty;
        public string mcli_college_code { get; set; }=string.Empty;
        public string mcli_college_name { get; set; }=string.Empty;
        public string mcli_info_id { get; set; }=string.Empty;
        public string mrsi_script_path { get; set; }=string.Empty;
        public string mtmi_barcode { get; set; }=string.Empty;
        public string rejectdate { get; set; }=string.Empty;
        public string rejecteddate { get; set; }=string.Empty;
        public string rejectedreason { get; set; }=string.Empty;
    }
}
