// Stand-in for the game's server: the few services of it that the mod calls, working on the
// profiles, tables and settings of this stand-in.
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Models.Common;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;
using SPTarkov.Server.Core.Models.Eft.ItemEvent;
using SPTarkov.Server.Core.Models.Eft.Profile;
using SPTarkov.Server.Core.Models.Utils;
using SPTarkov.Server.Core.Servers;

namespace SPTarkov.Server.Core.Models.Utils
{
    public interface ISptLogger<T>
    {
        void Info(string text);
        void Warning(string text);
        void Error(string text);
    }

    /// <summary>Prints to the console.</summary>
    [Injectable(InjectionType.Singleton)]
    public class SptLogger<T> : ISptLogger<T>
    {
        public void Info(string text) => Console.WriteLine($"[{typeof(T).Name}] {text}");
        public void Warning(string text) => Console.WriteLine($"[{typeof(T).Name}] WARNING {text}");
        public void Error(string text) => Console.Error.WriteLine($"[{typeof(T).Name}] ERROR {text}");
    }
}

namespace SPTarkov.Server.Core.Servers
{
    [Injectable(InjectionType.Singleton)]
    public class HttpServer(IConfiguration configuration)
    {
        /// <summary>The first address that --urls names, without a trailing slash.</summary>
        public string ListeningUrl()
            => (configuration["urls"] ?? "http://127.0.0.1:6969").Split(';')[0].TrimEnd('/');
    }

    /// <summary>Holds the profiles, read from the JSON files of the user folder's profiles/ (setting SptUserPath).</summary>
    [Injectable(InjectionType.Singleton)]
    public class SaveServer
    {
        internal static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, WriteIndented = true };
        private readonly string _folder;
        private readonly Dictionary<MongoId, SptProfile> _profiles = [];

        public SaveServer(IConfiguration configuration)
        {
            _folder = Path.Combine(configuration["SptUserPath"] ?? Path.Combine(AppContext.BaseDirectory, "user"), "profiles");
            foreach (var file in Directory.GetFiles(_folder, "*.json"))
            {
                _profiles[Path.GetFileNameWithoutExtension(file)] = JsonSerializer.Deserialize<SptProfile>(File.ReadAllText(file), Json)!;
            }
        }

        public Dictionary<MongoId, SptProfile> GetProfiles() => _profiles;

        public SptProfile GetProfile(MongoId sessionId)
            => _profiles.TryGetValue(sessionId, out var profile) ? profile : throw new KeyNotFoundException($"no profile {sessionId}");

        public void SaveProfile(MongoId sessionId)
            => File.WriteAllText(Path.Combine(_folder, $"{sessionId}.json"), JsonSerializer.Serialize(GetProfile(sessionId), Json));
    }
}

namespace SPTarkov.Server.Core.Controllers
{
    [Injectable(InjectionType.Singleton)]
    public class LauncherController(SaveServer saveServer)
    {
        /// <summary>The account's info, or null when there is no such account.</summary>
        public Info? Find(MongoId sessionId)
            => saveServer.GetProfiles().TryGetValue(sessionId, out var profile) ? profile.ProfileInfo : null;
    }
}

namespace SPTarkov.Server.Core.Helpers
{
    [Injectable(InjectionType.Singleton)]
    public class ItemHelper
    {
        /// <summary>Gives each item a new id, and points the children at their parents' new ids.</summary>
        public void ReplaceIDs(List<Item> items)
        {
            var newIds = items.ToDictionary(item => (string)item.Id, _ => MongoId.Generate());
            foreach (var item in items)
            {
                item.Id = newIds[item.Id];
                if (item.ParentId != null && newIds.TryGetValue(item.ParentId, out var parent)) item.ParentId = parent;
            }
        }
    }

    [Injectable(InjectionType.Singleton)]
    public class ModHelper(IConfiguration configuration)
    {
        /// <summary>The mod's own folder: setting SptModPath, else the folder of the built mod.</summary>
        public string GetAbsolutePathToModFolder(Assembly modAssembly)
            => configuration["SptModPath"] ?? Path.GetDirectoryName(modAssembly.Location)!;
    }
}

namespace SPTarkov.Server.Core.Services
{
    /// <summary>The server's tables, read from database/ beside the server: locales per language and prices in roubles.</summary>
    [Injectable(InjectionType.Singleton)]
    public class DatabaseService
    {
        private static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "database");
        private readonly Dictionary<MongoId, double> _prices = Read<Dictionary<MongoId, double>>("prices.json");

        private static T Read<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(Folder, file)))!;

        public Dictionary<MongoId, double> GetPrices() => _prices;

        /// <summary>Read from disk on each call; an unknown language gives an empty table.</summary>
        public Dictionary<string, string> GetLocale(string language)
            => File.Exists(Path.Combine(Folder, "locales", $"{language}.json")) ? Read<Dictionary<string, string>>($"locales/{language}.json") : [];
    }

    [Injectable(InjectionType.Singleton)]
    public class MailSendService(SaveServer saveServer)
    {
        /// <summary>Keeps the message with its items in the player's profile and saves it.</summary>
        public void SendSystemMessageToPlayer(MongoId sessionId, string text, List<Item> items)
        {
            saveServer.GetProfile(sessionId).Mail.Add(new Message { Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Text = text, Items = items });
            saveServer.SaveProfile(sessionId);
        }
    }

    [Injectable(InjectionType.Singleton)]
    public class PaymentService
    {
        /// <summary>Takes the amount from the player's stacks of that currency; too little money takes nothing and warns.</summary>
        public List<Warning> PayMoney(PmcData pmcData, MongoId currency, double amount)
        {
            var items = pmcData.Inventory?.Items ?? [];
            var stacks = items.Where(item => item.Template.Equals(currency)).ToList();
            if (stacks.Sum(Count) < amount)
            {
                return [new Warning { ErrorMessage = $"Not enough money: {amount} needed" }];
            }
            foreach (var stack in stacks)
            {
                var take = Math.Min(Count(stack), amount);
                amount -= take;
                stack.Upd ??= new Upd();
                stack.Upd.StackObjectsCount = Count(stack) - take;
                if (stack.Upd.StackObjectsCount <= 0) items.Remove(stack);
            }
            return [];
        }

        private static double Count(Item item) => item.Upd?.StackObjectsCount ?? 1;
    }
}
