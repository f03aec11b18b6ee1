/*
 * Turns a result into a JSON token tree and strips every property named jwtToken, accessToken or
 * token, in any letter case and at any depth, including inside arrays. The stripped tree is
 * returned, not the original object.
 */
using Newtonsoft.Json.Linq;
using TalriNex.Application.Interfaces;

namespace TalriNex.Application.Services;

public sealed class ResponseSanitizer : IResponseSanitizer
{
    private static readonly HashSet<string> SensitiveFields = new(StringComparer.OrdinalIgnoreCase)
    {
        "jwtToken",
        "accessToken",
        "token"
    };

    public object SanitizeJwtFields(object result)
    {
        var token = JToken.FromObject(result);
        RemoveSensitiveFields(token);
        return token;
    }

    private static void RemoveSensitiveFields(JToken token)
    {
        if (token is JObject obj)
        {
            // Copying the properties first lets them be removed during the loop, so
            // {"data":[{"Token":"x","id":1}]} becomes {"data":[{"id":1}]}.
            foreach (var prop in obj.Properties().ToList())
            {
                if (SensitiveFields.Contains(prop.Name))
                    prop.Remove();
                else
                    RemoveSensitiveFields(prop.Value);
            }
        }
        else if (token is JArray arr)
        {
            foreach (var item in arr)
                RemoveSensitiveFields(item);
        }
    }
}
