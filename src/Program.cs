/*
 * Builds and runs the web host. It first awaits AwsSecretHelper.GetSecretsAsync, registers the
 * result as a singleton and passes it to clsSMS. It then registers options, cookie authentication
 * and the application's services as singleton, scoped or transient. After Build it gives
 * TransitCryptoHelper the container's ICryptoService, so the helper works before any request
 * arrives, and then adds the authentication middleware.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using TalriNex;
using TalriNex.Application.Interfaces;
using TalriNex.Application.Services;
using TalriNex.Infrastructure.AWS;
using TalriNex.Infrastructure.Persistence;
using TalriNex.Infrastructure.Repositories;
using TalriNex.Infrastructure.Security;
using TalriNex.Infrastructure.Settings;
using TalriNex.Models;

var builder = WebApplication.CreateBuilder(args);

// Awaited before anything is registered, so an exception here ends startup before the host is
// built.
var secrets = await AwsSecretHelper.GetSecretsAsync(builder.Configuration);
builder.Services.AddSingleton(secrets);
clsSMS.Initialize(secrets);

builder.Services.AddHttpContextAccessor();
builder.Services.AddHttpClient("IpLocation");
builder.Services.Configure<CloudFrontOptions>(builder.Configuration.GetSection("CloudFront"));
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();

builder.Services.AddScoped<IDbConnectionFactory, DbConnectionFactory>();
builder.Services.AddScoped<DapperContext>();
builder.Services.AddScoped<ISessionRepository, SessionRepository>();
builder.Services.AddTransient<MSSQL_Database_Legacy>();

builder.Services.AddSingleton<ISecureApi, SecureApi>();
builder.Services.AddSingleton<StrongCryptoService>();
// Resolving through the concrete registration makes ICryptoService and StrongCryptoService the
// same singleton instance, where a separate AddSingleton<ICryptoService, StrongCryptoService>
// would create a second one.
builder.Services.AddSingleton<ICryptoService>(sp => sp.GetRequiredService<StrongCryptoService>());
builder.Services.AddSingleton<SecureHelper>();
builder.Services.AddSingleton<ISecureHelperService, SecureHelperService>();
builder.Services.AddSingleton<ICloudFrontSigningService, CloudFrontSigningService>();
builder.Services.AddSingleton<TokenRevocationService>();
builder.Services.AddHostedService<TokenRevocationCleanupService>();

builder.Services.AddScoped<IOtpVerificationService, OtpVerificationService>();
builder.Services.AddScoped<IAuthenticationCookieService, AuthenticationCookieService>();
builder.Services.AddScoped<IClientInfoService, ClientInfoService>();
builder.Services.AddSingleton<IResponseSanitizer, ResponseSanitizer>();

var app = builder.Build();

TransitCryptoHelper.Initialize(app.Services.GetRequiredService<ICryptoService>());

app.UseAuthentication();

app.Run();

public partial class Program { }
