// Stand-in for the request model of the AWSSDK.SecretsManager package (see AmazonSecretsManagerClient.cs).
namespace Amazon.SecretsManager.Model
{
    public class GetSecretValueRequest
    {
        public string? SecretId { get; set; }
    }
}
