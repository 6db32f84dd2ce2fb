/*
 * Drives the home, list, details and navigation behaviour through the test host and its sample
 * accounts and raids. It covers the default account choice, profile cards, the list's order and
 * columns, opening, adding and closing detail tabs, and the redirect home from pages that need an
 * account.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Services;
using RaidRecord.WebUI;
using RaidRecord.WebUI.Pages;
using Xunit;

namespace RaidRecord.Tests;

public class RecordTests
{
    [Fact]
    public async Task HomeListsTheAccountsAndPicksTheOneWithMostRaids()
    {
        using var host = new ModHost();
        var home = host.Render<Home>();
        // With no account chosen, Home selects the one with the most raids.
        Assert.Equal(ModHost.Lena, host.Get<WebDataContext>().CurrAccount);
        await home.InvokeAsync(() => home.FindComponent<MudSelect<string>>().Instance.OpenMenu());
        var items = home.FindAll(".mud-list-item").Select(item => item.TextContent.Trim()).ToList();
        // Lena's entry shows her id and then her nickname; the other entry is ModHost.NoName
        // alone.
        Assert.Equal([$"{ModHost.Lena} Lena", ModHost.NoName], items);
    }

    [Fact]
    public void ProfileCardsShowFiveModsAndTheScavOnExpand()
    {
        using var host = new ModHost();
        var home = host.Render<Home>();
        Assert.Contains("ExampleMod5", home.Markup);
        Assert.DoesNotContain("ExampleMod6", home.Markup);
        Assert.DoesNotContain("Ivan Petrov", home.Markup);
        // Expanding every card shows the mods past the fifth and the Scav character.
        foreach (var button in home.FindAll("button").Where(b => b.TextContent == "展开").ToList()) button.Click();
        Assert.Contains("ExampleMod7", home.Markup);
        Assert.Contains("Ivan Petrov", home.Markup);
    }

    [Fact]
    public async Task ListShowsNewestFirstAndInfoOpensOneTabARaid()
    {
        using var host = new ModHost();
        var list = host.Open<RecordsList>();
        var rows = list.FindAll("tbody tr").Select(row => row.QuerySelectorAll("td").Select(cell => cell.TextContent.Trim()).ToList()).ToList();
        // Newest raid first, by archive index.
        Assert.Equal(["2", "1", "0"], rows.Select(row => row[0]));
        // The fourth cell is left out. Of the numbers, 738000 is 790000 less 52000.
        Assert.Equal(["1", "Bear", "森林", "177000", "107000", "790000", "52000", "738000", "3", "幸存"], rows[1].Where((_, i) => i != 3).Take(10));
        var raid = list.Instance.RaidArchiveIndexedAll[1];
        await list.InvokeAsync(() => list.Instance.LookDetails(raid));
        // Opening the same raid again adds no tab and reports that the tab is already open.
        await list.InvokeAsync(() => list.Instance.LookDetails(raid));
        Assert.Equal(["已为对局 1 (675a1b2c3d4e5f6071829402) 打开详情标签", "对局 1 (675a1b2c3d4e5f6071829402) 的详情标签已经打开"], host.Snackbars);
        Assert.Single(host.Get<WebDataContext>().LookingArchives);
        // With the switch off, opening a tab stays on the list page.
        Assert.Equal("http://localhost/", host.Get<NavigationManager>().Uri);

        // Turning the switch on makes opening a tab navigate to the details page.
        await list.InvokeAsync(() => list.FindComponent<MudSwitch<bool>>().Instance.ValueChanged.InvokeAsync(true));
        await list.InvokeAsync(() => list.Instance.LookDetails(list.Instance.RaidArchiveIndexedAll[0]));
        Assert.Equal("http://localhost/RaidRecord/Info", host.Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task InfoShowsATabARaidAddsOneByIndexAndClosesIt()
    {
        using var host = new ModHost();
        host.Get<WebDataContext>().LookingArchives.Add(new(host.Get<DataGetterService>().GetArchiveWithIndex(0, ModHost.Lena), 0));
        var info = host.Open<RecordInfoPage>();
        Assert.Contains("海关", info.Markup);
        Assert.Contains("Shadow", info.Markup);
        foreach (var index in new[] { 2, 3 })
        {
            // The header's first button opens the add form, and the last numeric field takes the
            // index.
            info.Find(".mud-tabs-header button").Click();
            await info.InvokeAsync(() => info.FindComponents<MudNumericField<int>>().Last().Instance.ValueChanged.InvokeAsync(index));
            ModHost.Click(info, "确认");
        }
        // Index 3 is past the last archive, so only tabs 0 and 2 exist. WaitForAssertion waits for
        // the asynchronous re-render.
        info.WaitForAssertion(() => Assert.Equal(["Index 0", "Index 2"], info.FindAll(".mud-tab").Select(tab => tab.TextContent.Trim())));
        // The first tab's close button removes Index 0.
        info.Find(".mud-tab button").Click();
        info.WaitForAssertion(() => Assert.Equal(["Index 2"], info.FindAll(".mud-tab").Select(tab => tab.TextContent.Trim())));
    }

    [Fact]
    public void PagesWithoutAnAccountGoBackToHome()
    {
        foreach (var page in new[] { typeof(RecordsList), typeof(RecordInfoPage), typeof(SettingPage), typeof(PricePage) })
        {
            // A fresh host is used for each page, so each check starts with no account and a blank
            // URI.
            using var host = new ModHost();
            host.Render(builder => { builder.OpenComponent(0, page); builder.CloseComponent(); });
            Assert.Equal("http://localhost/RaidRecord", host.Get<NavigationManager>().Uri);
        }
    }
}
