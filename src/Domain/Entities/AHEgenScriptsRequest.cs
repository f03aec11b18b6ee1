/*
 * Carries FV_ValID, SubID and RoleID; RoleID is required, so every object initializer must set it.
 */
namespace TalriNex.Domain.Entities
{
    public class AHEgenScriptsRequest
    {
        public int FV_ValID { get; set; }
        public int SubID { get; set; }
        public required string RoleID { get; set; }
    }
}
