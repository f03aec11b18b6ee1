/*
 * String constants for an issuer, an audience, a token-use claim with its two values, two policy
 * names, and two token lifetimes.
 */
using System;

namespace TalriNex.Application.Constants
{
    public static class AuthConstants
    {
        public const string Issuer = "evaluation-portal.example";
        public const string Audience = "evaluation-portal.example";

        public const string TokenUseClaim = "token_use";
        public const string AccessTokenUse = "access";
        public const string SessionResetTokenUse = "session_reset";

        public const string AccessTokenPolicy = "AccessTokenOnly";
        public const string SessionResetPolicy = "SessionResetOnly";

        /// <summary>
        /// The two-hour access lifetime is 24 times the five-minute session-reset lifetime.
        /// </summary>
        public static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(2);
        public static readonly TimeSpan SessionResetTokenLifetime = TimeSpan.FromMinutes(5);
    }
}
