// Stand-in for Amazon SES SMTP (AWS_SES_SMTP_HOST, AWS_SES_SMTP_PORT): STARTTLS with a certificate
// made for this run, AUTH LOGIN or PLAIN checked against its settings, and each message stored as an
// .eml file in its outbox folder.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace TalriNex.StandIns
{
    public sealed class SmtpServer
    {
        private readonly TcpListener _listener;
        private readonly string _username;
        private readonly string _password;
        private readonly string _outbox;

        public SmtpServer(int port, string username, string password, string outbox)
        {
            _username = username;
            _password = password;
            _outbox = outbox;
            Directory.CreateDirectory(outbox);

            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            Certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(7));

            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
        }

        public X509Certificate2 Certificate { get; }

        public async Task RunAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var client = await _listener.AcceptTcpClientAsync(cancellationToken);
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Converse(client.GetStream());
                }
                catch (Exception ex) when (ex is IOException or AuthenticationException)
                {
                }
            }
        }

        private void Converse(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var secure = false;
            var authenticated = false;
            var recipients = new List<string>();
            string? sender = null;

            writer.WriteLine("220 localhost ESMTP stand-in ready");
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                var command = line.Split(' ', 2)[0].ToUpperInvariant();
                var argument = line.Length > command.Length ? line[(command.Length + 1)..] : "";

                if (command is "EHLO" or "HELO")
                {
                    writer.WriteLine("250-localhost");
                    writer.WriteLine(secure ? "250 AUTH PLAIN LOGIN" : "250 STARTTLS");
                }
                else if (command == "STARTTLS" && !secure)
                {
                    writer.WriteLine("220 Ready to start TLS");
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsServer(Certificate);
                    (stream, secure) = (ssl, true);
                    reader = new StreamReader(stream, Encoding.ASCII);
                    writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                }
                else if (command == "AUTH")
                {
                    authenticated = secure && Authenticate(argument, reader, writer);
                    writer.WriteLine(authenticated ? "235 Authentication successful" : "535 Authentication credentials invalid");
                }
                else if (command == "MAIL" && authenticated)
                {
                    (sender, recipients) = (argument, new List<string>());
                    writer.WriteLine("250 Ok");
                }
                else if (command == "RCPT" && sender != null)
                {
                    recipients.Add(argument);
                    writer.WriteLine("250 Ok");
                }
                else if (command == "DATA" && recipients.Count > 0)
                {
                    writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    var message = new StringBuilder();
                    for (var data = reader.ReadLine(); data != null && data != "."; data = reader.ReadLine())
                        message.Append(data.StartsWith("..") ? data[1..] : data).Append("\r\n");

                    var messageId = Guid.NewGuid().ToString("N");
                    File.WriteAllText(Path.Combine(_outbox, messageId + ".eml"), message.ToString());
                    (sender, recipients) = (null, new List<string>());
                    writer.WriteLine($"250 Ok: queued as {messageId}");
                }
                else if (command is "RSET" or "NOOP")
                {
                    writer.WriteLine("250 Ok");
                }
                else if (command == "QUIT")
                {
                    writer.WriteLine("221 Bye");
                    return;
                }
                else
                {
                    writer.WriteLine(command is "MAIL" or "RCPT" or "DATA" ? "503 Bad sequence of commands" : "502 Command not implemented");
                }
            }
        }

        private bool Authenticate(string argument, StreamReader reader, StreamWriter writer)
        {
            var parts = argument.Split(' ');
            string? username, password;
            if (parts[0].Equals("LOGIN", StringComparison.OrdinalIgnoreCase))
            {
                username = parts.Length > 1 ? Decode(parts[1]) : Ask("VXNlcm5hbWU6", reader, writer);
                password = Ask("UGFzc3dvcmQ6", reader, writer);
            }
            else if (parts[0].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
            {
                var fields = (parts.Length > 1 ? Decode(parts[1]) : Ask("", reader, writer)).Split('\0');
                (username, password) = fields.Length == 3 ? (fields[1], fields[2]) : (null, null);
            }
            else
            {
                return false;
            }

            return username == _username && password == _password;
        }

        private static string Ask(string challenge, StreamReader reader, StreamWriter writer)
        {
            writer.WriteLine($"334 {challenge}".TrimEnd());
            return Decode(reader.ReadLine() ?? "");
        }

        private static string Decode(string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return "";
            }
        }
    }
}
