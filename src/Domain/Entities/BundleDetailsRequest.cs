/*
 * Names one bundle by its BundleNo string.
 */
namespace TalriNex.Domain.Entities
{
    public class BundleDetailsRequest
    {
        public string BundleNo { get; set; }
    }
}
