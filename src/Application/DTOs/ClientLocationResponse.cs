/*
 * Holds a client's city, country and region, each defaulting to "Not Defined", plus optional
 * coordinates.
 */
namespace TalriNex.Application.DTOs;

public class ClientLocationResponse
{
    public string City { get; set; } = "Not Defined";
    public string Country { get; set; } = "Not Defined";
    public string Region { get; set; } = "Not Defined";
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
}
