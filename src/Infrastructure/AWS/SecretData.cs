/*
 * Holds configuration values as string properties: three database connection strings, SMTP and SMS
 * settings, the JWT secret, S3 access keys with bucket and region names, an AES key and IV, and
 * other application secrets. The class is sealed, so it cannot be subclassed. Every property has a
 * public setter, so the values can be filled one property at a time.
 */
namespace TalriNex.Infrastructure.AWS {
    public sealed class SecretData {
    public string DB_CONNECTIONSTRING { get; set; } = string.Empty;
    public string DB_CONNECTIONSTRING_WINTER_2026 { get; set; } = string.Empty;
    public string DB_CONNECTIONSTRING_SUMMER_2026 { get; set; } = string.Empty;
    public string SMTP_USERNAME { get; set; } = string.Empty;
    public string SMTP_PASSWORD { get; set; } = string.Empty;
    public string SMTP_FROM_EMAIL { get; set; } = string.Empty;
    /// <summary>
    /// SMTP_FROM_NAME is the only property with non-empty default text, so it holds a value even
    /// when never set.
    /// </summary>
    public string SMTP_FROM_NAME { get; set; } = "RENVILOR Evaluation Login OTP";
    public string SMS_TEMPLATE { get; set; } = string.Empty;
    public string SMS_URL { get; set; } = string.Empty;
    public string SMS_PASSWORD { get; set; } = string.Empty;
    public string SMS_SENDER { get; set; } = string.Empty;
    public string JWT_SECRET { get; set; } = string.Empty;
    public string S3_ACCESSKEY { get; set; } = string.Empty;
    public string S3_SECRETKEY { get; set; } = string.Empty;
    public string AES_KEY { get; set; } = string.Empty;
    public string AES_IV { get; set; } = string.Empty;
    public string APP_SECRET { get; set; } = string.Empty;
    public string PEPPER { get; set; } = string.Empty;
    public string CTMP_HASH { get; set; } = string.Empty;
    public string Bucket_Name { get; set; } = string.Empty;
    public string Region_Name { get; set; } = string.Empty;
    }
}
