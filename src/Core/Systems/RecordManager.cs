/*
 * Loads an account's raid record from its JSON file the first time it is asked for and keeps it in
 * memory after that. Every caller therefore shares and changes the same EFTCombatRecord object,
 * and SaveEFTRecord writes that object back. It also finds a PMC or Scav character across all
 * profiles by its id.
 */
using System.Text.Json;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Models;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Servers;

namespace RaidRecord.Core.Systems;

/// <summary>
/// Keeps each account's record in memory, read from records/{account}.json in the mod's folder.
/// </summary>
[Injectable(InjectionType.Singleton)]
public class RecordManager(ModConfig modConfig, SaveServer saveServer)
{
    /// <summary>
    /// Cache keyed by account id, and also the lock object for GetRecord.
    /// </summary>
    private readonly Dictionary<MongoId, EFTCombatRecord> _records = [];

    private string RecordPath(MongoId accountId) => Path.Combine(modConfig.ModPath, "records", $"{accountId}.json");

    public EFTCombatRecord GetRecord(MongoId accountId)
    {
        lock (_records)
        {
            if (!_records.TryGetValue(accountId, out var record))
            {
                var path = RecordPath(accountId);
                // When there is no file yet, this gives an empty record, which is cached like a
                // loaded one.
                record = File.Exists(path) ? JsonSerializer.Deserialize<EFTCombatRecord>(File.ReadAllText(path), ModConfig.Json)! : new EFTCombatRecord();
                _records[accountId] = record;
            }
            return record;
        }
    }

    public void SaveEFTRecord(MongoId accountId)
    {
        var path = RecordPath(accountId);
        // Creates the records folder on first save, since File.WriteAllText fails when the folder
        // is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(GetRecord(accountId), ModConfig.Json));
    }

    /// <summary>The PMC or Scav character whose id that is, or null.</summary>
    public PmcData? GetPmcDataByPlayerId(MongoId playerId)
        => saveServer.GetProfiles().Values
            .SelectMany(profile => new[] { profile.CharacterData?.PmcData, profile.CharacterData?.ScavData })
            .FirstOrDefault(data => data != null && data.Id.Equals(playerId));
}
