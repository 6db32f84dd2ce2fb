/*
 * Tests the mod's value handling end to end: the items table pricing each change in a raid, claim
 * settlement on the settings page, recalculation of every archive after a price change, and the
 * timed price cache. Each test builds a fresh ModHost and drives components through bUnit. It then
 * checks the snackbar text, the in-memory profile or archive, and the JSON saved to disk.
 */
using Bunit;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Models;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using RaidRecord.Core.Utils;
using RaidRecord.WebUI.Pages;
using RaidRecord.WebUI.Widgets;
using SPTarkov.Server.Core.Servers;
using SPTarkov.Server.Core.Services;
using Xunit;

namespace RaidRecord.Tests;

public class ValueTests
{
    /// <summary>
    /// Template id of the item the items table shows as 显卡; the price tests change its database
    /// price.
    /// </summary>
    private const string Gpu = "57347ca924597744596b4e71";

    /// <summary>
    /// Reads the archive at the given index from the ModHost.Lena session.
    /// </summary>
    private static RaidArchive Raid(ModHost host, int index) => host.Get<DataGetterService>().GetArchiveWithIndex(index, ModHost.Lena);

    /// <summary>
    /// Adds up every item's StackObjectsCount, counting items without Upd as 0, so it only tracks
    /// roubles while nothing else in the inventory is stacked.
    /// </summary>
    private static double Roubles(ModHost host, string account)
        => host.Get<SaveServer>().GetProfile(account).CharacterData!.PmcData!.Inventory!.Items.Sum(item => item.Upd?.StackObjectsCount ?? 0);

    [Fact]
    public async Task ItemsTablePricesEachChangeAndItsFiltersHideRows()
    {
        using var host = new ModHost();
        host.Render<MudPopoverProvider>();
        var table = host.Render<ItemsShowWidget>(p => p.Add(w => w.Archive, Raid(host, 1)).Add(w => w.InitDelay, 0));
        // Splits the one row containing the name into non-empty tokens and joins them with "|";
        // Single throws if no row matches or several do.
        string Row(string name) => string.Join("|", table.FindAll("tbody tr").Select(r => r.TextContent).Single(r => r.Contains(name)).Split(' ', '\n').Where(t => t.Length > 0));
        Assert.Equal($"{Gpu}|显卡|1|310000", Row("显卡"));
        Assert.Equal("56dff3afd2720bba668b4567|5.45x39|BS|子弹|-60|-36000", Row("子弹"));
        Assert.Equal(4, table.FindAll("tbody tr").Count);
        // Turning off the first two switches must hide three of the four rows, leaving only
        // Salewa.
        foreach (var filter in table.FindComponents<MudSwitch<bool>>().Take(2))
        {
            await table.InvokeAsync(() => filter.Instance.ValueChanged.InvokeAsync(false));
        }
        Assert.Equal("544fb45d4bdc2dee738b4568|Salewa|急救包|-1|-16000", Row("Salewa"));
        Assert.Single(table.FindAll("tbody tr"));
    }

    /// <summary>
    /// With a 250000 balance: 500 in and 200 out mails 300; 200 in and 500 out charges 300, leaving
    /// 249700. A 250001 charge is still reported, but the balance stays 250000.
    /// </summary>
    [Theory]
    [InlineData(500, 200, 250000, "通过理赔领取: 300rub")]
    [InlineData(200, 500, 249700, "通过理赔支付: 300rub")]
    [InlineData(0, 250001, 250000, "通过理赔支付: 250001rub")]
    public async Task ClaimMailsOrChargesTheDifference(double receive, double consume, double left, string said)
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        var fields = page.FindComponents<MudNumericField<double>>();
        await page.InvokeAsync(() => fields[0].Instance.ValueChanged.InvokeAsync(receive));
        await page.InvokeAsync(() => fields[1].Instance.ValueChanged.InvokeAsync(consume));
        ModHost.Click(page, "确认");

        Assert.Equal([said], host.Snackbars);
        Assert.Equal(left, Roubles(host, ModHost.Lena));
        Assert.Contains($"\"StackObjectsCount\": {left}", host.ReadFile($"user/profiles/{ModHost.Lena}.json"));
        var mail = host.Get<SaveServer>().GetProfile(ModHost.Lena).Mail;
        // Only a surplus sends mail, carrying one stack of 300.
        Assert.Equal(receive > consume ? [300.0] : [], mail.Select(m => m.Items.Single().Upd!.StackObjectsCount!.Value));
        // Confirming resets both fields to 0.
        Assert.All(fields, field => Assert.Equal(0, field.Instance.Value));
    }

    [Fact]
    public void FixAllArchivesListsTheRaidsWhoseValuesMovedAndSavesThem()
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        // Raising the price from 310000 to 400000 adds 90000 to raid 1, taking its gross profit
        // from 790000 to 880000.
        host.Get<DatabaseService>().GetPrices()[Gpu] = 400000;
        ModHost.Click(page, host.I18N.WebUILocal.FixAllArchiveCombatLoss);

        Assert.Equal("重新计算完成: 675a1b2c3d4e5f6071829402 战损: 0.00  毛收益: +90000.00", host.Snackbars.Single());
        Assert.Equal(880000, Raid(host, 1).GrossProfit);
        Assert.Contains("\"GrossProfit\": 880000", host.ReadFile($"records/{ModHost.Lena}.json"));
    }

    [Fact]
    public void RecalculatingAnUnchangedArchiveGivesNoChange()
    {
        using var host = new ModHost();
        // With prices unchanged, both values in the returned pair are 0 for every archive.
        Assert.All(host.Get<DataGetterService>().GetArchivesBySession(ModHost.Lena), raid => Assert.Equal((0, 0), host.Get<RaidUtil>().ReCalculateArchive(raid)));
    }

    [Fact]
    public void ACachedPriceIsReadAgainOnlyOnceItIsOlderThanTheSetting()
    {
        using var host = new ModHost();
        var prices = host.Get<PriceSystem>();
        Assert.Equal(310000, prices.GetItemValueWithCache(Gpu));
        host.Get<DatabaseService>().GetPrices()[Gpu] = 1;
        // The cached 310000 is still returned after the database price drops.
        Assert.Equal(310000, prices.GetItemValueWithCache(Gpu));
        host.Get<ModConfig>().Configs.PriceCacheUpdateMinTime = 1;
        // After 5 ms the entry is older than the new setting of 1, so the next read fetches the
        // database price.
        Thread.Sleep(5);
        Assert.Equal(1, prices.GetItemValueWithCache(Gpu));
    }
}
