// The stand-in program for the servers that the back end calls and that can't be had here, all on
// 127.0.0.1: SQL Server (TdsServer, port TdsPort), and on one HTTP port (Urls) the AWS Secrets
// Manager endpoint, the SMS gateway at /sms and ip-api.com as a proxy target; Amazon SES SMTP
// (SesSmtpServer, port SmtpPort). Databases, stored messages and the SMTP certificate (as PEM, for the
// back end to trust) go into DataDirectory.
using System.Text.Json.Nodes;
using TalriNex.StandIns;

var builder = WebApplication.CreateBuilder(args);
var settings = builder.Configuration;
var dataDirectory = Path.GetFullPath(settings["DataDirectory"] ?? Path.Combine(Path.GetTempPath(), "talrinex-stand-ins"));
builder.WebHost.UseUrls(settings["Urls"] ?? "http://127.0.0.1:14380");

var app = builder.Build();
var secrets = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "secrets.json")))!.AsObject();
SecretsManagerEndpoint.Map(app, secrets);
SmsGateway.Map(app, (string)secrets["rguhssecretkeys"]!["SMS_PASSWORD"]!, Path.Combine(dataDirectory, "sms"));
IpApiEndpoint.Map(app, Path.Combine(AppContext.BaseDirectory, "ip-ranges.json"));

var catalog = new SqlCatalog(Path.Combine(AppContext.BaseDirectory, "Schema.sql"), Path.Combine(dataDirectory, "databases"));
var tds = new TdsServer(catalog, int.Parse(settings["TdsPort"] ?? "14330"));
var smtp = new SesSmtpServer(
    int.Parse(settings["SmtpPort"] ?? "14587"),
    settings["AWS_SES_SMTP_USERNAME"] ?? "",
    settings["AWS_SES_SMTP_PASSWORD"] ?? "",
    Path.Combine(dataDirectory, "mail"));
File.WriteAllText(Path.Combine(dataDirectory, "smtp-certificate.pem"), smtp.Certificate.ExportCertificatePem());

_ = tds.RunAsync(app.Lifetime.ApplicationStopping);
_ = smtp.RunAsync(app.Lifetime.ApplicationStopping);
app.Run();
