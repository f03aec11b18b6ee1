/*
 * Sends a one-time-password email through an SMTP relay configured from environment variables,
 * returning an empty string on success and an error message otherwise. Input checks, credential
 * checks and port parsing each return early before any network work. Relay failures are caught and
 * turned into messages rather than thrown.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace TalriNex.Models
{
    public static class clsAWSEmail
    {
        public static string sendMessage(string email, string message)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return "Recipient email address is required.";
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                return "OTP message is required.";
            }

            var username = Environment.GetEnvironmentVariable("AWS_SES_SMTP_USERNAME") ?? string.Empty;
            var password = Environment.GetEnvironmentVariable("AWS_SES_SMTP_PASSWORD") ?? string.Empty;

            // A missing variable was already turned into an empty string above, so this one check
            // covers both unset and blank credentials.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                return "Amazon SES SMTP credentials are not configured. Set AWS_SES_SMTP_USERNAME and AWS_SES_SMTP_PASSWORD.";
            }

            // Only an unset variable falls back to the default host; a variable set to an empty
            // string is used as it is.
            var host = Environment.GetEnvironmentVariable("AWS_SES_SMTP_HOST") ?? "email-smtp.ap-south-1.amazonaws.com";
            var smtpPort = Environment.GetEnvironmentVariable("AWS_SES_SMTP_PORT");
            var port = 587;

            if (!string.IsNullOrWhiteSpace(smtpPort))
            {
                // A failed parse leaves port at zero, so text such as "abc" and values like "0" or
                // "70000" all end here.
                if (!int.TryParse(smtpPort, out port) || port < 1 || port > 65535)
                {
                    return "AWS_SES_SMTP_PORT must be a valid TCP port.";
                }
            }

            var fromEmail = Environment.GetEnvironmentVariable("RENVILOR_EMAIL_FROM") ?? "evaluation-support@mail.example";
            var fromName = Environment.GetEnvironmentVariable("RENVILOR_EMAIL_FROM_NAME") ?? "RENVILOR Digital Evaluation";
            // The message goes into an HTML body, so it is encoded first; for example "<b>"
            // becomes "&lt;b&gt;".
            var safeMessage = WebUtility.HtmlEncode(message);
            var body = "Dear Sir / Madam,<br /><br />The One Time Password (OTP) for RENVILOR Digital Evaluation Login is " + $"<strong>{safeMessage}</strong>." + "<br /><br />Warm Regards,<br />RENVILOR Digital Evaluation Support";

            try
            {
                using var mailMessage = new MailMessage
                {
                    From = new MailAddress(fromEmail, fromName),
                    Subject = "RENVILOR Digital Evaluation Login OTP",
                    Body = body,
                    IsBodyHtml = true
                };

                // MailAddress throws FormatException for a malformed address, which the first
                // catch turns into a message.
                mailMessage.To.Add(new MailAddress(email.Trim()));

                // Timeout is in milliseconds, so a synchronous send that does not finish within 15
                // seconds times out.
                using var client = new SmtpClient(host, port)
                {
                    Credentials = new NetworkCredential(username, password),
                    EnableSsl = true,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false,
                    Timeout = 15000
                };

                client.Send(mailMessage);
                // An empty string signals success; every other return path yields non-empty text.
                return string.Empty;
            }
            catch (FormatException)
            {
                return "The recipient or sender email address is invalid.";
            }
            catch (SmtpException ex)
            {
                return $"Email delivery failed: {ex.Message}";
            }
            catch (Exception ex)
            {
                return $"Unable to send email: {ex.Message}";
            }
        }
    }
}
