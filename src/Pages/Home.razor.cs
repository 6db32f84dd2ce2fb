/*
 * Renders a page where the user picks one of the known accounts from a dropdown and sees that
 * account's profile in ProfileInfoWidget. The selection is read from and written to the injected
 * WebDataContext. OnInitialized fills it only while it is still empty, choosing the account with
 * the most archives. Each render looks up the current profile again through SaveServer, so
 * changing the selection swaps the data the widget receives.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using RaidRecord.Core;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Services;
using RaidRecord.WebUI.Layouts;
using RaidRecord.WebUI.Widgets;
using SPTarkov.Server.Core.Controllers;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Profile;
using SPTarkov.Server.Core.Servers;

namespace RaidRecord.WebUI.Pages;

[Route("/RaidRecord")]
public class Home : ComponentBase
{

    [Inject] private LauncherController LauncherController { get; set; }

    [Inject] private DataGetterService DataGetter { get; set; }

    [Inject] private WebDataContext WebData { get; set; }

    [Inject] private SaveServer SaveServer { get; set; }

    [Inject] private ModConfig ModConfig { get; set; }

    [Inject] private I18N I18N { get; set; }

    /// <summary>
    /// Resolves the launcher username for a session id. An unknown session yields an empty string,
    /// so the dropdown label still renders.
    /// </summary>
    private string GetName(MongoId session)
    {
        return LauncherController.Find(session)?.Username ?? string.Empty;
    }

    /// <summary>
    /// Calls GetAllAccounts on every access, so OnInitialized and each render of the dropdown items
    /// see the account set as it is at that moment.
    /// </summary>
    private ReadOnlySet<MongoId> AccountAllExist => DataGetter.GetAllAccounts();

    /// <summary>
    /// Returns null when the current account is not a valid MongoId or when loading the profile
    /// throws. The failure is only logged as a warning, and ProfileInfoWidget then receives null.
    /// </summary>
    private SptProfile GetCurrSptProfile()
    {
        SptProfile data = null;
        if (MongoId.IsValidMongoId(WebData.CurrAccount))
        {
            try
            {
                data = SaveServer.GetProfile(WebData.CurrAccount);
            }
            catch (Exception e)
            {
                ModConfig.Warn("无法获取到" + WebData.CurrAccount + "的存档信息: " + e.Message);
            }
        }
        return data;
    }

    protected override void OnInitialized()
    {
        // An account chosen earlier is kept; the auto-pick below runs only while the selection is
        // empty.
        if (!string.IsNullOrEmpty(WebData.CurrAccount))
        {
            return;
        }
        MongoId? lastAccount = null;
        var lastNumber = 0;
        foreach (var account in AccountAllExist)
        {
            var number = DataGetter.GetArchivesBySession(account).Count;
            // The comparison is strictly greater, so ties keep the earlier account. Archive counts
            // 3, 5, 5 select the second account, and all-zero counts leave lastAccount null.
            if (number > lastNumber)
            {
                lastNumber = number;
                lastAccount = account;
            }
        }
        // If no account has any raids, nothing is preselected.
        if (lastAccount.HasValue)
        {
            WebData.CurrAccount = lastAccount.Value;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainLayout>(0);
        builder.CloseComponent();

        builder.OpenComponent<MudSelect<string>>(1);
        builder.AddComponentParameter(2, "Style", "width: auto");
        builder.AddComponentParameter(3, "Label", I18N.WebUILocal.ChoiceProfile);
        builder.AddComponentParameter(4, "Color", Color.Secondary);
        builder.AddComponentParameter(5, "Value", WebData.CurrAccount);
        // The new value is written back into WebData.CurrAccount. Because the callback is bound to
        // this component, Blazor re-renders it afterwards and GetCurrSptProfile loads the newly
        // chosen profile.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { WebData.CurrAccount = value; }));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildAccountItems);
        builder.CloseComponent();

        builder.OpenComponent<ProfileInfoWidget>(8);
        builder.AddComponentParameter(9, "SptProfile", GetCurrSptProfile());
        builder.CloseComponent();
    }

    private void BuildAccountItems(RenderTreeBuilder builder)
    {
        foreach (var account in AccountAllExist)
        {
            builder.OpenComponent<MudSelectItem<string>>(0);
            // The item value is the account id as text, matching the string-typed select. The
            // visible label is the id, a space, then the username from GetName.
            builder.AddComponentParameter(1, "Value", account.ToString());
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.AddContent(0, account);
                item.AddContent(1, " ");
                item.AddContent(2, GetName(account));
            }));
            builder.CloseComponent();
        }
    }

}
