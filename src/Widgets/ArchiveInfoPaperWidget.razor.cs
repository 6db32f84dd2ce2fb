/*
 * Backs a Razor component for one raid archive: it looks up the player's profile through the
 * injected record manager, and gives the markup a kill-list toggle and a null-safe list of
 * victims.
 */
using Microsoft.AspNetCore.Components;
using RaidRecord.Core.Locals;
using RaidRecord.Core.Models;
using RaidRecord.Core.Services;
using RaidRecord.Core.Systems;
using SPTarkov.Server.Core.Models.Eft.Common;
using SPTarkov.Server.Core.Models.Eft.Common.Tables;

namespace RaidRecord.WebUI.Widgets;

public partial class ArchiveInfoPaperWidget : ComponentBase
{
	private bool _showKillAll = false;

	[Parameter]
	public required RaidArchive Archive { get; set; }

	[Inject]
	private RecordManager RecordManager { get; set; } = default!;
	[Inject]
	private DataFormatService DataFormat { get; set; } = default!;
	[Inject]
	private I18N I18N { get; set; } = default!;

	/// <summary>
	/// Computed property, so the profile is looked up again on every access.
	/// </summary>
	private PmcData PlayerData => RecordManager.GetPmcDataByPlayerId(Archive.PlayerId);

	private void OnShowKillAllClick()
	{
		_showKillAll = !_showKillAll;
	}

	public List<Victim> GetVictims()
	{
		// Returns an empty list when the stats or the victims are null.
		return Archive.EftStats?.Victims?.ToList() ?? [];
	}
}
