#pragma warning disable 1591

namespace RaidRecord.WebUI {
    using System.Net.Http;
    using System.Net.Http.Json;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Configuration;
    using MudBlazor;
    using RaidRecord.Core.Configs;
    using RaidRecord.Core.Helpers;
    using RaidRecord.Core.Services;
    using RaidRecord.Core.Models.Services;
    using RaidRecord.Core.Models.Utils;
    using RaidRecord.WebUI;
    using RaidRecord.WebUI.Services;
    using RaidRecord.WebUI.Model;
    using RaidRecord.Core.Models.Sptarkov;
    using RaidRecord.Core.Models.Sptarkov.Common;
    using RaidRecord.Core.Models.Sptarkov.BackendCache;
    using RaidRecord.Core.Models.Sptarkov.Prices;
    using RaidRecord.Core.Models.Sptarkov.ItemEvent;
    using RaidRecord.Core.Models.Sptarkov.ItemEvent.Events;
    using RaidRecord.Core.Models.DTOs;
    using RaidRecord.Core.Models.Eft.Raid;
    using RaidRecord.Core.Models.Eft.Player;
    using RaidRecord.Core.Models.Eft.Common.Tables;
    using RaidRecord.Core.Models.Eft.Common;
    using RaidRecord.Core.Models.Eft.ItemEvent.Events;
    using RaidRecord.Core.Models.Eft.ItemEvent;

    /// <summary>
    /// Carries the namespace imports; its render tree is empty, so it draws nothing.
    /// </summary>
    public class _imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
