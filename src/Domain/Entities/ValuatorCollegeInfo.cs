/*
 * Holds College_Code, Rac_Code and Rac_Ip as strings starting empty; UserLoginInfo carries one in
 * CollegeInfo.
 */
namespace TalriNex.Domain.Entities
{
    public class ValuatorCollegeInfo
    {
        public string College_Code { get; set; } = string.Empty;
        public string Rac_Code { get; set; } = string.Empty;
        public string Rac_Ip { get; set; } = string.Empty;
    }
}
