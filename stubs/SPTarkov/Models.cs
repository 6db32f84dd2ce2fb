// Stand-in for the game's server: the data types of its profiles, items and raids that the mod reads.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;

namespace SPTarkov.Server.Core.Models.Common
{
    /// <summary>A 24-digit hexadecimal id of a profile, an item or an item template.</summary>
    [JsonConverter(typeof(MongoIdConverter))]
    public readonly struct MongoId(string id) : IEquatable<MongoId>
    {
        private readonly string _id = id?.ToLowerInvariant() ?? string.Empty;

        public static MongoId Generate() => new(Convert.ToHexString(RandomNumberGenerator.GetBytes(12)));

        public static bool IsValidMongoId(string? id) => id is { Length: 24 } && id.All(char.IsAsciiHexDigit);

        public static implicit operator string(MongoId id) => id.ToString();
        public static implicit operator MongoId(string id) => new(id);

        public bool Equals(MongoId other) => ToString() == other.ToString();
        public override bool Equals(object? obj) => obj is MongoId other && Equals(other);
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => _id ?? string.Empty;
    }

    public class MongoIdConverter : JsonConverter<MongoId>
    {
        public override MongoId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => new(reader.GetString()!);

        public override void Write(Utf8JsonWriter writer, MongoId value, JsonSerializerOptions options)
            => writer.WriteStringValue(value.ToString());

        public override MongoId ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => new(reader.GetString()!);

        public override void WriteAsPropertyName(Utf8JsonWriter writer, MongoId value, JsonSerializerOptions options)
            => writer.WritePropertyName(value.ToString());
    }
}

namespace SPTarkov.Server.Core.Models.Enums
{
    public enum ExitStatus
    {
        SURVIVED,
        KILLED,
        LEFT,
        RUNNER,
        MISSINGINACTION,
        TRANSIT
    }
}

namespace SPTarkov.Server.Core.Models.Eft.ItemEvent
{
    public class Warning
    {
        public string ErrorMessage { get; set; } = string.Empty;

        public override string ToString() => ErrorMessage;
    }
}

namespace SPTarkov.Server.Core.Models.Eft.Common.Tables
{
    using SPTarkov.Server.Core.Models.Common;

    public class Item
    {
        public MongoId Id { get; set; }
        public MongoId Template { get; set; }
        public string? ParentId { get; set; }
        public string? SlotId { get; set; }
        public Upd? Upd { get; set; }
    }

    public class Upd
    {
        public double? StackObjectsCount { get; set; }
        public bool? SpawnedInSession { get; set; }
        public Repairable? Repairable { get; set; }
    }

    public class Repairable
    {
        public double Durability { get; set; }
        public double MaxDurability { get; set; }
    }

    public class Victim
    {
        public string Name { get; set; } = string.Empty;
        public string Side { get; set; } = string.Empty;
        public string Role { get; set; } = string.Empty;
        public int Level { get; set; }
        /// <summary>Seconds into the raid.</summary>
        public long Time { get; set; }
        public string Weapon { get; set; } = string.Empty;
        public string BodyPart { get; set; } = string.Empty;
        public double Distance { get; set; }
    }

    public class Aggressor
    {
        public string Name { get; set; } = string.Empty;
        public string Side { get; set; } = string.Empty;
        public string Role { get; set; } = string.Empty;
        public string WeaponName { get; set; } = string.Empty;
    }
}

namespace SPTarkov.Server.Core.Models.Eft.Common
{
    using SPTarkov.Server.Core.Models.Common;

    public class PmcData
    {
        public MongoId Id { get; set; }
        public PlayerInfo? Info { get; set; }
        public Inventory? Inventory { get; set; }
    }

    public class PlayerInfo
    {
        public string Nickname { get; set; } = string.Empty;
        public string LowerNickname { get; set; } = string.Empty;
        public int Level { get; set; }
        public string GameVersion { get; set; } = string.Empty;
        public string Side { get; set; } = string.Empty;
    }

    public class Inventory
    {
        public List<Item> Items { get; set; } = [];
    }
}

namespace SPTarkov.Server.Core.Models.Eft.Profile
{
    using SPTarkov.Server.Core.Models.Common;

    public class SptProfile
    {
        public Info? ProfileInfo { get; set; }
        public Characters? CharacterData { get; set; }
        public SptData? SptData { get; set; }
        /// <summary>Messages the server sent to the player, with their items.</summary>
        public List<Message> Mail { get; set; } = [];
    }

    public class Info
    {
        public int Aid { get; set; }
        public string? Username { get; set; }
        public MongoId ProfileId { get; set; }
        public MongoId ScavengerId { get; set; }
    }

    public class Characters
    {
        public PmcData? PmcData { get; set; }
        public PmcData? ScavData { get; set; }
    }

    public class SptData
    {
        public string Version { get; set; } = string.Empty;
        public List<ModDetails> Mods { get; set; } = [];
    }

    public class ModDetails
    {
        public string Name { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Author { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
    }

    public class Message
    {
        public long Time { get; set; }
        public string Text { get; set; } = string.Empty;
        public List<Item> Items { get; set; } = [];
    }
}
