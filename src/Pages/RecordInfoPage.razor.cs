/*
 * Razor page that lists raid archives for the account stored in the shared WebDataContext, sending
 * the user back to the start page when no account is chosen. Archives opened for viewing are kept
 * in WebData.LookingArchives; each is added by index and removed by matching a tab's text against
 * that index.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models.Services;
using RaidRecord.Core.Services;
using RaidRecord.WebUI.Layouts;
using RaidRecord.WebUI.Widgets;

namespace RaidRecord.WebUI.Pages;

[Route("/RaidRecord/Info")]
public partial class RecordInfoPage : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private DataGetterService DataGetter { get; set; }
    [Inject] private DataFormatService DataFormat { get; set; }
    [Inject] private WebDataContext WebData { get; set; }
    [Inject] private ModConfig ModConfig { get; set; }
    [Inject] private I18N I18N { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The true argument forces a full page reload instead of an in-app navigation.
        if (string.IsNullOrEmpty(WebData.CurrAccount))
            Navigation.NavigateTo("/RaidRecord", true);
    }

    private int GetMaxCount()
    {
        try
        {
            // Returns the highest zero-based index: five archives give 4, and an empty list gives
            // -1.
            return string.IsNullOrEmpty(WebData.CurrAccount) ? 0 : DataGetter.GetArchivesBySession(WebData.CurrAccount).Count - 1;
        }
        catch (Exception ex)
        {
            ModConfig.Warn($"获取可选索引最大值失败: {ex.Message}");
            return 0;
        }
    }

    private int _index = 0;

    private void AddTab(int index)
    {
        try
        {
            var archive = DataGetter.GetArchiveWithIndex(index, WebData.CurrAccount!);
            WebData.LookingArchives.Add(new(archive, index));
        }
        catch (Exception ex)
        {
            // A failed lookup is only logged, so no tab is added.
            ModConfig.Warn($"创建索引 {index} 对局详情失败: {ex.Message}");
        }
    }
    public MudMessageBox MudMessageBox;
    private async Task OnAddTab()
        => await MudMessageBox.ShowAsync();
    private void OnCloseTab(MudTabPanel panel)
        => WebData.LookingArchives.RemoveWhere(ai => ai.Index.ToString() == panel.Text?.Replace("Index ", ""));
}
