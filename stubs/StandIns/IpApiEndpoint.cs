// Stand-in for ip-api.com, reached through the standard HTTP_PROXY setting: answers
// GET /json/{ip} from the address ranges in ip-ranges.json, and with status "fail" for an address
// that no range holds.
using System.Net;
using System.Text.Json;

namespace TalriNex.StandIns
{
    public static class IpApiEndpoint
    {
        private sealed record IpRange(string From, string To, string City, string Country, string RegionName, double Lat, double Lon);

        public static void Map(WebApplication app, string rangesPath)
        {
            var ranges = JsonSerializer.Deserialize<List<IpRange>>(
                File.ReadAllText(rangesPath),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;

            app.MapGet("/json/{ip}", (string ip) =>
            {
                var range = IPAddress.TryParse(ip, out var address)
                    ? ranges.FirstOrDefault(r => Compare(address, r.From) >= 0 && Compare(address, r.To) <= 0)
                    : null;

                // Every address outside all ranges gets "invalid query", while ip-api.com says
                // that only for unparseable input and answers private addresses with "private
                // range".
                return range == null
                    ? Results.Json(new { status = "fail", message = "invalid query", query = ip })
                    : Results.Json(new { status = "success", city = range.City, country = range.Country, regionName = range.RegionName, lat = range.Lat, lon = range.Lon });
            });
        }

        private static int Compare(IPAddress address, string bound)
        {
            var left = address.GetAddressBytes();
            var right = IPAddress.Parse(bound).GetAddressBytes();
            return left.Length != right.Length ? left.Length - right.Length : left.AsSpan().SequenceCompareTo(right);
        }
    }
}
