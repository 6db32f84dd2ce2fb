/*
 * Supplies the mod's fixed name, version and web page address as one shared singleton instance.
 */
using SPTarkov.DI.Annotations;

namespace RaidRecord.Core;

[Injectable(InjectionType.Singleton)]
public class ModMetadata
{
    public string Name { get; } = "RaidRecord";
    public string Version { get; } = "1.0.0";
    public string Url { get; } = "https://forge.sp-tarkov.com/mod/2341/raidrecord";
}
