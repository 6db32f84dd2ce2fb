/*
 * Renders a bordered card showing the version stored in the profile's SptData and the list of mods
 * recorded there. The mod list is cut to its first five entries until the toggle button sets
 * _modInfoShowAll. ToggleShowAll switches the button caption between the localized Expand and
 * Collapse texts along with that flag. A null profile, SptData or mod list is treated as an empty
 * list, so the card still draws its titles and button. Each mod becomes a flex row of indented
 * name, version and author lines, with a link added when a URL is present.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using RaidRecord.Core.Locals;
using SPTarkov.Server.Core.Models.Eft.Profile;

namespace RaidRecord.WebUI.Widgets.Cards;

public class SptInfoMudCard : ComponentBase
{

    [Inject] private I18N I18N { get; set; }

    [Parameter] public SptProfile SptProfile { get; set; }

    /// <summary>
    /// Starts collapsed. BuildCardContent reads this flag on every render to decide how many mods
    /// to list.
    /// </summary>
    private bool _modInfoShowAll = false;

    /// <summary>
    /// Set to the localized Expand caption in OnInitialized, and changed only together with
    /// _modInfoShowAll.
    /// </summary>
    private string _modInfoShowAllText = null;

    /// <summary>
    /// Bound through an EventCallback whose receiver is this component, so Blazor re-renders after
    /// the flip and the mod list grows or shrinks.
    /// </summary>
    private void ToggleShowAll()
    {
        _modInfoShowAll = !_modInfoShowAll;
        _modInfoShowAllText = _modInfoShowAll ? I18N.WebUILocal.Collapse : I18N.WebUILocal.Expand;
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        _modInfoShowAllText = I18N.WebUILocal.Expand;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCardContent>(0);
        builder.AddComponentParameter(1, "Class", "spt-info-mud-card-content");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, I18N.WebUILocal.TitleCreateProfileSptVersion)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(2);
        builder.AddComponentParameter(3, "Class", "two-char-indent");
        builder.AddComponentParameter(4, "Typo", Typo.body2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(version =>
        {
            version.AddContent(0, "Version: ");
            version.AddContent(1, SptProfile?.SptData?.Version);
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(title => title.AddContent(0, I18N.WebUILocal.HistoryLoadModInfo)));
        builder.CloseComponent();

        // Falling back to an empty list keeps the loop below from running when the profile carries
        // no mod data.
        var mods = SptProfile?.SptData?.Mods ?? new List<ModDetails>();
        // With 8 mods, the collapsed view shows the first 5 and the expanded view shows all 8.
        // With 3 mods, both views show the same 3, because Take stops at the end of the list.
        IEnumerable<ModDetails> shownMods = _modInfoShowAll ? mods : mods.Take(5);
        foreach (var detail in shownMods)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", "display: flex");
            AddIndentedLine(builder, I18N.WebUILocal.Name, detail.Name);
            AddIndentedLine(builder, I18N.WebUILocal.Version, detail.Version);
            AddIndentedLine(builder, I18N.WebUILocal.Author, detail.Author);
            // Only mods with a non-empty Url get a link. It opens in a new tab and uses the mod
            // name as its text.
            if (!string.IsNullOrEmpty(detail.Url))
            {
                builder.OpenComponent<MudLink>(10);
                builder.AddComponentParameter(11, "Class", "two-char-indent");
                builder.AddComponentParameter(12, "Href", detail.Url);
                builder.AddComponentParameter(13, "Target", "_blank");
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(link => link.AddContent(0, detail.Name)));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        builder.OpenComponent<MudCardActions>(15);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(0);
            actions.AddComponentParameter(1, "Variant", Variant.Text);
            actions.AddComponentParameter(2, "Color", Color.Primary);
            actions.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleShowAll));
            actions.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, _modInfoShowAllText)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();

        // Defines the indent class used by the lines above and the border for the card content
        // class set in BuildRenderTree.
        builder.AddMarkupContent(17, "<style>\r\n        .two-char-indent {\r\n            text-indent: 2ch;\r\n        }\r\n\r\n        .spt-info-mud-card-content {\r\n            border: 2px solid #ccc;\r\n        }\r\n    </style>");
    }

    private static void AddIndentedLine(RenderTreeBuilder builder, string label, object value)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Class", "two-char-indent");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(line =>
        {
            line.AddContent(0, label);
            line.AddContent(1, ": ");
            line.AddContent(2, value);
        }));
        builder.CloseComponent();
    }

}
