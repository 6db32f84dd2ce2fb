/*
 * Code-behind for a widget that takes an SPT profile parameter and has I18N injected.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Locals;
using SPTarkov.Server.Core.Models.Eft.Profile;

namespace RaidRecord.WebUI.Widgets;

public partial class ProfileInfoWidget
{
    [Parameter] public SptProfile SptProfile { get; set; } = null!;

    [Inject] private I18N I18N { get; set; } = null!;
}
