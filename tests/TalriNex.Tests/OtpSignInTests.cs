/*
 * Checks OTP sign-in end to end, and the response sanitizer. The first test seeds a valuator and a
 * pending OTP, verifies the OTP and signs in. It then unprotects the resulting cookie with the
 * cookie scheme's own ticket format to read the claims back, and a wrong OTP for the same user
 * must then fail. The second test passes an anonymous object with token fields nested in objects
 * and arrays through the sanitizer and compares the compact JSON.
 */
using System.Security.Claims;
using Dapper;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalriNex.Application.Interfaces;
using TalriNex.Domain.Entities;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class OtpSignInTests
    {
        private readonly BackEndFixture _backEnd;

        public OtpSignInTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public async Task VerifiedOtp_SignsInWithTheValuatorsRoleAndCode()
        {
            // Services come from this request's scope, so the HttpContext read below is the one
            // SignInAsync writes its Set-Cookie header to.
            using var request = _backEnd.Request("Summer-2026");
            var services = request.ServiceProvider;
            using (var connection = services.GetRequiredService<IDbConnectionFactory>().CreateConnection())
            {
                // The OTP row is keyed by user_code, matching the code later passed to
                // VerifyOtpAsync.
                await connection.ExecuteAsync(
                    "INSERT INTO tbl_valuator (user_id, user_code, role_id, mobile_no, main_valuator_name) VALUES (41, 'V041', 3, '9000000041', 'S. Iyer');" +
                    "INSERT INTO tbl_login_otp (user_code, otp) VALUES ('V041', '482913')");
            }

            var otpService = services.GetRequiredService<IOtpVerificationService>();
            var verified = (OtpVerificationResult)(await otpService.VerifyOtpAsync("V041", "482913"))!;
            await services.GetRequiredService<IAuthenticationCookieService>().SignInAsync("V041", verified);

            Assert.Equal(("Success", 41, 3, "9000000041", "S. Iyer"), (verified.Status, verified.user_id, verified.role_id, verified.mobile_no, verified.main_valuator_name));
            var cookie = services.GetRequiredService<IHttpContextAccessor>().HttpContext!.Response.Headers.SetCookie.ToString();
            var cookieOptions = services.GetRequiredService<IOptionsMonitor<CookieAuthenticationOptions>>().Get(CookieAuthenticationDefaults.AuthenticationScheme);
            // The header reads name=value; path=..., so the text before the first ';' is split
            // only once on '=' and any '=' inside the protected value survives.
            var ticket = cookieOptions.TicketDataFormat.Unprotect(cookie.Split(';')[0].Split('=', 2)[1])!;
            // The role claim carries role_id 3 as text, and the user code is both a claim and the
            // identity name.
            Assert.Equal("3", ticket.Principal.FindFirstValue(ClaimTypes.Role));
            Assert.Equal("V041", ticket.Principal.FindFirstValue("user_code"));
            Assert.Equal("V041", ticket.Principal.Identity!.Name);

            var refused = (OtpVerificationResult)(await otpService.VerifyOtpAsync("V041", "000000"))!;
            Assert.Equal("Failure", refused.Status);
        }

        [Fact]
        public void ResponseSanitizer_RemovesTokensAtAnyDepth()
        {
            var sanitizer = _backEnd.Factory.Services.GetRequiredService<IResponseSanitizer>();

            var sanitized = (JToken)sanitizer.SanitizeJwtFields(new
            {
                Status = "Success",
                JwtToken = "a.b.c",
                User = new { user_code = "V041", accessToken = "d.e.f" },
                Sessions = new[] { new { TOKEN = "g.h.i", id = 1 } }
            });

            // JwtToken, accessToken and TOKEN are gone whatever their case or depth, while
            // user_code and id stay and property order is kept.
            Assert.Equal("{\"Status\":\"Success\",\"User\":{\"user_code\":\"V041\"},\"Sessions\":[{\"id\":1}]}", sanitized.ToString(Formatting.None));
        }
    }
}
