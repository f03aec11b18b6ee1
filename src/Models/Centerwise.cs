/*
 * Holds one row of per-center scan and upload totals as string properties that all default to
 * empty, so every count stays text and must be parsed before any arithmetic.
 */
namespace TalriNex.Models
{
    public class Centerwise
    {
        public string Programme { get; set; }=string.Empty;
        public string QPCode { get; set; }=string.Empty;
        public string ScanCenter { get; set; }=string.Empty;
        public string gunnedtotalcnt { get; set; }=string.Empty;
        public string mcli_college_name { get; set; }=string.Empty;
        public string metadatastatusabtotalcnt { get; set; }=string.Empty;
        public string qcpasedabtotalcnt { get; set; }=string.Empty;
        public string scannedabtotalcnt { get; set; }=string.Empty;
        public string uploadabtotalcnt { get; set; }=string.Empty;
    }
}
