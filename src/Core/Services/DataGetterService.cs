/*
 * Reads what the pages need from the server's saved profiles and from RecordManager: account ids,
 * an account's PMC character, and its raid archives in saved order. Records without an archive are
 * dropped first, so an archive index is a position in that filtered list, and GetArchivesIndexed
 * and GetArchiveWithIndex agree on it. Name2Id maps localized item names to template ids. It is
 * built at construction and rebuilt only by ReInitName2Id, so that call must follow any language
 * change.
 */
using System.Collections.ObjectModel;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using RaidRecord.Core.Models.Services;
using RaidRecord.Core.Systems;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Servers;

namespace RaidRecord.Core.Services;

[Injectable(InjectionType.Singleton)]
public class DataGetterService
{
    private readonly SaveServer _saveServer;
    private readonly RecordManager _recordManager;
    private readonly I18N _i18N;

    public DataGetterService(SaveServer saveServer, RecordManager recordManager, I18N i18N)
    {
        _saveServer = saveServer;
        _recordManager = recordManager;
        _i18N = i18N;
        ReInitName2Id();
    }

    /// <summary>Item name in the current language to its template id.</summary>
    public Dictionary<string, MongoId> Name2Id { get; private set; } = [];

    /// <summary>
    /// Builds a new set from the profile keys, so profiles added later don't appear in it.
    /// </summary>
    public ReadOnlySet<MongoId> GetAllAccounts() => new(_saveServer.GetProfiles().Keys.ToHashSet());

    /// <summary>The account's archives in saved order.</summary>
    public List<RaidArchive> GetArchivesBySession(MongoId accountId)
        => _recordManager.GetRecord(accountId).Records.Where(record => record.Archive != null).Select(record => record.Archive!).ToList();

    public List<ArchiveIndexed> GetArchivesIndexed(MongoId accountId)
        => GetArchivesBySession(accountId).Select((archive, index) => new ArchiveIndexed(archive, index)).ToList();

    /// <summary>Throws for an index out of range.</summary>
    public RaidArchive GetArchiveWithIndex(int index, MongoId accountId) => GetArchivesBySession(accountId)[index];

    /// <summary>
    /// Null when the account has no profile or the profile has no PMC character.
    /// </summary>
    public PmcData? GetPmcData(MongoId accountId)
        => _saveServer.GetProfiles().GetValueOrDefault(accountId)?.CharacterData?.PmcData;

    /// <summary>Rebuilds Name2Id from the item names of the current language.</summary>
    public void ReInitName2Id()
    {
        var name2Id = new Dictionary<string, MongoId>();
        foreach (var (key, name) in _i18N.Locale)
        {
            // A key made of a valid id followed by " Name" holds an item name, and [..^5] drops
            // those five characters. TryAdd keeps the first id when two items share a name.
            if (key.EndsWith(" Name") && MongoId.IsValidMongoId(key[..^5])) name2Id.TryAdd(name, key[..^5]);
        }
        // The finished map replaces the old one in a single assignment.
        Name2Id = name2Id;
    }
}
