// Stand-in for the client of the AWSSDK.SecretsManager package, which is not served here: only the
// members that AwsSecretHelper calls. It makes the real GetSecretValue JSON call, unsigned, to the
// endpoint that AWS_ENDPOINT_URL_SECRETS_MANAGER names, else AWS_ENDPOINT_URL, else the region's address.
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Amazon.Runtime;
using Amazon.SecretsManager.Model;

namespace Amazon.SecretsManager
{
    public class AmazonSecretsManagerClient : IDisposable
    {
        private readonly HttpClient _httpClient = new();
        private readonly Uri _endpoint;

        public AmazonSecretsManagerClient(RegionEndpoint region)
        {
            var endpoint = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_SECRETS_MANAGER");
            if (string.IsNullOrWhiteSpace(endpoint))
                endpoint = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL");
            if (string.IsNullOrWhiteSpace(endpoint))
                endpoint = $"https://secretsmanager.{region.SystemName}.amazonaws.com";

            _endpoint = new Uri(endpoint);
        }

        public async Task<GetSecretValueResponse> GetSecretValueAsync(
            GetSecretValueRequest request,
            CancellationToken cancellationToken = default)
        {
            using var message = new HttpRequestMessage(HttpMethod.Post, _endpoint);
            message.Headers.Add("X-Amz-Target", "secretsmanager.GetSecretValue");
            message.Content = new StringContent(JsonSerializer.Serialize(new { request.SecretId }), Encoding.UTF8);
            message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-amz-json-1.1");

            using var response = await _httpClient.SendAsync(message, cancellationToken);
            var requestId = response.Headers.TryGetValues("x-amzn-RequestId", out var ids) ? ids.First() : null;
            using var body = JsonDocument.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
            var root = body.RootElement;

            if (!response.IsSuccessStatusCode)
            {
                var errorCode = root.TryGetProperty("__type", out var type) ? type.GetString() : null;
                var errorMessage = root.TryGetProperty("message", out var text) || root.TryGetProperty("Message", out text)
                    ? text.GetString()
                    : response.ReasonPhrase;
                // Every error becomes the base AmazonSecretsManagerException, whereas the AWS SDK
                // throws the subclass named by the error code, such as ResourceNotFoundException.
                throw new AmazonSecretsManagerException(
                    errorMessage, ErrorType.Sender, errorCode, requestId, response.StatusCode);
            }

            // Only SecretString and the request id are filled, while the SDK's response also
            // carries ARN, Name, VersionId and VersionStages.
            return new GetSecretValueResponse
            {
                SecretString = root.TryGetProperty("SecretString", out var secret) ? secret.GetString() : null,
                ResponseMetadata = new ResponseMetadata { RequestId = requestId },
                HttpStatusCode = response.StatusCode
            };
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
