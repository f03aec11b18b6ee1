namespace TalriNex.Domain.Enums
{
    /// <summary>
    /// Reason codes for login failures.
    /// </summary>
    public enum LoginFailureReason
    {
        /// <summary>Invalid login input</summary>
        InvalidInput,

        /// <summary>Invalid user or password</summary>
        InvalidCredentials,

        /// <summary>User not allowed</summary>
        DecNotAllowed,

        /// <summary>User already logged in</summary>
        AlreadyLoggedIn,

        /// <summary>Database failure</summary>
        DatabaseError,

        /// <summary>OTP sending failure</summary>
        OtpSendFailed,

        /// <summary>No contact available for OTP</summary>
        OtpNoContact,

        /// <summary>Missing data in response</summary>
        DataError,

        /// <summary>Any other unhandled failure</summary>
        Unexpected,
    }
}
