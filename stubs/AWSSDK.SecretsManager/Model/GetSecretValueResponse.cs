// Stand-in for the response model of the AWSSDK.SecretsManager package (see AmazonSecretsManagerClient.cs).
using Amazon.Runtime;

namespace Amazon.SecretsManager.Model
{
    public class GetSecretValueResponse : AmazonWebServiceResponse
    {
        public string? SecretString { get; set; }
    }
}
