/*
 * Checks that the home page shows the mod's name, version and price link. It also checks that the
 * host serves the page with Blazor's script and MudBlazor's styles over real HTTP.
 */
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using RaidRecord.WebUI.Pages;
using Xunit;

namespace RaidRecord.Tests;

public class HostTests
{
    [Fact]
    public void HomeShowsTheAppBarWithTheModsNameAndItsLinks()
    {
        using var host = new ModHost();
        var home = host.Render<Home>();
        Assert.Contains("RaidRecord 1.0.0", home.Markup);
        Assert.Contains("href=\"/RaidRecord/Price\"", home.Markup);
    }

    [Fact]
    public async Task ServesThePageWithItsScriptsAndStyles()
    {
        using var host = new ModHost();
        // Port 0 lets the system pick a free port, and the real address is read back once the
        // server has started.
        host.App.Urls.Add("http://127.0.0.1:0");
        await host.App.StartAsync();
        using var http = new HttpClient { BaseAddress = new Uri(host.App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()) };
        Assert.Contains("_framework/blazor.web.js", await http.GetStringAsync("/RaidRecord"));
        Assert.NotEmpty(await http.GetStringAsync("/_framework/blazor.web.js"));
        Assert.NotEmpty(await http.GetStringAsync("/_content/MudBlazor/MudBlazor.min.css"));
        await host.App.StopAsync();
    }
}
