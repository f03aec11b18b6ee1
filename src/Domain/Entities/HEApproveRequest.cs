namespace TalriNex.Domain.Entities
{
    public class HEApproveRequest
    {
        public int FV_ValID { get; set; } // JSON: FV_ValID
        public int SubID { get; set; }    // JSON: SubID
    }
}
