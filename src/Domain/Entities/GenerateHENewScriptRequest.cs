/*
 * Carries ValID, SubID, fv_ValID and the ValuationType and RoleID strings; none is marked
 * required, so unset numbers stay zero.
 */
namespace TalriNex.Domain.Entities
{
    public class GenerateHENewScriptRequest
    {
        public int ValID { get; set; }
        public int SubID { get; set; }
        public string ValuationType { get; set; }
        public string RoleID { get; set; }
        public int fv_ValID { get; set; }
    }
}
