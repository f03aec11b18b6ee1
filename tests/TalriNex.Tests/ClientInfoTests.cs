/*
 * Checks the back end's IClientInfoService: the client address comes from the request's
 * connection, and the location lookup goes through the HTTP_PROXY that the fixture set. That
 * lookup is expected to return the values served by the StandIns HTTP port, and "Not Defined" for
 * the loopback address and the other address tried.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Application.Interfaces;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class ClientInfoTests
    {
        private readonly BackEndFixture _backEnd;

        public ClientInfoTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public async Task ClientInfo_ReadsTheRequestAddressAndLooksUpItsLocation()
        {
            using var request = _backEnd.Request();
            // DefaultHttpContext starts with no remote address, so the test sets the one that the
            // service should report.
            request.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.45");
            var clientInfo = request.ServiceProvider.GetRequiredService<IClientInfoService>();

            var address = clientInfo.GetClientIpAddress();
            var location = await clientInfo.GetLocationFromIpAsync(address!);

            Assert.Equal("203.0.113.45", address);
            Assert.Equal(("Bengaluru", "India", "Karnataka"), (location.City, location.Country, location.Region));
            Assert.Equal(12.9716, location.Latitude);
        }

        [Fact]
        public async Task ClientInfo_LeavesLoopbackAndUnknownAddressesNotDefined()
        {
            using var request = _backEnd.Request();
            var clientInfo = request.ServiceProvider.GetRequiredService<IClientInfoService>();

            Assert.Equal("Not Defined", (await clientInfo.GetLocationFromIpAsync("127.0.0.1")).City);
            Assert.Equal("Not Defined", (await clientInfo.GetLocationFromIpAsync("192.0.2.10")).Country);
        }
    }
}
