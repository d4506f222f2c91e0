using System.Net;

namespace RFID_TMS.Tests;

public class HomeTests
{
    [Fact]
    public async Task Start_serves_the_landing_page()
    {
        var (status, body) = await new Site().Get("/");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Contains("Welcome to RFID Tyre Management", body);
    }
}
