/*
 * Values the equipment stored in a raid archive using PriceSystem's cached prices. On a quick buy,
 * it charges the current account that total through ModMailService and then mails the same kit.
 * Payment comes first, and any warning it returns stops the mail, so a player who can't pay
 * receives nothing.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;

namespace RaidRecord.WebUI.Widgets;

/// <summary>
/// The equipment the player went in with, and a button that buys that kit again.
/// </summary>
public partial class QuickEquipmentWidget
{
    [Parameter] public required RaidArchive Archive { get; set; }

    [Parameter] public bool ProvideQuickBuy { get; set; }

    [Inject] private WebDataContext WebData { get; set; } = null!;
    [Inject] private ModMailService ModMailService { get; set; } = null!;
    [Inject] private DataGetterService DataGetter { get; set; } = null!;
    [Inject] private PriceSystem PriceSystem { get; set; } = null!;
    [Inject] private ModConfig ModConfig { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private I18N I18N { get; set; } = null!;

    /// <summary>
    /// An item without a stack count counts as one.
    /// </summary>
    private static double Count(Item item) => item.Upd?.StackObjectsCount ?? 1;

    /// <summary>
    /// Cached unit price times stack size: 30 rounds at 100 each give 3000.
    /// </summary>
    private double GetValue(Item item) => PriceSystem.GetItemValueWithCache(item.Template) * Count(item);

    private double Total => Archive.EquipmentItems.Sum(GetValue);

    /// <summary>Charges the total, and only when that gives no warning mails new copies of the kit.</summary>
    private void QuickBuy()
    {
        var pmcData = DataGetter.GetPmcData(WebData.CurrAccount);
        if (pmcData == null)
        {
            ModConfig.Warn("快速购买失败: 玩家数据获取失败");
            return;
        }
        // The total is rounded to a whole amount, so 203000.4 charges 203000.
        var warnings = ModMailService.Payment(WebData.CurrAccount, (long)Math.Round(Total), pmcData);
        if (warnings.Count > 0)
        {
            Snackbar.Add($"{I18N.WebUILocal.QuickBuyFail}: {string.Join(", ", warnings)}", Severity.Error);
            return;
        }
        ModMailService.SendItems(WebData.CurrAccount, I18N.WebUILocal.QuickEquip, Archive.EquipmentItems);
        Snackbar.Add(I18N.WebUILocal.QuickBuySuccess, Severity.Success);
    }
}
