using System.Text.Json;
using RaidRecord.Core.Configs;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;
using SPTarkov.Server.Core.Models.Eft.ItemEvent;
using SPTarkov.Server.Core.Servers;
using SPTarkov.Server.Core.Services;

namespace RaidRecord.Core.Services;

/// <summary>Gives the player money or items by mail, and takes money from the stash, through the server.</summary>
[Injectable(InjectionType.Singleton)]
public class ModMailService(
    MailSendService mailSendService,
    PaymentService paymentService,
    SaveServer saveServer,
    ItemHelper itemHelper,
    ModConfig modConfig)
{
    public static readonly MongoId Roubles = "5449016a4bdc2d6f028b456f";

    public List<Warning> SendMoney(MongoId sessionId, string text, double amount)
        => SendItems(sessionId, text, [new Item { Id = MongoId.Generate(), Template = Roubles, Upd = new Upd { StackObjectsCount = amount } }]);

    /// <summary>
    /// Mails new copies of the items, with new ids: found in raid with ModGiveIsFIR, at full
    /// durability with IsRepairDurability.
    /// </summary>
    public List<Warning> SendItems(MongoId sessionId, string text, List<Item> items)
    {
        var copies = JsonSerializer.Deserialize<List<Item>>(JsonSerializer.Serialize(items))!;
        itemHelper.ReplaceIDs(copies);
        foreach (var item in copies)
        {
            item.Upd ??= new Upd();
            item.Upd.SpawnedInSession = modConfig.Configs.ModGiveIsFIR;
            if (modConfig.Configs.IsRepairDurability && item.Upd.Repairable is { } repairable)
            {
                repairable.Durability = repairable.MaxDurability;
            }
        }
        mailSendService.SendSystemMessageToPlayer(sessionId, text, copies);
        return [];
    }

    /// <summary>Takes the roubles from the stash and saves the profile; too little money takes nothing.</summary>
    public List<Warning> Payment(MongoId sessionId, long amount, PmcData pmcData)
    {
        var warnings = paymentService.PayMoney(pmcData, Roubles, amount);
        if (warnings.Count == 0) saveServer.SaveProfile(sessionId);
        return warnings;
    }
}
