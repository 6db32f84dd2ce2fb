/*
 * Settings page that copies the mod configuration into bindable page properties on load, writes
 * them back and saves them on save, and reloads them from the configuration on cancel. Without a
 * current account the page leaves for the main route. It also recalculates every archive in the
 * current account's records and lists the changed totals in a snackbar, and it opens the update
 * page in the system's default handler.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using RaidRecord.Core.Utils;
using SPTarkov.Server.Core.Models.Common;

namespace RaidRecord.WebUI.Pages
{
    public partial class SettingPage : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private DataGetterService DataGetter { get; set; }
        [Inject] private RecordManager RecordManager { get; set; }
        [Inject] private WebDataContext WebData { get; set; }
        [Inject] private ModConfig ModConfig { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private RaidUtil RaidUtil { get; set; }
        [Inject] private I18N I18N { get; set; }
        /// <summary>
        /// Holds the language code. Load and cancel write it directly, so only values set through
        /// the Local setter are filtered.
        /// </summary>
        private string _local;
        protected string Local
        {
            get { return _local; }
            set
            {
                // Ignores empty values and languages not in I18N.AvailableLang, so _local keeps the
                // last accepted pick.
                if (string.IsNullOrEmpty(value) || !I18N.AvailableLang.Contains(value))
                {
                    return;
                }
                _local = value;
            }
        }
        protected bool AutoUnloadOtherLang {  get; set; }
        protected long PriceCacheUpdateMinTime { get; set; }
        protected bool ModGiveIsFIR {  get; set; }
        protected bool DarkMode { get; set; }
        protected bool IsRepairDurability { get; set; }
        private void OnSaveConfig()
        {
            // A language is applied only when the code is exactly two characters. Otherwise the
            // saved language stays as it was, while the other settings below are still written.
            if (!string.IsNullOrEmpty(_local) && _local.Length == 2)
            {
                ModConfig.Configs.Local = _local;
                // The current language and the name lookup are switched on a background task that
                // is not awaited, so the save and the snackbar below can finish before that work
                // is done.
                Task.Run(() =>
                {
                    I18N.CurrLang = _local;
                    DataGetter.ReInitName2Id();
                });
            }
            ModConfig.Configs.AutoUnloadOtherLang = AutoUnloadOtherLang;
            ModConfig.Configs.PriceCacheUpdateMinTime = PriceCacheUpdateMinTime;
            ModConfig.Configs.ModGiveIsFIR = ModGiveIsFIR;
            ModConfig.Configs.DarkMode = DarkMode;
            ModConfig.Configs.IsRepairDurability = IsRepairDurability;
            ModConfig.SaveConfig();
            // The success message is formatted with the selected language code as its one
            // argument.
            Snackbar.Add(I18N.DumpFormatStrLocal(I18N.WebUILocal.SaveConfigSuccess, [_local]));
        }
        /// <summary>
        /// Discards unsaved edits by reloading every field from the configuration held in memory,
        /// and writes nothing.
        /// </summary>
        private void CancelSaveConfig()
        {
            _local = ModConfig.Configs.Local;
            AutoUnloadOtherLang = ModConfig.Configs.AutoUnloadOtherLang;
            PriceCacheUpdateMinTime = ModConfig.Configs.PriceCacheUpdateMinTime;
            ModGiveIsFIR = ModConfig.Configs.ModGiveIsFIR;
            DarkMode = ModConfig.Configs.DarkMode;
            IsRepairDurability = ModConfig.Configs.IsRepairDurability;
        }
        protected override void OnInitialized()
        {
            _local = ModConfig.Configs.Local;
            AutoUnloadOtherLang = ModConfig.Configs.AutoUnloadOtherLang;
            PriceCacheUpdateMinTime = ModConfig.Configs.PriceCacheUpdateMinTime;
            ModGiveIsFIR = ModConfig.Configs.ModGiveIsFIR;
            DarkMode = ModConfig.Configs.DarkMode;
            IsRepairDurability = ModConfig.Configs.IsRepairDurability;
            base.OnInitialized();
            // Runs after the fields are filled. With no current account, the browser is sent to
            // the main route with a full reload.
            if (string.IsNullOrEmpty(WebData.CurrAccount))
            {
                Navigation.NavigateTo("/RaidRecord", true);
            }
        }
        protected void FixAllArchive()
        {
            // Expects an account to be selected, and casts its id string to the key the record
            // store uses.
            var accountId = (MongoId)WebData.CurrAccount;
            var combatRecord = RecordManager.GetRecord(accountId);
            // Collects one line per changed archive. If nothing moved, it stays empty and the
            // snackbar shows only the completion text and a colon.
            string report = string.Empty;
            foreach (var record in combatRecord.Records)
            {
                if (record.Archive != null)
                {
                    var (combatLoss, grossProfit) = RaidUtil.ReCalculateArchive(record.Archive);
                    // Only archives whose values moved are listed. For example, (0, 0) is skipped
                    // and (-1, 0) is listed.
                    if (combatLoss != 0 || grossProfit != 0)
                    {
                        // The format gives positive values a plus sign and two decimals. For
                        // example, 1.5 becomes "+1.50", -2 becomes "-2.00" and zero becomes
                        // "0.00".
                        report += $"{record.Archive.ServerId} {I18N.WebUILocal.CombatLoss}: {combatLoss:+0.00;-0.00;0.00}  {I18N.WebUILocal.GrossProfit}: {grossProfit:+0.00;-0.00;0.00}\n";
                    }
                }
            }
            // The record is saved once after the loop, whether or not any archive changed.
            RecordManager.SaveEFTRecord(accountId);
            Snackbar.Add(I18N.WebUILocal.FixAllArchiveCompleted + ": " + report);
        }
        protected void CheckUpdate()
        {
            string url = "https://forge.sp-tarkov.com/mod/2341/raidrecord#versions";
            try
            {
                // Shell execute hands the link to the operating system's default handler. A
                // failure to start it is logged instead of thrown, so the page keeps running.
                try
                {
                    // 创建一个ProcessStartInfo对象，设置Url为要打开的链接
                    var psi = new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = url,
                        UseShellExecute = true // 使用系统默认的浏览器打开链接
                    };

                    // 启动进程
                    System.Diagnostics.Process.Start(psi);
                }
                catch (Exception ex)
                {
                    ModConfig.Error($"无法打开浏览器：{ex.Message}");
                }
            }
            catch (Exception ex)
            {
                ModConfig.Error($"无法打开URL: {ex.Message}");
            }
        }
    }
}
