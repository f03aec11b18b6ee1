/*
 * Plain employee record with an integer id and three text fields that default to empty.
 */
namespace TalriNex.Models
{
    public class Employee
    {
        public int EmployeeId { get; set; }
        public string EmployeeName { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string Department { get; set; } = string.Empty;
    }
}
