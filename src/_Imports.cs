/*
 * Collects the namespace imports used by the WebUI Razor components. Warning 1591 (missing XML
 * documentation) is switched off so the undocumented public class below does not raise it.
 */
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
    using RaidRecord.Core.Services;
    using RaidRecord.Core.Models.Services;
    using RaidRecord.WebUI;

    public class _imports : ComponentBase
    {
        /// <summary>
        /// This adds no frames, so rendering this component shows nothing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
