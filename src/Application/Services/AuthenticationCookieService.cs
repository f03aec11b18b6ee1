/*
 * Signs a verified user in with a cookie. It builds claims from the user ID and from selected
 * fields of the verification result, wraps them in a principal, and issues a non-persistent cookie
 * through the current HTTP context. It throws when no request context is available.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using TalriNex.Application.Interfaces;

namespace TalriNex.Application.Services;

public class AuthenticationCookieService : IAuthenticationCookieService
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public AuthenticationCookieService(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    public async Task SignInAsync(string userId, object verificationResult)
    {
        var httpContext = _httpContextAccessor.HttpContext ?? throw new InvalidOperationException("HTTP context is unavailable.");

        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, userId),
            new(ClaimTypes.Name, userId)
        };

        // Serialising the result to a JObject lets its fields be read by name, whatever its
        // runtime type.
        var result = JObject.FromObject(verificationResult);
        AddClaimFromResult(claims, result, ClaimTypes.Role, "role_id");
        AddClaimFromResult(claims, result, "user_code", "user_code");

        // Naming the name and role claim types makes Identity.Name return the user ID and lets
        // IsInRole match the role_id value.
        var identity = new ClaimsIdentity(claims, "Cookies", ClaimTypes.Name, ClaimTypes.Role);
        var principal = new ClaimsPrincipal(identity);

        // Issues a session cookie that can be renewed while it is in use.
        var authProperties = new AuthenticationProperties
        {
            IsPersistent = false,
            AllowRefresh = true
        };

        await httpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, principal, authProperties);
    }

    private static void AddClaimFromResult(ICollection<Claim> claims, JObject result, string claimType, string propertyName)
    {
        // A field that is missing or blank after trimming adds no claim, so a role_id of 3 becomes
        // the role claim "3".
        var value = result[propertyName]?.ToString()?.Trim();
        if (!string.IsNullOrWhiteSpace(value))
        {
            claims.Add(new Claim(claimType, value));
        }
    }
}
