using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;
using SPTarkov.Server.Core.Models.Enums;

namespace RaidRecord.Core.Models
{
    /// <summary>One finished raid. Values are in roubles, times in seconds.</summary>
    public class RaidArchive
    {
        public string ServerId { get; set; } = string.Empty;
        public MongoId PlayerId { get; set; }
        public string Side { get; set; } = string.Empty;
        /// <summary>The map's id.</summary>
        public string Map { get; set; } = string.Empty;
        public long CreateTime { get; set; }
        public long PreRaidValue { get; set; }
        public long EquipmentValue { get; set; }
        public long SecuredValue { get; set; }
        public long GrossProfit { get; set; }
        public long CombatLosses { get; set; }
        public RaidResult? Results { get; set; }
        public RaidStats? EftStats { get; set; }
        /// <summary>Item template id to count.</summary>
        public Dictionary<MongoId, long> ItemsTakeIn { get; set; } = [];
        public Dictionary<MongoId, long> ItemsTakeOut { get; set; } = [];
        /// <summary>The equipment the player went in with, children after their parents.</summary>
        public List<Item> EquipmentItems { get; set; } = [];
    }

    public class RaidResult
    {
        public ExitStatus? Result { get; set; }
        public long PlayTime { get; set; }
        public string ExitName { get; set; } = string.Empty;
    }

    public class RaidStats
    {
        public List<Victim> Victims { get; set; } = [];
        public Aggressor? Aggressor { get; set; }
        public string SurvivorClass { get; set; } = string.Empty;
    }

    /// <summary>The saved raids of one account.</summary>
    public class EFTCombatRecord
    {
        public List<RaidDataWrapper> Records { get; set; } = [];
    }

    public class RaidDataWrapper
    {
        public RaidArchive? Archive { get; set; }
    }
}

namespace RaidRecord.Core.Models.Services
{
    /// <summary>An archive with its index in the account's saved order.</summary>
    public record ArchiveIndexed(RaidArchive Archive, int Index);
}
