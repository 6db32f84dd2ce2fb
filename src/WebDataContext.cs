/*
 * A single injected instance holds the current account and the set of archives being viewed.
 */
using System.Collections.Generic;
using RaidRecord.Core.Models.Services;
using SPTarkov.DI.Annotations;

namespace RaidRecord.WebUI
{
    [Injectable(InjectionType.Singleton)]
    public class WebDataContext
    {
        public string CurrAccount = string.Empty;

        public readonly HashSet<ArchiveIndexed> LookingArchives = [];
    }
}
