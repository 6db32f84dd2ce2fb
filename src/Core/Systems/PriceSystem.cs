using System.Collections.Concurrent;
using RaidRecord.Core.Configs;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Services;

namespace RaidRecord.Core.Systems;

[Injectable(InjectionType.Singleton)]
public class PriceSystem(DatabaseService databaseService, ModConfig modConfig)
{
    private readonly ConcurrentDictionary<MongoId, (double Value, DateTime Time)> _cache = new();

    /// <summary>
    /// The value in roubles of one item of that template; a cached value older than
    /// PriceCacheUpdateMinTime milliseconds is read again from the server's prices.
    /// </summary>
    public double GetItemValueWithCache(MongoId tpl)
    {
        if (_cache.TryGetValue(tpl, out var cached)
            && (DateTime.UtcNow - cached.Time).TotalMilliseconds < modConfig.Configs.PriceCacheUpdateMinTime)
        {
            return cached.Value;
        }
        var value = databaseService.GetPrices().GetValueOrDefault(tpl);
        _cache[tpl] = (value, DateTime.UtcNow);
        return value;
    }
}
