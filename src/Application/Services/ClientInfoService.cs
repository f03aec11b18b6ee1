/*
 * Reads the caller's IP from the connection and looks up its location through an HTTP call to the
 * ip-api.com JSON service, mapping the reply onto the location DTO. The lookup starts from a
 * placeholder location. It returns that placeholder unchanged for blank or loopback addresses, a
 * non-success status, a reply whose status is not "success", or any exception.
 */
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;
using TalriNex.Application.DTOs;
using TalriNex.Application.Interfaces;

namespace TalriNex.Application.Services;

public class ClientInfoService : IClientInfoService
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IHttpClientFactory _httpClientFactory;

    /// <summary>
    /// Shape of the service's reply, where lat and lon map to the coordinate properties.
    /// </summary>
    private sealed class IpLocationResponse
    {
        public string? Status { get; set; }
        public string? City { get; set; }
        public string? Country { get; set; }
        public string? RegionName { get; set; }
        [JsonPropertyName("lat")]
        public double? Latitude { get; set; }
        [JsonPropertyName("lon")]
        public double? Longitude { get; set; }
    }

    public ClientInfoService(IHttpContextAccessor httpContextAccessor, IHttpClientFactory httpClientFactory)
    {
        _httpContextAccessor = httpContextAccessor;
        _httpClientFactory = httpClientFactory;
    }

    public string? GetClientIpAddress()
    {
        var context = _httpContextAccessor.HttpContext;
        // Uses only the socket's remote address, and gives null outside a request or when that
        // address is unknown.
        return context?.Connection.RemoteIpAddress?.ToString();
    }

    public async Task<ClientLocationResponse> GetLocationFromIpAsync(string ipAddress)
    {
        var location = new ClientLocationResponse
        {
            City = "Not Defined",
            Country = "Not Defined",
            Region = "Not Defined"
        };

        // A loopback address would only locate the server itself, so no call is made.
        if (string.IsNullOrWhiteSpace(ipAddress) || ipAddress == "::1" || ipAddress == "127.0.0.1")
        {
            return location;
        }

        try
        {
            using var client = _httpClientFactory.CreateClient("IpLocation");
            // Caps the lookup at five seconds; a timeout throws and leaves the placeholder.
            client.Timeout = TimeSpan.FromSeconds(5);
            // The fields query limits the reply to the mapped properties, and escaping turns IPv6
            // colons into %3A so they stay inside one path segment.
            var response = await client.GetAsync($"http://ip-api.com/json/{Uri.EscapeDataString(ipAddress)}?fields=status,city,country,regionName,lat,lon");
            if (!response.IsSuccessStatusCode)
            {
                return location;
            }

            var payload = await response.Content.ReadFromJsonAsync<IpLocationResponse>();
            if (payload?.Status != "success")
            {
                return location;
            }

            location.City = payload.City ?? "Not Defined";
            location.Country = payload.Country ?? "Not Defined";
            location.Region = payload.RegionName ?? "Not Defined";
            location.Latitude = payload.Latitude;
            location.Longitude = payload.Longitude;
        }
        catch (Exception)
        {
        }

        return location;
    }
}
