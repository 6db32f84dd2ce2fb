/*
 * Turns the fields of a raid archive, its kills and its killer into display strings. Times become
 * local clock text. Keys for maps, results, exits, survivor classes, body parts and roles go
 * through I18N's text lookup, and weapon ids go through its item-name lookup. Every method reads
 * only its argument and the current language, so the same archive renders differently after a
 * language switch.
 */
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;

namespace RaidRecord.Core.Services;

/// <summary>Turns an archive's values into the texts the pages show, in the current language.</summary>
[Injectable(InjectionType.Singleton)]
public class DataFormatService(I18N i18N)
{
    /// <summary>
    /// Converts Unix seconds to the server's local time zone before formatting.
    /// </summary>
    public string FromDateTimeSeconds(long seconds)
        => DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");

    /// <summary>
    /// Formats a span as hours, minutes and seconds: 3725 gives 01:02:05.
    /// </summary>
    public string FromTimeSeconds(long seconds) => TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");

    public string GetMapNameLocal(RaidArchive archive) => i18N.GetLocalText(archive.Map);

    public string GetResultStr(RaidArchive archive) => i18N.GetLocalText(archive.Results?.Result?.ToString() ?? string.Empty);

    public string GetExitName(RaidArchive archive) => i18N.GetLocalText(archive.Results?.ExitName ?? string.Empty);

    public string GetSurvivorClass(RaidArchive archive) => i18N.GetLocalText(archive.EftStats?.SurvivorClass ?? string.Empty);

    /// <summary>
    /// Gross profit less combat losses: 790000 and 52000 give 738000.
    /// </summary>
    public long GetNetProfit(RaidArchive archive) => archive.GrossProfit - archive.CombatLosses;

    /// <summary>
    /// An archive without stats counts as zero kills instead of failing.
    /// </summary>
    public int GetKillCount(RaidArchive archive) => archive.EftStats?.Victims.Count ?? 0;

    /// <summary>The share of kills by a hit to the head, e.g. "50%".</summary>
    public string GetHeadshotRate(RaidArchive archive)
    {
        var kills = GetKillCount(archive);
        var headshots = archive.EftStats?.Victims.Count(victim => victim.BodyPart == "Head") ?? 0;
        // Zero kills returns 0% instead of dividing by zero. Otherwise the rate keeps up to two
        // decimals, so 1 headshot in 3 kills gives 33.33%.
        return kills == 0 ? "0%" : $"{headshots * 100.0 / kills:0.##}%";
    }

    public string GetVictimTime(Victim victim) => FromTimeSeconds(victim.Time);

    public string GetWeaponName(Victim victim) => i18N.GetItemName(victim.Weapon);

    public string GetWeaponName(Aggressor aggressor) => i18N.GetItemName(aggressor.WeaponName);

    public string GetBodyPartName(Victim victim) => i18N.GetLocalText(victim.BodyPart);

    /// <summary>
    /// Keeps one decimal place, so 12.34 gives 12.3 m.
    /// </summary>
    public string GetDistance(Victim victim) => $"{victim.Distance:0.0} m";

    public string GetRoleName(Victim victim) => i18N.GetLocalText(victim.Role);

    public string GetRoleName(Aggressor aggressor) => i18N.GetLocalText(aggressor.Role);
}
