// Stand-in for Amazon SES SMTP (AWS_SES_SMTP_HOST, AWS_SES_SMTP_PORT), on the SmtpServer package:
// STARTTLS with a certificate made for this run, AUTH LOGIN or PLAIN checked against its settings
// and only after STARTTLS, and each message stored as an .eml file in its outbox folder.
using System.Buffers;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace TalriNex.StandIns
{
    public sealed class SesSmtpServer : IMessageStore, IUserAuthenticator
    {
        private readonly string _username;
        private readonly string _password;
        private readonly string _outbox;
        private readonly SmtpServer.SmtpServer _server;

        public SesSmtpServer(int port, string username, string password, string outbox)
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
            // Self-signed, valid for seven days and issued for localhost only, unlike the publicly
            // trusted certificate SES presents, so a client that validates certificates must trust
            // this one explicitly.
            Certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(7));

            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(endpoint => endpoint
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, port))
                    .Certificate(Certificate)
                    .AuthenticationRequired()
                    .AllowUnsecureAuthentication(false))
                .Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add((IMessageStore)this);
            services.Add((IUserAuthenticator)this);
            _server = new SmtpServer.SmtpServer(options, services);
        }

        public X509Certificate2 Certificate { get; }

        public Task RunAsync(CancellationToken cancellationToken) => _server.StartAsync(cancellationToken);

        public Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken cancellationToken)
            => Task.FromResult(user == _username && password == _password);

        public async Task<SmtpResponse> SaveAsync(
            ISessionContext context,
            IMessageTransaction transaction,
            ReadOnlySequence<byte> buffer,
            CancellationToken cancellationToken)
        {
            // Any sender and recipient is accepted and nothing is delivered, whereas SES sends
            // only from verified identities.
            await File.WriteAllBytesAsync(Path.Combine(_outbox, Guid.NewGuid().ToString("N") + ".eml"), buffer.ToArray(), cancellationToken);
            return SmtpResponse.Ok;
        }
    }
}
