/*
 * Checks how start-up loads its secrets. One test inspects the fixture's running services. The
 * other two run the built back end as a separate process whose Secrets Manager endpoint points at
 * a port nothing listens on, so loading falls back to the settings passed as environment
 * variables. Success or refusal is read from the process's exit state and its console output.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TalriNex.Infrastructure.AWS;
using TalriNex.Infrastructure.Security;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class StartTests
    {
        private readonly BackEndFixture _backEnd;

        public StartTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void Start_LoadsSecretsFromSecretsManagerAndStartsTheCleanup()
        {
            var services = _backEnd.Factory.Services;

            // This connection string comes from Secrets Manager, and exactly one
            // TokenRevocationCleanupService is registered as a hosted service.
            Assert.Contains("Database=TalriNex_Winter_2026", services.GetRequiredService<SecretData>().DB_CONNECTIONSTRING_WINTER_2026);
            Assert.Single(services.GetServices<IHostedService>().OfType<TokenRevocationCleanupService>());
        }

        [Fact]
        public async Task Start_FallsBackToConfigurationWhenSecretsManagerIsUnreachable()
        {
            var (exitCode, output) = await RunBackEndAsync(new Dictionary<string, string>
            {
                ["DB_CONNECTIONSTRING"] = "Server=127.0.0.1,14330;Database=TalriNex;Encrypt=False",
                ["DB_CONNECTIONSTRING_WINTER_2026"] = "Server=127.0.0.1,14330;Database=Winter;Encrypt=False",
                ["DB_CONNECTIONSTRING_SUMMER_2026"] = "Server=127.0.0.1,14330;Database=Summer;Encrypt=False",
                ["JWT_SECRET"] = "configured-jwt-secret",
                ["AES_KEY"] = "0123456789abcdef",
                ["AES_IV"] = "0123456789abcdef"
            });

            // Null means the process was still running after it logged that it had started.
            Assert.Null(exitCode);
            Assert.Contains("Required-secret validation SUCCESS for provider: .NET User Secrets", output);
            Assert.Contains("Application started", output);
        }

        [Fact]
        public async Task Start_RefusesNamingTheRequiredSecretsThatAreMissing()
        {
            var (exitCode, output) = await RunBackEndAsync(new Dictionary<string, string>
            {
                ["DB_CONNECTIONSTRING"] = "Server=127.0.0.1,14330;Database=TalriNex;Encrypt=False",
                ["JWT_SECRET"] = "configured-jwt-secret"
            });

            // Four of the six settings are left out, so the process must exit with a nonzero code
            // and name them in this order.
            Assert.True(exitCode is not null and not 0);
            Assert.Contains("missing from .NET User Secrets: DB_CONNECTIONSTRING_WINTER_2026, DB_CONNECTIONSTRING_SUMMER_2026, AES_KEY, AES_IV", output);
        }

        /// <summary>
        /// Runs the built back end as its own process with these settings and Secrets Manager on a closed
        /// port; gives its exit code (null while it still runs after starting) and its output.
        /// </summary>
        private static async Task<(int? ExitCode, string Output)> RunBackEndAsync(Dictionary<string, string> settings)
        {
            // Binding to port 0 lets the system pick a free port. Stopping the listener leaves
            // that port closed, so calls to it are refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            // Port 0 in --urls again lets the system choose, so runs never clash over a fixed
            // port.
            var start = new ProcessStartInfo("dotnet", new[] { "TalriNex.dll", "--urls", "http://127.0.0.1:0" })
            {
                // The working directory is the src build output, found by swapping in the test
                // project's path, so both projects must build into matching folder layouts.
                WorkingDirectory = AppContext.BaseDirectory.Replace(Path.Combine("tests", "TalriNex.Tests"), "src"),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Inherited proxy and AES settings are removed so only the given settings decide the
            // outcome. The refusal test depends on AES_KEY and AES_IV being absent.
            foreach (var inherited in new[] { "HTTP_PROXY", "AES_KEY", "AES_IV" })
                start.Environment.Remove(inherited);
            // AWS_ENDPOINT_URL_SECRETS_MANAGER points the AWS SDK's Secrets Manager client at the
            // closed port.
            start.Environment["AWS_ENDPOINT_URL_SECRETS_MANAGER"] = $"http://127.0.0.1:{closedPort}";
            foreach (var (key, value) in settings)
                start.Environment[key] = value;

            using var process = new Process { StartInfo = start };
            var output = new StringBuilder();
            var started = new TaskCompletionSource();
            process.OutputDataReceived += (_, e) =>
            {
                // Output events arrive on other threads, so the builder is locked. TrySetResult
                // tolerates the start line appearing more than once.
                lock (output) output.AppendLine(e.Data);
                if (e.Data?.Contains("Application started") == true)
                    started.TrySetResult();
            };
            process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Waits for whichever comes first: the start line, the process exiting, or 30 seconds.
            await Task.WhenAny(started.Task, process.WaitForExitAsync(), Task.Delay(TimeSpan.FromSeconds(30)));
            int? exitCode = process.HasExited ? process.ExitCode : null;
            // The whole process tree is killed in every case and then awaited, so the process has
            // ended before the output is returned.
            process.Kill(entireProcessTree: true);
            await process.WaitForExitAsync();
            lock (output) return (exitCode, output.ToString());
        }
    }
}
