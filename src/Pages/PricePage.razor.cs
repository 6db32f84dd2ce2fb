/*
 * Backs the price lookup page. It filters DataGetterService.Name2Id by the typed text and sends
 * the user home when no account is chosen.
 */
using Microsoft.AspNetCore.Components;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using SPTarkov.Server.Core.Models.Common;

namespace RaidRecord.WebUI.Pages;

/// <summary>
/// Looks up the value of the items whose name in the current language contains the text typed.
/// </summary>
public partial class PricePage : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private DataGetterService DataGetter { get; set; } = null!;
    [Inject] private PriceSystem PriceSystem { get; set; } = null!;
    [Inject] private WebDataContext WebData { get; set; } = null!;
    [Inject] private I18N I18N { get; set; } = null!;

    private string _search = string.Empty;

    /// <summary>
    /// Empty text lists nothing. Otherwise this is a case-insensitive substring match, so "card"
    /// finds "Graphics card".
    /// </summary>
    private IEnumerable<KeyValuePair<string, MongoId>> Matches => string.IsNullOrEmpty(_search)
        ? []
        : DataGetter.Name2Id.Where(pair => pair.Key.Contains(_search, StringComparison.OrdinalIgnoreCase));

    protected override void OnInitialized()
    {
        base.OnInitialized();
        if (string.IsNullOrEmpty(WebData.CurrAccount))
        {
            // Pages need an account, so without one the browser reloads at the home page.
            Navigation.NavigateTo("/RaidRecord", true);
        }
    }
}
