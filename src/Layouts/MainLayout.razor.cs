/*
 * Builds the web UI's page shell by writing the Blazor render tree in C# rather than markup.
 * BuildRenderTree emits the head links and the MudBlazor providers, then a MudLayout. The
 * MudLayout content comes from BuildLayoutContent, which places an app bar filled by
 * BuildAppBarContent above the routed page Body. The dark mode flag, the localized labels and the
 * project name, version and link all come from injected services, which must be registered for the
 * layout to render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using RaidRecord.Core;
using RaidRecord.Core.Configs;
using RaidRecord.Core.Locals;

namespace RaidRecord.WebUI.Layouts;

public class MainLayout : LayoutComponentBase
{
    /// <summary>
    /// Re-reads ModMetadata on each render and joins the name and version with a single space.
    /// </summary>
    private string NameAndVersion => $"{ModMetadata.Name} {ModMetadata.Version}";
    private string Url             => ModMetadata.Url;

    #region Injector

    /// <summary>
    /// These start as null! and are set by the framework before the first render, so they must not
    /// be read in the constructor.
    /// </summary>
    [Inject]
    private I18N I18N { get; set; } = null!;

    [Inject]
    private ModConfig ModConfig { get; set; } = null!;

    [Inject]
    private ModMetadata ModMetadata { get; set; } = null!;
    
    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        // within each method they must stay constant and increasing. HeadContent moves its
        // children into the document head.
        builder.OpenComponent<HeadContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildHeadContent);
        builder.CloseComponent();

        builder.OpenComponent<MudThemeProvider>(2);
        // Read on every render, so a change to DarkMode shows only after this layout re-renders.
        builder.AddComponentParameter(3, "IsDarkMode", ModConfig.Configs.DarkMode);
        builder.CloseComponent();

        // These providers sit outside MudLayout and host the popovers, dialogs and snackbars that
        // MudBlazor components open.
        builder.OpenComponent<MudPopoverProvider>(4);
        builder.CloseComponent();

        builder.OpenComponent<MudDialogProvider>(5);
        builder.CloseComponent();

        builder.OpenComponent<MudSnackbarProvider>(6);
        builder.CloseComponent();

        builder.OpenComponent<MudLayout>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildLayoutContent);
        builder.CloseComponent();
    }

    private void BuildHeadContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0,
            "<link href=\"https://fonts.googleapis.com/css?family=Roboto:300,400,500,700&display=swap\" rel=\"stylesheet\">");
        builder.OpenElement(1, "link");
        // Assets maps the static path to the URL the app actually serves for it.
        builder.AddAttribute(2, "href", Assets["_content/MudBlazor/MudBlazor.min.css"]);
        builder.AddAttribute(3, "rel", "stylesheet");
        builder.CloseElement();
    }

    private void BuildLayoutContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(0);
        builder.AddComponentParameter(1, "Elevation", 2);
        builder.AddComponentParameter(2, "Style", "width: 100%");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildAppBarContent);
        builder.CloseComponent();

        builder.OpenComponent<MudMainContent>(4);
        builder.AddComponentParameter(5, "Class", "mud-main-content");
        // Body is the routed page, rendered inside MudMainContent.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, Body)));
        builder.CloseComponent();

        builder.AddMarkupContent(7,
            "<style>\r\n        .mud-main-content {\r\n            transition: margin-left 0.3s ease;\r\n        }\r\n    </style>");

        builder.OpenElement(8, "script");
        builder.AddAttribute(9, "src", Assets["_content/MudBlazor/MudBlazor.min.js"]);
        builder.CloseElement();

        builder.OpenElement(10, "script");
        // The Blazor server script is emitted after the MudBlazor script.
        builder.AddAttribute(11, "src", Assets["_framework/blazor.server.js"]);
        builder.CloseElement();
    }

    private void BuildAppBarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body1);
        builder.AddComponentParameter(2, "Style", "min-width: 18ch");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, NameAndVersion)));
        builder.CloseComponent();

        // The four page links come before MudSpacer, and the spacer pushes Settings and About to
        // the far end of the bar.
        AddNavLink(builder, 4, "/RaidRecord", I18N.WebUILocal.NavLinkHome);
        AddNavLink(builder, 5, "/RaidRecord/List", I18N.WebUILocal.NavLinkList);
        AddNavLink(builder, 6, "/RaidRecord/Info", I18N.WebUILocal.NavLinkInfo);
        AddNavLink(builder, 7, "/RaidRecord/Price", I18N.WebUILocal.NavLinkPrice);

        builder.OpenComponent<MudSpacer>(8);
        builder.CloseComponent();

        AddNavLink(builder, 9, "/RaidRecord/Setting", I18N.WebUILocal.NavLinkSettings);

        // About uses MudLink rather than AddNavLink because it opens the external Url in a new tab
        // and needs no active-page matching.
        builder.OpenComponent<MudLink>(10);
        builder.AddComponentParameter(11, "Class", "mud-nav-link");
        builder.AddComponentParameter(12, "Color", Color.Default);
        builder.AddComponentParameter(13, "Target", "_blank");
        builder.AddComponentParameter(14, "Href", Url);
        builder.AddAttribute(15, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, I18N.WebUILocal.NavLinkAbout)));
        builder.CloseComponent();

        builder.AddMarkupContent(16,
            "<style>\r\n            .mud-nav-link {\r\n                width: fit-content;\r\n            }\r\n        </style>");
    }

    private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string text)
    {
        // The region gives each call its own sequence scope, so the inner numbers 0 to 4 can
        // repeat across calls without clashing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudNavLink>(0);
        builder.AddComponentParameter(1, "Class", "mud-nav-link");
        builder.AddComponentParameter(2, "Href", href);
        // With NavLinkMatch.All a link is active only on an exact URL match, so "/RaidRecord" is
        // not highlighted while "/RaidRecord/List" is shown.
        builder.AddComponentParameter(3, "Match", NavLinkMatch.All);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion
}
