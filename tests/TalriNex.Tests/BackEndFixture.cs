/*
 * Brings the back end up inside the test process: the constructor starts the StandIns program,
 * waits for its SQL, HTTP and SMTP ports, points the back end at them through environment
 * variables, adds the SMTP certificate that program wrote to the user's root store, and only then
 * builds the back end's host. Request hands tests a scope with a fake HTTP context, and Dispose
 * tears all of it down again.
 */
using System.Diagnostics;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Infrastructure.AWS;

namespace TalriNex.Tests
{
    /// <summary>
    /// Starts the stand-in servers from stubs/ and the back end from its own Program, with the
    /// settings that README's start command sets, pointing at this machine.
    /// </summary>
    public sealed class BackEndFixture : IDisposable
    {
        public const string SmtpUsername = "ses-stand-in-user";
        public const string SmtpPassword = "ses-stand-in-password";

        private readonly Process _standIns;
        private readonly X509Certificate2 _smtpCertificate;

        public BackEndFixture()
        {
            DataDirectory = Directory.CreateTempSubdirectory("talrinex-tests").FullName;
            // The path swaps this project's folder for stubs/StandIns, so both projects must be
            // built with the same configuration and framework, or StandIns.dll is missing and the
            // port wait times out.
            var build = AppContext.BaseDirectory.Replace(Path.Combine("tests", "TalriNex.Tests"), Path.Combine("stubs", "StandIns"));
            _standIns = Process.Start(new ProcessStartInfo("dotnet")
            {
                ArgumentList = { Path.Combine(build, "StandIns.dll"), "--DataDirectory", DataDirectory },
                Environment = { ["AWS_SES_SMTP_USERNAME"] = SmtpUsername, ["AWS_SES_SMTP_PASSWORD"] = SmtpPassword },
                RedirectStandardOutput = true
            })!;
            // Reading the redirected output with no handler attached discards it, but it keeps the
            // child from blocking on a full pipe.
            _standIns.BeginOutputReadLine();
            foreach (var port in new[] { 14330, 14380, 14587 })
                WaitForPort(port);
            // A port may answer because another program holds it while StandIns failed to bind;
            // this check catches that only if StandIns has already exited.
            if (_standIns.HasExited)
                throw new InvalidOperationException("The stand-in servers did not start: are their ports taken?");

            // These must be set before Factory.Services is first read, since that first access
            // builds the back end's host and reads its configuration.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_SECRETS_MANAGER", "http://127.0.0.1:14380");
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:14380");
            Environment.SetEnvironmentVariable("ConnectionStrings__RENVILOR", "Server=127.0.0.1,14330;Database=RENVILOR;User ID=talrinex;Password=stand-in;Encrypt=False");
            Environment.SetEnvironmentVariable("AWS_SES_SMTP_HOST", "localhost");
            Environment.SetEnvironmentVariable("AWS_SES_SMTP_PORT", "14587");
            Environment.SetEnvironmentVariable("AWS_SES_SMTP_USERNAME", SmtpUsername);
            Environment.SetEnvironmentVariable("AWS_SES_SMTP_PASSWORD", SmtpPassword);

            // The back end's machine trusts the certificate that the SMTP stand-in made for this run.
            _smtpCertificate = X509CertificateLoader.LoadCertificateFromFile(Path.Combine(DataDirectory, "smtp-certificate.pem"));
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(_smtpCertificate);
            }

            Factory = new WebApplicationFactory<Program>();
            // This first read of Services builds the host; the AES key and IV from the SecretData
            // it resolved are then put into this process's environment.
            var secrets = Factory.Services.GetRequiredService<SecretData>();
            Environment.SetEnvironmentVariable("AES_KEY", secrets.AES_KEY);
            Environment.SetEnvironmentVariable("AES_IV", secrets.AES_IV);
        }

        public string DataDirectory { get; }

        public WebApplicationFactory<Program> Factory { get; }

        /// <summary>
        /// A scope whose HTTP context carries the given exam series, as a request to the back end would.
        /// </summary>
        public IServiceScope Request(string? examSeries = null)
        {
            // The caller owns the returned scope and must dispose it; services resolved from it
            // see the fake context.
            var scope = Factory.Services.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            if (examSeries != null)
                context.Request.Headers["X-Exam-Series"] = examSeries;

            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
            return scope;
        }

        private static void WaitForPort(int port)
        {
            // Tries up to 301 connections 100 ms apart; after about 30 s, the SocketException of
            // the last attempt propagates.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    using var client = new TcpClient("127.0.0.1", port);
                    return;
                }
                catch (SocketException) when (attempt < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // The stand-ins go first: a read still waiting on one then ends, and the back end can stop.
            _standIns.Kill(entireProcessTree: true);
            // Waiting for the exit lets the child release its ports and its open files in
            // DataDirectory before the directory is deleted.
            _standIns.WaitForExit();
            Factory.Dispose();
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(_smtpCertificate);
            }

            Directory.Delete(DataDirectory, recursive: true);
        }
    }

    /// <summary>
    /// xUnit shares one BackEndFixture among all classes in this collection and runs those classes
    /// one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public sealed class BackEndCollection : ICollectionFixture<BackEndFixture>
    {
        public const string Name = "Back end";
    }
}
