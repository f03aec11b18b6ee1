/*
 * Exercises the SMS and email senders against the fixture's data directory. The SMS test splits
 * the sender's pipe-separated answer and reads back the JSON record stored under the sms folder by
 * message id. The email tests count files in the mail folder to find the new message. SMTP
 * settings are changed only through WithEnvironment, which restores them afterwards. The shared
 * xUnit collection keeps these tests from running in parallel with the others in it.
 */
using System.Text.Json;
using TalriNex.Models;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class MessagingTests
    {
        private readonly BackEndFixture _backEnd;

        public MessagingTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void Sms_ReachesTheGatewayWithTheNumberAndText()
        {
            var answer = clsSMS.sendMessage("9000000041", "Your RENVILOR login OTP is 482913");

            // The answer is split on '|' into message id then number; an answer without a '|'
            // throws IndexOutOfRangeException here.
            var (messageId, number) = (answer.Split('|')[0], answer.Split('|')[1]);
            using var stored = JsonDocument.Parse(File.ReadAllText(Path.Combine(_backEnd.DataDirectory, "sms", messageId + ".json")));
            Assert.Equal("9000000041", number);
            Assert.Equal("9000000041", stored.RootElement.GetProperty("dmobile").GetString());
            Assert.Equal("Your RENVILOR login OTP is 482913", stored.RootElement.GetProperty("message").GetString());
            Assert.Equal("RENVLR", stored.RootElement.GetProperty("source").GetString());
        }

        [Fact]
        public void Email_DeliversTheOtpOverStartTls()
        {
            var mailbox = Path.Combine(_backEnd.DataDirectory, "mail");
            var before = Directory.GetFiles(mailbox).Length;

            // An empty string is the success result; any failure comes back as message text rather
            // than as an exception.
            Assert.Equal(string.Empty, clsAWSEmail.sendMessage("valuator41@college.example", "482913"));

            // The new message is whichever file lies outside the first `before` entries of the
            // listing, and Single throws unless exactly one file does.
            var message = File.ReadAllText(Directory.GetFiles(mailbox).Except(Directory.GetFiles(mailbox).Take(before)).Single());
            Assert.Contains("valuator41@college.example", message);
            Assert.Contains("<strong>482913</strong>", message);
        }

        [Fact]
        public void Email_GivesItsOwnMessagesForMissingAddressCredentialsAndPort()
        {
            Assert.Equal("Recipient email address is required.", clsAWSEmail.sendMessage(" ", "482913"));
            Assert.Equal("OTP message is required.", clsAWSEmail.sendMessage("valuator41@college.example", ""));

            // Removing the password makes the credentials check fail. 70000 is above 65535, the
            // highest TCP port. A wrong password gets past both checks and fails only at delivery.
            WithEnvironment("AWS_SES_SMTP_PASSWORD", null, () =>
                Assert.StartsWith("Amazon SES SMTP credentials are not configured.", clsAWSEmail.sendMessage("valuator41@college.example", "482913")));
            WithEnvironment("AWS_SES_SMTP_PORT", "70000", () =>
                Assert.Equal("AWS_SES_SMTP_PORT must be a valid TCP port.", clsAWSEmail.sendMessage("valuator41@college.example", "482913")));
            WithEnvironment("AWS_SES_SMTP_PASSWORD", "wrong-password", () =>
                Assert.StartsWith("Email delivery failed:", clsAWSEmail.sendMessage("valuator41@college.example", "482913")));
        }

        /// <summary>
        /// Sets a process-wide variable for one action, and null deletes it. The finally block puts
        /// back the saved value even when an assertion throws, so later tests see the original
        /// settings.
        /// </summary>
        private static void WithEnvironment(string name, string? value, Action action)
        {
            var saved = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable(name, saved);
            }
        }
    }
}
