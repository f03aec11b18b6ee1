/*
 * Six valuation-type string constants, each with a value spelled exactly like its member name,
 * including the two-letter RC and RA.
 */
namespace TalriNex.Domain.Constants
{
    public static class ValuationTypes
    {
        public const string Regular = "Regular";
        public const string Moderation = "Moderation";
        public const string RC = "RC";
        public const string RA = "RA";
        public const string RegularDraft = "RegularDraft";
        public const string RegularReval = "RegularReval";
    }
}
