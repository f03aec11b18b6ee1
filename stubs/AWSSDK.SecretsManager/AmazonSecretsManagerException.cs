// Stand-in for the service exception of the AWSSDK.SecretsManager package (see AmazonSecretsManagerClient.cs).
using System.Net;
using Amazon.Runtime;

namespace Amazon.SecretsManager
{
    public class AmazonSecretsManagerException : AmazonServiceException
    {
        public AmazonSecretsManagerException(
            string? message,
            ErrorType errorType,
            string? errorCode,
            string? requestId,
            HttpStatusCode statusCode)
            : base(message, errorType, errorCode, requestId, statusCode)
        {
        }
    }
}
