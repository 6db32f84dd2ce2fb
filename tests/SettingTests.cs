/*
 * Edits the settings page through its MudBlazor fields and checks the results. Saving writes
 * config.json and applies the language and dark mode to the layout, and cancelling restores the
 * saved values. It also covers rereading language files on request, opening the mod's versions
 * page on an update check, unloading other languages, and the loader's fallbacks and word joining.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.WebUI.Layouts;
using RaidRecord.WebUI.Pages;
using Xunit;

namespace RaidRecord.Tests;

public class SettingTests
{
    /// <summary>
    /// Fires ValueChanged on the first component of type T that passes the filter. Using dynamic
    /// lets one helper pass a string, long or bool value to each field's typed callback.
    /// </summary>
    private static Task Set<T>(IRenderedComponent<SettingPage> page, Func<T, bool> which, object value) where T : IComponent
        => page.InvokeAsync(() => ((dynamic)page.FindComponents<T>().Select(c => c.Instance).First(which)).ValueChanged.InvokeAsync((dynamic)value));

    [Fact]
    public async Task SaveWritesTheSettingsAndEnglishShowsOnTheNextRender()
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        Assert.Contains("设置", page.Markup);
        // The page's first select and first long field are taken as the language and the price
        // cache time, which the saved config then shows.
        await Set<MudSelect<string>>(page, _ => true, "en");
        await Set<MudNumericField<long>>(page, _ => true, 5000L);
        ModHost.Click(page, host.I18N.WebUILocal.SaveConfigChange);

        // Either text passes, since the message may be built before or after the language switch.
        Assert.Contains(host.Snackbars, s => s is "设置已保存（语言：en）" or "Settings saved (language: en)");
        Assert.Contains("\"PriceCacheUpdateMinTime\": 5000", host.ReadFile("config/config.json"));
        Assert.Contains("\"Local\": \"en\"", host.ReadFile("config/config.json"));
        // The switch to English lands asynchronously, so this waits up to 10 seconds.
        Assert.True(SpinWait.SpinUntil(() => host.I18N.CurrLang == "en", 10000));
        Assert.Contains("Settings", ModHost.Layout(page).Markup);
    }

    [Fact]
    public async Task DarkModeSavedRendersTheLayoutDark()
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        await Set<MudSwitch<bool>>(page, s => s.Label == host.I18N.WebUILocal.IsDarkMode, true);
        ModHost.Click(page, host.I18N.WebUILocal.SaveConfigChange);
        Assert.True(ModHost.Layout(page).FindComponent<MudThemeProvider>().Instance.IsDarkMode);
    }

    [Fact]
    public async Task CancelRestoresTheFormFromTheSavedConfig()
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        await Set<MudSwitch<bool>>(page, s => s.Label == host.I18N.WebUILocal.IsDarkMode, true);
        // Cancel resets the switch from the saved config, so the following save keeps dark mode
        // off.
        ModHost.Click(page, host.I18N.WebUILocal.CancelConfigChange);
        ModHost.Click(page, host.I18N.WebUILocal.SaveConfigChange);
        Assert.False(host.Get<ModConfig>().Configs.DarkMode);
        Assert.False(page.FindComponents<MudSwitch<bool>>().Single(s => s.Instance.Label == host.I18N.WebUILocal.IsDarkMode).Instance.Value);
    }

    [Fact]
    public void ReloadLanguagesShowsAnEditedLanguageFile()
    {
        using var host = new ModHost();
        var page = host.Open<SettingPage>();
        var file = Path.Combine(host.Folder, "locals", "zh.json");
        // Edits the Chinese file on disk. The layout shows the new word only after the reload
        // button rereads the file.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"设置\"", "\"偏好\""));
        ModHost.Click(page, host.I18N.WebUILocal.ReInitLang);
        Assert.Contains("偏好", ModHost.Layout(page).Markup);
    }

    [Fact]
    public void CheckUpdateOpensTheModsPageInTheBrowser()
    {
        using var host = new ModHost();
        var opened = Path.Combine(host.Folder, "opened.txt");
        var script = Path.Combine(host.Folder, "xdg-open");
        // A fake xdg-open placed first on PATH records the address the page asks the system to
        // open. Setting its file mode needs a Unix system.
        File.WriteAllText(script, $"#!/bin/sh\necho \"$@\" > '{opened}'\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", $"{host.Folder}:{path}");
        try
        {
            ModHost.Click(host.Open<SettingPage>(), host.I18N.WebUILocal.CheckUpdate);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened) && File.ReadAllText(opened).Trim().EndsWith("#versions"), 10000));
            // The mod's page address with #versions appended.
            Assert.Equal("https://forge.sp-tarkov.com/mod/2341/raidrecord#versions", File.ReadAllText(opened).Trim());
        }
        finally
        {
            // PATH is restored even when the assertions fail.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Theory]
    [InlineData(true, "偏好")]
    [InlineData(false, "设置")]
    public void OnlyTheCurrentLanguageStaysLoadedWhenAutoUnloadIsOn(bool autoUnload, string shown)
    {
        using var host = new ModHost();
        host.Get<ModConfig>().Configs.AutoUnloadOtherLang = autoUnload;
        Assert.Equal("设置", host.I18N.WebUILocal.SettingTitle);
        var file = Path.Combine(host.Folder, "locals", "zh.json");
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"设置\"", "\"偏好\""));
        // The language is switched away and back. With auto-unload on, Chinese was dropped and is
        // reread from the edited file; with it off, the loaded copy is kept.
        host.I18N.CurrLang = "en";
        host.I18N.CurrLang = "zh";
        Assert.Equal(shown, host.I18N.WebUILocal.SettingTitle);
    }

    [Fact]
    public void NamesFallBackToTheIdAndWordsJoinAsTheLanguageDoes()
    {
        using var host = new ModHost();
        // An id with no name in the language comes back as the id itself.
        Assert.Equal("0123456789abcdef01234567", host.I18N.GetItemName("0123456789abcdef01234567"));
        // Chinese joins the words without a space, while English puts one between them.
        Assert.Equal("物品名称", host.I18N.WebUILocal.Link(host.I18N.WebUILocal.Item, host.I18N.WebUILocal.Name));
        host.I18N.CurrLang = "en";
        Assert.Equal("Item Name", host.I18N.WebUILocal.Link(host.I18N.WebUILocal.Item, host.I18N.WebUILocal.Name));
    }
}
