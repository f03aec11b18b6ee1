/*
 * Carries one integer subid.
 */
namespace TalriNex.Domain.Entities
{
    public class SubjectRequest
    {
        public int subid { get; set; }
    }
}
