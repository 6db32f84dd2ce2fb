/*
 * Computes how many of each item a raid archive gained or lost, then filters and colours those
 * items for display. On initialization, RaidUtil fills the added, removed and changed id lists
 * from the archive's take-in and take-out maps, and the two sets copy the added and removed lists
 * for quick lookups. A per-item delta cache is then built. ShouldShow, GetColor and GetPrice all
 * read this shared state, so they give meaningful results only after OnInitializedAsync has run.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using RaidRecord.Core.Utils;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Common;

namespace RaidRecord.WebUI.Widgets;

public partial class ItemsShowWidget
{
    /// <summary>
    /// Net count per item, take-out minus take-in, filled once in OnInitializedAsync.
    /// </summary>
    private readonly Dictionary<MongoId, double> _itemDeltaCache = new();

    private readonly List<MongoId> _add = new();
    private readonly HashSet<MongoId> _addSet = new();
    private readonly List<MongoId> _change = new();
    private readonly List<MongoId> _remove = new();
    private readonly HashSet<MongoId> _removeSet = new();

    private bool _initialized;
    private bool _showAdd = true;
    private bool _showChange = true;
    private bool _showRemove = true;

    [Parameter] public required RaidArchive Archive { get; set; }

    [Parameter] public int InitDelay { get; set; } = 200;

    /// <summary>
    /// Rebuilt on every access, so toggling a category flag changes the result without clearing the
    /// cache.
    /// </summary>
    private Dictionary<MongoId, double> ItemDeltaShouldShow => _itemDeltaCache
        .Where(ShouldShow)
        .ToDictionary(x => x.Key, x => x.Value);

    [Inject] private WebDataContext WebDataContext { get; set; } = null!;
    [Inject] private ModMailService ModMailService { get; set; } = null!;
    [Inject] private DataGetterService DataGetter { get; set; } = null!;
    [Inject] private PriceSystem PriceSystem { get; set; } = null!;
    [Inject] private ItemHelper ItemHelper { get; set; } = null!;
    [Inject] private ModConfig ModConfig { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private I18N I18N { get; set; } = null!;

    private double GetPrice(KeyValuePair<MongoId, double> item)
    {
        // A unit value of 1000 and a delta of -3 gives -3000.
        return PriceSystem.GetItemValueWithCache(item.Key) * item.Value;
    }

    private Color GetColor(MongoId id)
    {
        if (_addSet.Contains(id))
            return Color.Success;

        // Ids in neither set fall through to Warning.
        return _removeSet.Contains(id) ? Color.Error : Color.Warning;
    }

    private bool ShouldShow(KeyValuePair<MongoId, double> item)
    {
        var id = item.Key;
        // A tolerance is used instead of exact zero because deltas are doubles; items whose counts
        // cancel out are hidden.
        if (Math.Abs(item.Value) < 1e-9) return false;
        if (_addSet.Contains(id) && _showAdd) return true;
        if (_removeSet.Contains(id) && _showRemove) return true;
        return _change.Contains(id) && _showChange;
    }

    protected override async Task OnInitializedAsync()
    {
        if (!_initialized)
        {
            // The delay runs only on the first initialization.
            await Task.Delay(InitDelay);
            _initialized = true;
        }

        RaidUtil.UpdateItemsChanged(_add, _remove, _change, Archive.ItemsTakeIn, Archive.ItemsTakeOut);
        _addSet.UnionWith(_add);
        _removeSet.UnionWith(_remove);

        foreach (var id in Archive.ItemsTakeIn.Keys.Union(Archive.ItemsTakeOut.Keys))
        {
            // If an item has 2 taken in and 5 taken out, the delta is 3; a key missing from either
            // map counts as 0.
            _itemDeltaCache[id] = Archive.ItemsTakeOut.GetValueOrDefault(id, 0) -
                                  Archive.ItemsTakeIn.GetValueOrDefault(id);
        }

        await base.OnInitializedAsync();
    }
}
