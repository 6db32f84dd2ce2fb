using System.Runtime.CompilerServices;
using System.Text.Json;
using RaidRecord.Core.Configs;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Services;

namespace RaidRecord.Core.Locals;

/// <summary>
/// The web UI's texts (locals/ in the mod's folder) and the server's locale table, in the current
/// language.
/// </summary>
[Injectable(InjectionType.Singleton)]
public class I18N
{
    private readonly ModConfig _modConfig;
    private readonly DatabaseService _databaseService;
    private readonly string _folder;
    /// <summary>Each loaded language's texts and the server's locale table in it.</summary>
    private readonly Dictionary<string, (WebUILocal WebUILocal, Dictionary<string, string> Locale)> _loaded = [];
    private string _currLang;

    public I18N(ModConfig modConfig, DatabaseService databaseService)
    {
        _modConfig = modConfig;
        _databaseService = databaseService;
        _folder = Path.Combine(modConfig.ModPath, "locals");
        _currLang = modConfig.Configs.Local;
        ReInitLang();
    }

    public WebUILocal WebUILocal { get; private set; } = new();

    /// <summary>The server's locale table in the current language.</summary>
    public Dictionary<string, string> Locale { get; private set; } = [];

    /// <summary>The codes of the language files found.</summary>
    public List<string> AvailableLang { get; private set; } = [];

    /// <summary>Setting it loads that language's texts and the server's names in it.</summary>
    public string CurrLang
    {
        get => _currLang;
        set
        {
            if (!_loaded.TryGetValue(value, out var tables))
            {
                tables = (JsonSerializer.Deserialize<WebUILocal>(File.ReadAllText(Path.Combine(_folder, $"{value}.json")))!,
                    _databaseService.GetLocale(value));
                _loaded[value] = tables;
            }
            (WebUILocal, Locale, _currLang) = (tables.WebUILocal, tables.Locale, value);
            if (_modConfig.Configs.AutoUnloadOtherLang)
            {
                foreach (var other in _loaded.Keys.Where(lang => lang != value).ToList())
                {
                    _loaded.Remove(other);
                }
            }
        }
    }

    /// <summary>Reads the language files again from disk.</summary>
    public void ReInitLang()
    {
        AvailableLang = Directory.GetFiles(_folder, "*.json").Select(Path.GetFileNameWithoutExtension).Order().ToList()!;
        _loaded.Clear();
        CurrLang = _currLang;
    }

    /// <summary>The item's name in the current language, or its id when the table has none.</summary>
    public string GetItemName(MongoId tpl) => Locale.GetValueOrDefault($"{tpl} Name", tpl);

    /// <summary>The server's text for a key in the current language, or the key itself.</summary>
    public string GetLocalText(string key) => Locale.GetValueOrDefault(key, key);

    public string DumpFormatStrLocal(string format, ITuple args)
        => DumpFormatStrLocal(format, Enumerable.Range(0, args.Length).Select(i => args[i]).ToArray());

    public string DumpFormatStrLocal(string format, params object?[] args) => string.Format(format, args);
}
