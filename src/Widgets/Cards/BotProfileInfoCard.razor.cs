/*
 * Renders a bordered card with the PMC and Scav nickname, lower nickname, level, game version and
 * side taken from the given SptProfile. The PMC lines are always drawn, but the Scav lines appear
 * only after the button sets _botInfoShowAll. ToggleShowAll keeps the button caption in step with
 * that flag. Missing profile parts pass through null-conditional access, so the labels still
 * render with empty values. The inline style block supplies the indent and border classes the card
 * uses.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using RaidRecord.Core.Locals;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Models.Eft.Profile;
namespace RaidRecord.WebUI.Widgets.Cards;

public class BotProfileInfoCard : ComponentBase
{

    [Inject] private I18N I18N { get; set; }

    [Parameter] public SptProfile SptProfile { get; set; }

    [Parameter] public string Style { get; set; }

    private PmcData PmcData => SptProfile?.CharacterData?.PmcData;

    private PmcData ScavData => SptProfile?.CharacterData?.ScavData;

    /// <summary>
    /// Starts false, so only the PMC section's lines are shown at first. BuildCardContent reads
    /// this flag on every render.
    /// </summary>
    private bool _botInfoShowAll = false;

    /// <summary>
    /// Caption for the toggle button. It is set to the localized Expand text in OnInitialized and
    /// then swapped together with _botInfoShowAll in ToggleShowAll.
    /// </summary>
    private string _botInfoShowAllText = null;

    /// <summary>
    /// Invoked through an EventCallback bound to this component, so Blazor re-renders after the
    /// flip and the Scav lines appear or disappear.
    /// </summary>
    private void ToggleShowAll()
    {
        _botInfoShowAll = !_botInfoShowAll;
        _botInfoShowAllText = _botInfoShowAll ? I18N.WebUILocal.Collapse : I18N.WebUILocal.Expand;
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        _botInfoShowAllText = I18N.WebUILocal.Expand;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCardContent>(0);
        builder.AddComponentParameter(1, "Class", "bot-info-mud-card-content");
        builder.AddComponentParameter(2, "Style", Style);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        AddProfileTitle(builder, "PMC ");
        AddInfoLines(builder, PmcData);
        AddProfileTitle(builder, "SCAV ");
        // The Scav title is drawn even when the card is collapsed; only its info lines depend on
        // the toggle.
        if (_botInfoShowAll)
        {
            AddInfoLines(builder, ScavData);
        }

        builder.OpenComponent<MudCardActions>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(0);
            actions.AddComponentParameter(1, "Variant", Variant.Text);
            actions.AddComponentParameter(2, "Color", Color.Primary);
            actions.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleShowAll));
            actions.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, _botInfoShowAllText)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(12, "<style>\r\n        .two-char-indent {\r\n            text-indent: 2ch;\r\n        }\r\n\r\n        .bot-info-mud-card-content {\r\n            border: 2px solid #ccc;\r\n        }\r\n    </style>");
    }

    private void AddProfileTitle(RenderTreeBuilder builder, string prefix)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(0, prefix);
            title.AddContent(1, I18N.WebUILocal.Link(new[] { I18N.WebUILocal.Profile, I18N.WebUILocal.Info }));
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A null data object or Info gives null values here, and each one renders as empty text after
    /// its label.
    /// </summary>
    private void AddInfoLines(RenderTreeBuilder builder, PmcData data)
    {
        AddIndentedLine(builder, I18N.WebUILocal.Nickname, data?.Info?.Nickname);
        AddIndentedLine(builder, I18N.WebUILocal.LowerNickname, data?.Info?.LowerNickname);
        AddIndentedLine(builder, I18N.WebUILocal.Level, data?.Info?.Level);
        AddIndentedLine(builder, I18N.WebUILocal.GameVersion, data?.Info?.GameVersion);
        AddIndentedLine(builder, I18N.WebUILocal.Side, data?.Info?.Side);
    }

    /// <summary>
    /// Emits one MudText using the two-char-indent class from the card's style block, formatted as
    /// the label, then ": ", then the value.
    /// </summary>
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
