// Stand-in for the AWS Secrets Manager endpoint (AWS_ENDPOINT_URL_SECRETS_MANAGER): answers
// secretsmanager.GetSecretValue with the secret stored under that id in secrets.json, and with the
// service's ResourceNotFoundException for an id it doesn't hold.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TalriNex.StandIns
{
    public static class SecretsManagerEndpoint
    {
        private const string ContentType = "application/x-amz-json-1.1";
        private static readonly JsonSerializerOptions JsonOptions = new();

        public static void Map(WebApplication app, JsonObject secrets)
        {
            // No request signature is checked, whereas the real service rejects unsigned calls,
            // and a success lacks the service's VersionId, VersionStages and CreatedDate.
            app.MapPost("/", async (HttpContext context) =>
            {
                context.Response.Headers["x-amzn-RequestId"] = Guid.NewGuid().ToString();
                if (context.Request.Headers["X-Amz-Target"] != "secretsmanager.GetSecretValue")
                    return Results.Json(new { __type = "UnknownOperationException" }, JsonOptions, ContentType, 400);

                using var request = await JsonDocument.ParseAsync(context.Request.Body);
                var secretId = request.RootElement.TryGetProperty("SecretId", out var id) ? id.GetString() : null;
                if (secretId == null || secrets[secretId] is not { } secret)
                {
                    return Results.Json(
                        new { __type = "ResourceNotFoundException", message = "Secrets Manager can't find the specified secret." },
                        JsonOptions,
                        ContentType,
                        400);
                }

                return Results.Json(
                    new { ARN = $"arn:aws:secretsmanager:local:000000000000:secret:{secretId}", Name = secretId, SecretString = secret.ToJsonString() },
                    JsonOptions,
                    ContentType);
            });
        }
    }
}
