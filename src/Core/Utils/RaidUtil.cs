using RaidRecord.Core.Models;
using RaidRecord.Core.Systems;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;

namespace RaidRecord.Core.Utils;

[Injectable(InjectionType.Singleton)]
public class RaidUtil(PriceSystem priceSystem)
{
    /// <summary>
    /// Fills add with the templates that only came out, remove with those that only went in, and
    /// change with those that went in and came out.
    /// </summary>
    public static void UpdateItemsChanged(List<MongoId> add, List<MongoId> remove, List<MongoId> change,
        Dictionary<MongoId, long> takeIn, Dictionary<MongoId, long> takeOut)
    {
        add.AddRange(takeOut.Keys.Except(takeIn.Keys));
        remove.AddRange(takeIn.Keys.Except(takeOut.Keys));
        change.AddRange(takeIn.Keys.Intersect(takeOut.Keys));
    }

    /// <summary>
    /// Recomputes the archive's combat losses (what went in and did not come out) and gross profit
    /// (what came out beyond what went in) at today's values, stores them, and returns how much
    /// each changed.
    /// </summary>
    public (long, long) ReCalculateArchive(RaidArchive archive)
    {
        double combatLosses = 0, grossProfit = 0;
        foreach (var id in archive.ItemsTakeIn.Keys.Union(archive.ItemsTakeOut.Keys))
        {
            var delta = (archive.ItemsTakeOut.GetValueOrDefault(id) - archive.ItemsTakeIn.GetValueOrDefault(id))
                        * priceSystem.GetItemValueWithCache(id);
            if (delta > 0) grossProfit += delta;
            else combatLosses -= delta;
        }
        var changed = ((long)Math.Round(combatLosses) - archive.CombatLosses, (long)Math.Round(grossProfit) - archive.GrossProfit);
        archive.CombatLosses += changed.Item1;
        archive.GrossProfit += changed.Item2;
        return changed;
    }
}
