using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Utils;

namespace RaidRecord.Core.Configs;

public class ModConfigData
{
    /// <summary>The two-letter code of the language.</summary>
    public string Local { get; set; } = "zh";
    public bool AutoUnloadOtherLang { get; set; }
    /// <summary>Milliseconds a cached price is kept before it is read again.</summary>
    public long PriceCacheUpdateMinTime { get; set; } = 3600000;
    public bool ModGiveIsFIR { get; set; }
    public bool DarkMode { get; set; }
    public bool IsRepairDurability { get; set; }
}

/// <summary>
/// The settings, read from config/config.json in the mod's folder, and the mod's logger.
/// </summary>
[Injectable(InjectionType.Singleton)]
public class ModConfig
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNameCaseInsensitive = true,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    private readonly ISptLogger<ModConfig> _logger;
    private readonly string _configPath;

    public ModConfig(ISptLogger<ModConfig> logger, ModHelper modHelper)
    {
        _logger = logger;
        ModPath = modHelper.GetAbsolutePathToModFolder(Assembly.GetExecutingAssembly());
        _configPath = Path.Combine(ModPath, "config", "config.json");
        Configs = JsonSerializer.Deserialize<ModConfigData>(File.ReadAllText(_configPath), Json)!;
    }

    /// <summary>The mod's own folder, that the server names for it.</summary>
    public string ModPath { get; }

    public ModConfigData Configs { get; }

    public void SaveConfig() => File.WriteAllText(_configPath, JsonSerializer.Serialize(Configs, Json));

    public void Info(string text) => _logger.Info(text);

    public void Warn(string text) => _logger.Warning(text);

    public void Error(string text) => _logger.Error(text);
}
