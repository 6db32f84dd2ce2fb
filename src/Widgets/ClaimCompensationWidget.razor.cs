/*
 * Settles a claim for the current account by netting the entered gain and loss, mailing money for
 * a surplus or charging a shortfall, then showing a snackbar and clearing both amounts.
 */
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Services;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using SPTarkov.Server.Core.Models.Eft.ItemEvent;

namespace RaidRecord.WebUI.Widgets;

public partial class ClaimCompensationWidget
{
    [Inject] private WebDataContext WebDataContext { get; set; }
    [Inject] private ModMailService ModMailService { get; set; }
    [Inject] private DataGetterService DataGetter { get; set; }
    [Inject] private ModConfig ModConfig { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private I18N I18N { get; set; }
    /// <summary>
    /// Entered rouble amounts, reset after each confirm so the next claim starts from zero.
    /// </summary>
    private double GetRub { get; set; }
    private double RemoveRub { get; set; }
    private void ConfirmClaimCompensation()
    {
        // For example, GetRub 500 and RemoveRub 800 give net -300, so 300 is charged.
        var net = GetRub - RemoveRub;
        var amount = Math.Abs(net);
        var text = "";
        List<Warning> warnings = null;
        var pmcData = DataGetter.GetPmcData(WebDataContext.CurrAccount);
        if (pmcData == null)
        {
            ModConfig.Warn("理赔失败: 玩家数据获取失败");
            return;
        }

        // A difference within 1e-9 counts as zero, so nothing is sent or charged but both fields
        // are still reset.
        if (amount > 1e-9)
            if (net >= 0)
            {
                text = $"{I18N.WebUILocal.ReceivedThroughClaims}: {amount}rub";
                warnings = ModMailService.SendMoney(WebDataContext.CurrAccount, text, amount);
            }
            else
            {
                text = $"{I18N.WebUILocal.ConsumedThroughClaims}: {amount}rub";
                // Payment takes whole roubles, and Convert.ToInt64 rounds to the nearest, with
                // halves going to even.
                warnings = ModMailService.Payment(WebDataContext.CurrAccount, Convert.ToInt64(amount), pmcData);
            }

        Snackbar.Add(text);
        if (warnings?.Count > 0) ModConfig.Warn(string.Join(", ", warnings));
        GetRub = 0;
        RemoveRub = 0;
    }
}
