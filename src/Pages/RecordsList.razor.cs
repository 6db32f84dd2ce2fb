/*
 * Razor page listing the current account's raid archives, where the user can open an archive as a
 * detail tab or view its quick-equip overlay. The archive list is rebuilt from DataGetterService
 * on each read of RaidArchiveIndexedAll and its order is reversed. WebDataContext is the shared
 * state: CurrAccount selects whose archives load, and LookingArchives collects the archives opened
 * as tabs. Without a current account, initialization redirects to the base page.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using RaidRecord.Core.Models.Services;
using RaidRecord.Core.Services;
using RaidRecord.WebUI.Layouts;
using RaidRecord.WebUI.Widgets;

namespace RaidRecord.WebUI.Pages
{
    [Route("/RaidRecord/List")]
    public partial class RecordsList : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; } = null!;
        [Inject] private DataGetterService DataGetter { get; set; } = null!;
        [Inject] private DataFormatService DataFormat { get; set; } = null!;
        [Inject] private WebDataContext WebData { get; set; } = null!;
        [Inject] private ModConfig ModConfig { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private I18N I18N { get; set; } = null!;

        /// <summary>
        /// Overlay visibility flag, changed only through ToggleOverlay.
        /// </summary>
        private bool _visible;
        /// <summary>
        /// When true, a successful tab add also navigates to the info page.
        /// </summary>
        private bool _jump2DetailPage;
        /// <summary>
        /// Archive the quick-equip overlay shows; LookQuickEquip sets it before opening the
        /// overlay.
        /// </summary>
        public RaidArchive? QuickEquipArchive;
        public void ToggleOverlay(bool value)
        {
            _visible = value;
        }
        public ArchiveIndexed SelectedArchiveIndexed { get; set; } = null!;
        /// <summary>
        /// Not cached: every read calls the data getter again.
        /// </summary>
        public List<ArchiveIndexed> RaidArchiveIndexedAll => GetArchiveIndexedAll();

        private List<ArchiveIndexed> GetArchiveIndexedAll()
        {
            try
            {
                var rslt = DataGetter.GetArchivesIndexed(WebData.CurrAccount);
                // Reverses the returned order in place, so indexes [1, 2, 3] become [3, 2, 1].
                rslt.Reverse();
                return rslt;
            }
            catch (Exception ex)
            {
                ModConfig.Warn($"获取战绩索引列表时出现错误: {ex.Message}");
                // On failure, an empty list lets the page render no rows instead of throwing.
                return [];
            }
        }
        public void LookDetails(ArchiveIndexed archiveIndexed)
        {
            try
            {
                // Add returns false when the archive is not added, for example when it is already
                // open, which reports the failure message instead.
                if (WebData.LookingArchives.Add(archiveIndexed))
                {
                    Snackbar.Add(I18N.DumpFormatStrLocal(I18N.WebUILocal.AddInfoTabSuccess, (archiveIndexed.Index, archiveIndexed.Archive.ServerId)));
                    if (_jump2DetailPage)
                    {
                        // forceLoad makes this a full page reload rather than client-side routing.
                        Navigation.NavigateTo("/RaidRecord/Info", true);
                    }
                }
                else
                {
                    Snackbar.Add(I18N.DumpFormatStrLocal(I18N.WebUILocal.AddInfoTabFail, (archiveIndexed.Index, archiveIndexed.Archive.ServerId)));
                }
            }
            catch (Exception ex)
            {
                ModConfig.Warn($"查看战绩详情时出现错误: {ex.Message}");
                return;
            }
        }
        public void LookQuickEquip(ArchiveIndexed archiveIndexed)
        {
            try
            {
                QuickEquipArchive = archiveIndexed.Archive;
                ToggleOverlay(true);
            }
            catch (Exception ex)
            {
                ModConfig.Warn($"查看快速购买界面时出现错误: {ex.Message}");
                return;
            }
        }
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Null or empty account redirects, with a full reload, since the archive list depends
            // on CurrAccount.
            if (string.IsNullOrEmpty(WebData.CurrAccount))
            {
                Navigation.NavigateTo("/RaidRecord", true);
            }
        }
    }
}
