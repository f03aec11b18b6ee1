/*
 * Carries MasterId as a string with integer SetNo and Medium.
 */
namespace TalriNex.Domain.Entities
{
    public class UpdateMasterSetRequest
    {
        public string MasterId { get; set; }
        public int SetNo { get; set; }
        public int Medium { get; set; }
    }
}
