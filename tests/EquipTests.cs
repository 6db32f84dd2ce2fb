/*
 * Checks the equipment widget and the price page against the test host's sample accounts. A paid
 * quick buy charges the total and mails fresh copies, an unpaid one changes nothing, a raid
 * without kit hides the button, and price search follows the current language.
 */
using Bunit;
using MudBlazor;
using RaidRecord.Core.Services;
using RaidRecord.WebUI.Pages;
using RaidRecord.WebUI.Widgets;
using SPTarkov.Server.Core.Servers;
using Xunit;

namespace RaidRecord.Tests;

public class EquipTests
{
    [Fact]
    public void QuickBuyChargesTheKitAndMailsNewCopiesOnlyWhenPaid()
    {
        using var host = new ModHost();
        // QuickBuy charges WebDataContext.CurrAccount, so it is set before rendering.
        host.Get<RaidRecord.WebUI.WebDataContext>().CurrAccount = ModHost.Lena;
        var raid = host.Get<DataGetterService>().GetArchiveWithIndex(0, ModHost.Lena);
        var widget = host.Render<QuickEquipmentWidget>(p => p.Add(w => w.Archive, raid).Add(w => w.ProvideQuickBuy, true));
        Assert.Contains("总计: 203000 rub", widget.Markup);
        var profile = host.Get<SaveServer>().GetProfile(ModHost.Lena);

        ModHost.Click(widget, host.I18N.WebUILocal.QuickBuy);
        // The only inventory item left is the money stack, down to 47000 after the 203000 charge.
        Assert.Equal(47000, profile.CharacterData!.PmcData!.Inventory!.Items.Single().Upd!.StackObjectsCount);
        var sent = Assert.Single(profile.Mail).Items;
        Assert.Equal(raid.EquipmentItems.Select(item => item.Template), sent.Select(item => item.Template));
        // Mailed copies keep the templates and their order, but get ids unlike any of the archived
        // items.
        Assert.DoesNotContain(sent, item => raid.EquipmentItems.Any(old => old.Id.Equals(item.Id)));
        // The second copy's ParentId points at the first copy's new id, so the kit's item tree is
        // kept.
        Assert.Equal(sent[0].Id.ToString(), sent[1].ParentId);
        Assert.Equal(100, sent[0].Upd!.Repairable!.Durability);
        Assert.All(sent, item => Assert.True(item.Upd!.SpawnedInSession));

        // A second buy can't be paid: no new mail arrives, the balance is unchanged, and a failure
        // snackbar appears.
        ModHost.Click(widget, host.I18N.WebUILocal.QuickBuy);
        Assert.Single(profile.Mail);
        Assert.Equal(47000, profile.CharacterData.PmcData.Inventory.Items.Single().Upd!.StackObjectsCount);
        Assert.StartsWith("购买失败: ", host.Snackbars.Last());
    }

    [Fact]
    public void ARaidWithoutEquipmentSaysSo()
    {
        using var host = new ModHost();
        var raid = host.Get<DataGetterService>().GetArchiveWithIndex(2, ModHost.Lena);
        var widget = host.Render<QuickEquipmentWidget>(p => p.Add(w => w.Archive, raid).Add(w => w.ProvideQuickBuy, true));
        Assert.Contains("该对局没有记录装备", widget.Markup);
        Assert.Empty(widget.FindAll("button"));
    }

    [Fact]
    public async Task PriceListsTheItemsWhoseNameHoldsTheTextInTheCurrentLanguage()
    {
        using var host = new ModHost();
        var page = host.Open<PricePage>();
        Assert.Empty(page.FindAll("tbody tr"));
        var field = page.FindComponent<MudTextField<string>>();
        await page.InvokeAsync(() => field.Instance.ValueChanged.InvokeAsync("显卡"));
        // The row's text runs the name, the 24-character id and the price together without spaces.
        Assert.Equal("显卡57347ca924597744596b4e71310000", page.Find("tbody tr").TextContent);

        host.I18N.CurrLang = "en";
        // Name2Id keeps the old language's names until it is rebuilt.
        host.Get<DataGetterService>().ReInitName2Id();
        await page.InvokeAsync(() => field.Instance.ValueChanged.InvokeAsync("card"));
        Assert.Equal("Graphics card57347ca924597744596b4e71310000", page.Find("tbody tr").TextContent);
    }
}
