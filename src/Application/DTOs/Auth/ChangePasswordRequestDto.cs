/*
 * Carries a valuator's numeric ID and a new password string, which defaults to empty.
 */
namespace TalriNex.Application.DTOs.Auth
{
    public class ChangePasswordRequestDto
    {
        public int ValuatorID { get; set; }
        public string NewPassword { get; set; } = string.Empty;
    }
}
