/*
 * Builds an admin page that edits the missions-and-rewards plug-in configuration and writes it
 * back through the plug-in write operations. LoadAsync reads the stored settings and works on a
 * JSON-cloned copy. It also turns item lists and level/day pairs into editable text.
 * BuildRenderTree binds inputs straight onto that copy and onto those text fields. SaveAsync
 * passes the rows and texts to the static Apply, which trims, checks, clamps and parses them back
 * into the copy; the replace and active-switch calls run only when the error list is empty. A save
 * that succeeds ends with LoadAsync, so the page then shows what was stored.
 */
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Components.Missions;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Page to manage the missions and rewards plug-in configuration.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/missions-rewards")]
public class MissionsRewards : ComponentBase
{
	/// <summary>Data source for the game configuration.</summary>
	[Inject]
	private IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = null!;

	/// <summary>Provider of persistence contexts.</summary>
	[Inject]
	private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

	/// <summary>Write operations on plug-ins.</summary>
	[Inject]
	private PluginWriteOperations PluginOperations { get; set; } = null!;

	/// <summary>Toast service.</summary>
	[Inject]
	private IToastService ToastService { get; set; } = null!;

	/// <summary>The logger.</summary>
	[Inject]
	private ILogger<MissionsRewards> Logger { get; set; } = null!;

	/// <summary>The rows of the missions table.</summary>
	private readonly List<MissionRow> _rows = [];

	/// <summary>Errors found while validating on save.</summary>
	private readonly List<string> _errors = [];

	/// <summary>The configuration being edited.</summary>
	private MissionsConfiguration? _configuration;

	/// <summary>Whether the plug-in is active.</summary>
	private bool _isActive;

	/// <summary>Whether changes are being saved.</summary>
	private bool _isSaving;

	/// <summary>Whether the configuration is being loaded.</summary>
	private bool _isLoading = true;

	/// <summary>The streak bonus items, as text.</summary>
	private MissionRewardText _streakReward = new();

	/// <summary>The milestone levels, as text.</summary>
	private string _milestoneLevels = "";

	/// <summary>The calendar reward days, as text.</summary>
	private string _calendarDays = "";

	/// <inheritdoc />
	protected override async Task OnInitializedAsync()
	{
		// The load runs before the base initialization. _isLoading starts as true, so the first
		// render shows only the loading paragraph until this completes. ConfigureAwait(true)
		// resumes on the captured context, so the field writes inside LoadAsync happen there.
		await LoadAsync().ConfigureAwait(true);
		await base.OnInitializedAsync().ConfigureAwait(true);
	}

	/// <summary>
	/// Loads the stored configuration.
	/// </summary>
	private async Task LoadAsync()
	{
		// Clearing the errors here means a reload, including the one after a successful save,
		// removes the validation list shown by the last failed save.
		_isLoading = true;
		_errors.Clear();
		// The finally block resets _isLoading on every exit: the early return for a missing
		// plug-in, a normal finish, or a caught exception.
		try
		{
			(bool exists, bool active, MissionsConfiguration? stored) =
				await RENVOLOR.Web.AdminPanel.API.PlugInSettings
					.ReadStoredAsync<MissionsConfiguration>(
						PersistenceContextProvider, typeof(MissionsPlugIn)).ConfigureAwait(true);
			// When no stored plug-in entry exists, the configuration is set to null.
			// BuildRenderTree then shows the not-installed alert instead of the form and buttons,
			// and SaveAsync returns at once.
			if (!exists)
			{
				_configuration = null;
				return;
			}
			// The stored active flag goes into its own field, which the switch binds to. SaveAsync
			// later compares this field with a fresh read to decide whether SetActiveAsync is
			// needed.
			_isActive = active;
			// A stored entry with no custom configuration still gives an editable page, because a
			// default MissionsConfiguration is used in that case.
			MissionsConfiguration configuration =
				stored ?? new MissionsConfiguration();
			// Clone by value, so cancelling edits doesn't change the loaded
			// object.
			configuration = System.Text.Json.JsonSerializer.Deserialize<MissionsConfiguration>(
				System.Text.Json.JsonSerializer.Serialize(configuration)) ?? new();
			// Every binding in BuildRenderTree writes into this clone. Reloading replaces it with
			// a new clone, which discards edits that were not saved.
			_configuration = configuration;

			// Each row wraps the same MissionDefinition instance that sits in the clone's Missions
			// list, so table edits to a loaded mission change that list directly. Added rows join
			// the list only when Apply replaces it.
			_rows.Clear();
			_rows.AddRange(
				configuration.Missions.Select(m => new MissionRow(m)));
			// Item lists and pairs are edited as text; Apply parses these texts back only on save.
			// Whatever the Format methods produce must therefore be accepted by the matching
			// TryParse methods, or an unchanged reload would fail validation.
			_streakReward = new MissionRewardText
			{
				ItemsText = MissionConfigurationText.FormatItems(
					configuration.StreakBonus.Items)
			};
			// Each milestone becomes a (Level, Coins) pair, and each calendar day below becomes a
			// (Day, Coins) pair. Apply reads them back with the key as Level or Day and the value
			// as Coins.
			_milestoneLevels = MissionConfigurationText.FormatPairs(
				configuration.Milestones.Levels.Select(l => (l.Level, l.Coins)));
			_calendarDays = MissionConfigurationText.FormatPairs(
				configuration.LoginCalendar.Days.Select(d => (d.Day, d.Coins)));
		}
		catch (Exception ex)
		{
			// On a load failure the error is logged and shown as a toast. Fields set before the
			// exception keep their values, and the finally block still ends the loading state.
			Logger.LogError(ex, "Error loading the missions configuration.");
			ToastService.ShowError(string.Format(
				Resources.UnexpectedErrorOccurred, ex.Message));
		}
		finally
		{
			_isLoading = false;
		}
	}

	/// <summary>
	/// Applies the edited rows and texts over the configuration.
	/// </summary>
	/// <param name="configuration">The configuration to update.</param>
	/// <param name="missions">The missions, each with its rewards as text.</param>
	/// <param name="streakItems">The items of the streak bonus, as text.</param>
	/// <param name="milestoneLevels">The levels, as text.</param>
	/// <param name="calendarDays">The days, as text.</param>
	/// <returns>The errors found; empty when everything is valid.</returns>
	internal static List<string> Apply(
		MissionsConfiguration configuration,
		IReadOnlyList<(MissionDefinition Mission, string ItemsText)> missions,
		string streakItems,
		string milestoneLevels,
		string calendarDays)
	{
		// The id set uses ordinal comparison, so it is case-sensitive: "Kill" and "kill" count as
		// two different ids and both pass the duplicate check.
		List<string> errors = [];
		HashSet<string> ids = new(StringComparer.Ordinal);
		foreach ((MissionDefinition mission, string itemsText) in missions)
		{
			// The trimmed id is written back into the mission itself, so it stays trimmed even
			// when another error stops the save. For example, "  daily_kill " becomes "daily_kill"
			// before the pattern check.
			mission.Id = mission.Id.Trim();
			// Ids must be 1 to 40 characters of ASCII letters, digits, underscore or hyphen.
			// "daily kill" fails because of the space, and an empty id fails the length rule. Only
			// ids that pass the pattern are checked for duplicates, so a bad id is reported once.
			if (!Regex.IsMatch(mission.Id, "^[A-Za-z0-9_-]{1,40}$"))
				errors.Add(string.Format(Resources.MissionsErrorId, mission.Id));
			else if (!ids.Add(mission.Id))
				errors.Add(string.Format(Resources.MissionsErrorDuplicateId,
					mission.Id));
			// A target below 1 is reported as an error and is not clamped. Negative Zen and coin
			// rewards below are handled differently: they are raised to 0 with no error.
			if (mission.Target < 1)
				errors.Add(string.Format(Resources.MissionsErrorTarget, mission.Id));
			// When the item text does not parse, Reward.Items keeps its earlier value and an error
			// naming the mission id is added.
			if (MissionConfigurationText.TryParseItems(itemsText, out var items))
				mission.Reward.Items = items;
			else
				errors.Add(string.Format(Resources.MissionsErrorItems, mission.Id));
			// Negative amounts are raised silently; for example, a Zen reward of -50 becomes 0,
			// while 200 stays 200.
			mission.Reward.Zen = Math.Max(0, mission.Reward.Zen);
			mission.Reward.Coins = Math.Max(0, mission.Reward.Coins);
		}
		// The mission list is replaced in row order and includes missions that produced errors.
		// Apply changes the configuration even when it returns errors, so the caller decides
		// whether to persist. Removed rows drop out of the list here.
		configuration.Missions = [.. missions.Select(m => m.Mission)];

		// The streak bonus uses the same item error format as missions, with the streak caption
		// filling the place of the mission id.
		if (MissionConfigurationText.TryParseItems(streakItems, out var streak))
			configuration.StreakBonus.Items = streak;
		else
			errors.Add(string.Format(Resources.MissionsErrorItems,
				Resources.MissionsStreakBonus));
		// Milestone pairs are parsed with 1000 as the limit passed to TryParsePairs. On success
		// the whole Levels list is rebuilt from the parsed keys and values; on failure the old
		// levels stay and a single error is added.
		if (MissionConfigurationText.TryParsePairs(
			milestoneLevels, 1000, out var levels))
			configuration.Milestones.Levels = [.. levels.Select(
				l => new LevelCoins { Level = l.Key, Coins = l.Value })];
		else
			errors.Add(Resources.MissionsErrorLevels);
		// Calendar days use the same pair parser with 31 as its limit. Each parsed entry becomes a
		// DayCoins with Day from the key and Coins from the value.
		if (MissionConfigurationText.TryParsePairs(calendarDays, 31, out var days))
			configuration.LoginCalendar.Days = [.. days.Select(
				d => new DayCoins { Day = d.Key, Coins = d.Value })];
		else
			errors.Add(Resources.MissionsErrorDays);

		// The reset hour is clamped without any error message: 25 becomes 23, and -3 becomes 0.
		configuration.ResetHour = Math.Clamp(configuration.ResetHour, 0, 23);
		// The streak bonus day is clamped to 2 to 60: an entry of 1 becomes 2, and 90 becomes 60.
		// The form's min attribute of 2 is only a browser hint; this line is what holds the range.
		configuration.StreakBonusDay = Math.Clamp(configuration.StreakBonusDay, 2, 60);
		// The number of missions required for the streak and the daily earned cap cannot go below
		// 0. Values above 0 pass unchanged.
		configuration.StreakMissionsRequired =
			Math.Max(0, configuration.StreakMissionsRequired);
		configuration.EarnedDailyCap = Math.Max(0, configuration.EarnedDailyCap);
		// A null, empty or whitespace-only time zone is replaced with the default zone id, so the
		// saved configuration always carries a non-blank TimeZone.
		if (string.IsNullOrWhiteSpace(configuration.TimeZone))
			configuration.TimeZone = "Australia/Sydney";
		// An empty list means every value passed. The configuration has been updated in both
		// cases.
		return errors;
	}

	/// <summary>
	/// Adds a mission with a free id and a target of 10.
	/// </summary>
	private void AddMission()
	{
		// The search starts at the row count plus one and moves up until the id is free. With rows
		// "mission-1" and "mission-3", the count is 2, so the search starts at 3; that id is
		// taken, so the new row gets "mission-4".
		var number = _rows.Count + 1;
		while (_rows.Any(r => r.Mission.Id == $"mission-{number}")) number++;
		// The new definition joins _rows only. It reaches configuration.Missions when Apply
		// replaces that list on the next save. Properties not set here keep the defaults of
		// MissionDefinition, and MissionRow derives the reward text from them.
		_rows.Add(new MissionRow(new MissionDefinition
		{
			Id = $"mission-{number}",
			Target = 10,
			TitleEn = "New mission",
			TitleVi = "Nhiệm vụ mới",
		}));
	}

	/// <summary>
	/// Removes a mission row.
	/// </summary>
	/// <param name="row">The row to remove.</param>
	private void RemoveMission(MissionRow row) => _rows.Remove(row);

	/// <summary>
	/// Validates the edited values and saves the configuration.
	/// </summary>
	private async Task SaveAsync()
	{
		// A local copy of the field keeps one configuration for the whole save, even though
		// LoadAsync may replace the field.
		var configuration = _configuration;
		if (configuration is null) return;
		// The previous messages are replaced by this run's messages, and BuildRenderTree lists
		// them at the top of the page.
		_errors.Clear();
		// Each row is passed as its MissionDefinition and its reward text. Apply writes the
		// trimmed id, parsed items and clamped amounts into these same objects.
		_errors.AddRange(Apply(
			configuration,
			[.. _rows.Select(r => (r.Mission, r.Reward.ItemsText))],
			_streakReward.ItemsText,
			_milestoneLevels,
			_calendarDays));
		// With errors present, nothing is sent and _isSaving never turns on. The values Apply
		// already wrote stay in the form, so the user can correct them and save again.
		if (_errors.Count > 0) return;

		// While this is true, both the save and reload buttons render disabled. This blocks a
		// second save or a reload from starting in the middle of this one.
		_isSaving = true;
		try
		{
			// Replace the configuration with the full object, confirming with
			// the token when one is asked for.
			RENVOLOR.PlugIns.PlugInConfiguration envelope = new();
			// SetConfiguration serializes the configuration into the envelope's
			// CustomConfiguration. "{}" is sent only when that property stays null.
			envelope.SetConfiguration(configuration);
			var json = envelope.CustomConfiguration ?? "{}";
			// The GUID of the plug-in type identifies the plug-in to both write operations.
			var pluginId = typeof(MissionsPlugIn).GUID;
			// The first replace call is made without confirmation. The result is then checked for
			// a "confirmationToken" entry. The null-conditional read below turns a missing entry
			// into null, and in that case only this one call is made.
			var result = await PluginOperations.ReplaceFromPanelAsync(
				pluginId, configuration, json).ConfigureAwait(true);
			// When a token is returned, the same replace is sent again with the confirm flag true
			// and that token. This completes the two-step confirmation.
			var token = result["confirmationToken"]?.GetValue<string>();
			if (token is not null)
				await PluginOperations.ReplaceFromPanelAsync(
					pluginId, configuration, json, true, token).ConfigureAwait(true);

			// The active switch is saved by its own operation, only when it changed.
			if ((await RENVOLOR.Web.AdminPanel.API.PlugInSettings
				.ReadStoredAsync<MissionsConfiguration>(
					PersistenceContextProvider, typeof(MissionsPlugIn))
				.ConfigureAwait(true)).IsActive != _isActive)
			{
				// The active flag is re-read from the store after the replace, so the comparison
				// uses the state the replace left behind. When the flag differs from _isActive, it
				// is set with the same token handshake as the replace.
				result = await PluginOperations.SetActiveAsync(
					pluginId, _isActive).ConfigureAwait(true);
				// The token comes from the SetActiveAsync result. A null token means the first
				// call is enough.
				token = result["confirmationToken"]?.GetValue<string>();
				if (token is not null)
					await PluginOperations.SetActiveAsync(
						pluginId, _isActive, true, token).ConfigureAwait(true);
			}
			// The log entry records the mission count after Apply, so rows removed in this save
			// are not counted.
			Logger.LogInformation(
				"Saved the missions configuration: {Count} missions, active: {Active}.",
				configuration.Missions.Count, _isActive);
			ToastService.ShowSuccess(Resources.MissionsSaved);
			// The reload rebuilds the clone, rows and texts from the stored state and clears the
			// error list. The page then shows what was actually persisted.
			await LoadAsync().ConfigureAwait(true);
		}
		catch (AdminOperationException ex)
		{
			// The message of an AdminOperationException is shown as is and is not logged. Any
			// other exception is logged and shown with the generic error text.
			ToastService.ShowError(ex.Message);
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error saving the missions configuration.");
			ToastService.ShowError(string.Format(
				Resources.UnexpectedErrorOccurred, ex.Message));
		}
		finally
		{
			// The buttons are enabled again on every exit: after success, after either kind of
			// exception, and after the reload.
			_isSaving = false;
		}
	}

	/// <summary>
	/// Gets the caption of a kind.
	/// </summary>
	/// <param name="kind">The kind.</param>
	/// <returns>The caption.</returns>
	private static string KindCaption(MissionKind kind) => kind switch
	{
		MissionKind.KillMonsters => Resources.MissionsKindKill,
		MissionKind.FinishEvent => Resources.MissionsKindFinishEvent,
		MissionKind.WinEvent => Resources.MissionsKindWinEvent,
		MissionKind.ChaosMachineMix => Resources.MissionsKindMix,
		MissionKind.PickUpZen => Resources.MissionsKindZen,
		MissionKind.LevelUp => Resources.MissionsKindLevel,
		_ => Resources.MissionsKindMinutes,
	};

	/// <summary>
	/// Gets the caption of an event.
	/// </summary>
	/// <param name="type">The event.</param>
	/// <returns>The caption.</returns>
	private static string EventCaption(MissionEventType type) => type switch
	{
		MissionEventType.BloodCastle => Resources.MissionsEventBloodCastle,
		MissionEventType.DevilSquare => Resources.MissionsEventDevilSquare,
		MissionEventType.ChaosCastle => Resources.MissionsEventChaosCastle,
		_ => Resources.MissionsEventAny,
	};

	/// <inheritdoc />
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed constants that the renderer uses to match frames between
		// renders. Inside the loops below, every iteration reuses the same numbers. The page title
		// is a fixed prefix followed by the page caption.
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
		{
			title.AddContent(2, "RENVOLOR: ");
			title.AddContent(3, Resources.MissionsAndRewards);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(4, "\n");
		builder.OpenComponent<RENVOLOR.Web.Shared.Components.Breadcrumb>(5);
		builder.AddComponentParameter(6, "IsFirstFromRoot", true);
		builder.AddComponentParameter(7, "Caption", Resources.MissionsAndRewards);
		builder.CloseComponent();
		builder.AddMarkupContent(8, "\n");
		builder.OpenElement(9, "h1");
		builder.AddContent(10, Resources.MissionsAndRewards);
		builder.CloseElement();
		builder.AddMarkupContent(11, "\n");
		builder.OpenComponent<PageHelp>(12);
		builder.AddComponentParameter(13, "Text", Resources.PageHelpTextMissionsRewards);
		builder.CloseComponent();
		builder.AddMarkupContent(14, "\n\n");
		builder.OpenElement(15, "p");
		builder.AddAttribute(16, "class", "text-muted");
		builder.AddContent(17, Resources.MissionsPageDescription);
		builder.CloseElement();

		// While loading, only the header, help and description are rendered. The early return
		// keeps the form from reading the configuration before LoadAsync sets it.
		if (_isLoading)
		{
			builder.OpenElement(18, "p");
			builder.AddContent(19, Resources.Loading);
			builder.CloseElement();
			return;
		}

		var configuration = _configuration;
		// A null configuration shows the alert and returns, so no inputs or buttons exist that
		// could call SaveAsync or write into a missing object.
		if (configuration is null)
		{
			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "alert alert-warning");
			builder.AddAttribute(22, "role", "status");
			builder.AddContent(23, Resources.MissionsNotInstalled);
			builder.CloseElement();
			return;
		}

		// The list shows the messages from the last SaveAsync run. The id lets the block be found
		// on the page, and each message becomes one list item.
		if (_errors.Count > 0)
		{
			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "alert alert-danger");
			builder.AddAttribute(26, "role", "alert");
			builder.AddAttribute(27, "id", "missions-errors");
			builder.OpenElement(28, "ul");
			builder.AddAttribute(29, "class", "mb-0");
			foreach (var error in _errors)
			{
				builder.OpenElement(30, "li");
				builder.AddContent(31, error);
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
		}

		// General settings
		builder.OpenElement(32, "section");
		builder.AddAttribute(33, "class", "card mb-3");
		builder.OpenElement(34, "div");
		builder.AddAttribute(35, "class", "card-body");
		builder.OpenElement(36, "h2");
		builder.AddAttribute(37, "class", "h5");
		builder.AddContent(38, Resources.MissionsGeneral);
		builder.CloseElement();
		builder.AddMarkupContent(39, "\n            ");
		builder.OpenElement(40, "div");
		builder.AddAttribute(41, "class", "form-check form-switch mb-2");
		builder.OpenElement(42, "input");
		builder.AddAttribute(43, "class", "form-check-input");
		builder.AddAttribute(44, "type", "checkbox");
		builder.AddAttribute(45, "id", "missions-active");
		// The switch binds to _isActive and not to the configuration. Its value reaches the store
		// only through SetActiveAsync in SaveAsync, and only when it differs from the stored flag.
		builder.AddAttribute(46, "checked", BindConverter.FormatValue(_isActive));
		builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, value => _isActive = value, _isActive));
		// SetUpdatesAttributeName tells the renderer which attribute the onchange binder updates,
		// so the rendered checked state follows the field.
		builder.SetUpdatesAttributeName("checked");
		builder.CloseElement();
		builder.AddMarkupContent(48, "\n                ");
		builder.OpenElement(49, "label");
		builder.AddAttribute(50, "class", "form-check-label");
		builder.AddAttribute(51, "for", "missions-active");
		builder.AddContent(52, Resources.MissionsActive);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(53, "\n            ");
		builder.OpenElement(54, "div");
		builder.AddAttribute(55, "class", "row g-2");
		builder.OpenElement(56, "div");
		builder.AddAttribute(57, "class", "col-sm-3");
		builder.OpenElement(58, "label");
		builder.AddAttribute(59, "class", "form-label");
		builder.AddAttribute(60, "for", "missions-tz");
		builder.AddContent(61, Resources.MissionsTimeZone);
		builder.CloseElement();
		builder.AddMarkupContent(62, "\n                    ");
		builder.OpenElement(63, "input");
		builder.AddAttribute(64, "class", "form-control");
		builder.AddAttribute(65, "id", "missions-tz");
		builder.AddAttribute(66, "value", BindConverter.FormatValue(configuration.TimeZone));
		// The time zone binder writes the raw text into the configuration. Blank text is replaced
		// with the default zone only when Apply runs during a save.
		builder.AddAttribute(67, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.TimeZone = value, configuration.TimeZone));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(68, "\n                ");
		builder.OpenElement(69, "div");
		builder.AddAttribute(70, "class", "col-sm-2");
		builder.OpenElement(71, "label");
		builder.AddAttribute(72, "class", "form-label");
		builder.AddAttribute(73, "for", "missions-hour");
		builder.AddContent(74, Resources.MissionsResetHour);
		builder.CloseElement();
		builder.AddMarkupContent(75, "\n                    ");
		builder.OpenElement(76, "input");
		builder.AddAttribute(77, "class", "form-control");
		builder.AddAttribute(78, "type", "number");
		builder.AddAttribute(79, "min", "0");
		builder.AddAttribute(80, "max", "23");
		builder.AddAttribute(81, "id", "missions-hour");
		// Number inputs format and parse with the invariant culture, so values do not depend on
		// the server culture. The min and max attributes are browser hints; Apply clamps the reset
		// hour to the 0 to 23 range.
		builder.AddAttribute(82, "value", BindConverter.FormatValue(configuration.ResetHour, CultureInfo.InvariantCulture));
		builder.AddAttribute(83, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.ResetHour = value, configuration.ResetHour, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(84, "\n                ");
		builder.OpenElement(85, "div");
		builder.AddAttribute(86, "class", "col-sm-3");
		builder.OpenElement(87, "label");
		builder.AddAttribute(88, "class", "form-label");
		builder.AddAttribute(89, "for", "missions-cap");
		builder.AddContent(90, Resources.MissionsEarnedDailyCap);
		builder.CloseElement();
		builder.AddMarkupContent(91, "\n                    ");
		builder.OpenElement(92, "input");
		builder.AddAttribute(93, "class", "form-control");
		builder.AddAttribute(94, "type", "number");
		builder.AddAttribute(95, "min", "0");
		builder.AddAttribute(96, "id", "missions-cap");
		builder.AddAttribute(97, "value", BindConverter.FormatValue(configuration.EarnedDailyCap, CultureInfo.InvariantCulture));
		// The earned daily cap binds straight to the configuration. Apply raises a negative value
		// to 0 and leaves others unchanged.
		builder.AddAttribute(98, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.EarnedDailyCap = value, configuration.EarnedDailyCap, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(99, "\n                ");
		builder.OpenElement(100, "div");
		builder.AddAttribute(101, "class", "col-sm-4");
		builder.OpenElement(102, "label");
		builder.AddAttribute(103, "class", "form-label");
		builder.AddAttribute(104, "for", "missions-file");
		builder.AddContent(105, Resources.MissionsFile);
		builder.CloseElement();
		builder.AddMarkupContent(106, "\n                    ");
		builder.OpenElement(107, "input");
		builder.AddAttribute(108, "class", "form-control");
		builder.AddAttribute(109, "id", "missions-file");
		builder.AddAttribute(110, "value", BindConverter.FormatValue(configuration.FileName));
		// The file name is bound without any check in Apply, so whatever text is entered is saved.
		builder.AddAttribute(111, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.FileName = value, configuration.FileName));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(112, "\n            ");
		builder.OpenElement(113, "p");
		builder.AddAttribute(114, "class", "form-text mb-0");
		builder.AddContent(115, Resources.MissionsGeneralHint);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Missions table
		builder.OpenElement(116, "section");
		builder.AddAttribute(117, "class", "card mb-3");
		builder.OpenElement(118, "div");
		builder.AddAttribute(119, "class", "card-body");
		builder.OpenElement(120, "h2");
		builder.AddAttribute(121, "class", "h5");
		builder.AddContent(122, Resources.MissionsList);
		builder.CloseElement();
		builder.AddMarkupContent(123, "\n            ");
		builder.OpenElement(124, "p");
		builder.AddAttribute(125, "class", "form-text");
		builder.AddContent(126, Resources.MissionsListHint);
		builder.CloseElement();
		builder.AddMarkupContent(127, "\n            ");
		builder.OpenElement(128, "div");
		builder.AddAttribute(129, "class", "table-responsive");
		builder.OpenElement(130, "table");
		builder.AddAttribute(131, "class", "table table-sm align-middle");
		builder.AddAttribute(132, "id", "missions-table");
		builder.OpenElement(133, "thead");
		builder.OpenElement(134, "tr");
		builder.OpenElement(135, "th");
		builder.AddContent(136, Resources.MissionsOn);
		builder.CloseElement();
		builder.AddMarkupContent(137, "\n                        ");
		builder.OpenElement(138, "th");
		builder.AddContent(139, Resources.MissionsId);
		builder.CloseElement();
		builder.AddMarkupContent(140, "\n                        ");
		builder.OpenElement(141, "th");
		builder.AddContent(142, Resources.MissionsPeriod);
		builder.CloseElement();
		builder.AddMarkupContent(143, "\n                        ");
		builder.OpenElement(144, "th");
		builder.AddContent(145, Resources.MissionsKind);
		builder.CloseElement();
		builder.AddMarkupContent(146, "\n                        ");
		builder.OpenElement(147, "th");
		builder.AddContent(148, Resources.MissionsTarget);
		builder.CloseElement();
		builder.AddMarkupContent(149, "\n                        ");
		builder.OpenElement(150, "th");
		builder.AddAttribute(151, "title", Resources.MissionsMonsterHint);
		builder.AddContent(152, Resources.MissionsMonster);
		builder.CloseElement();
		builder.AddMarkupContent(153, "\n                        ");
		builder.OpenElement(154, "th");
		builder.AddAttribute(155, "title", Resources.MissionsMapHint);
		builder.AddContent(156, Resources.MissionsMap);
		builder.CloseElement();
		builder.AddMarkupContent(157, "\n                        ");
		builder.OpenElement(158, "th");
		builder.AddContent(159, Resources.MissionsEvent);
		builder.CloseElement();
		builder.AddMarkupContent(160, "\n                        ");
		builder.OpenElement(161, "th");
		builder.AddContent(162, Resources.MissionsTitleEn);
		builder.AddContent(163, " / ");
		builder.AddContent(164, Resources.MissionsTitleVi);
		builder.CloseElement();
		builder.AddMarkupContent(165, "\n                        ");
		builder.OpenElement(166, "th");
		builder.AddContent(167, Resources.MissionsReward);
		builder.CloseElement();
		builder.AddMarkupContent(168, "\n                        <th></th>");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(169, "\n                    ");
		builder.OpenElement(170, "tbody");
		// A fresh mission variable is taken in each iteration, so every binder lambda in the row
		// writes into its own mission.
		foreach (var row in _rows)
		{
			var mission = row.Mission;
			builder.OpenElement(171, "tr");

			builder.OpenElement(172, "td");
			builder.OpenElement(173, "input");
			builder.AddAttribute(174, "class", "form-check-input");
			builder.AddAttribute(175, "type", "checkbox");
			builder.AddAttribute(176, "aria-label", Resources.MissionsOn);
			builder.AddAttribute(177, "checked", BindConverter.FormatValue(mission.Enabled));
			builder.AddAttribute(178, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.Enabled = value, mission.Enabled));
			builder.SetUpdatesAttributeName("checked");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(179, "\n                            ");

			builder.OpenElement(180, "td");
			builder.OpenElement(181, "input");
			builder.AddAttribute(182, "class", "form-control form-control-sm");
			builder.AddAttribute(183, "style", "min-width: 7rem");
			builder.AddAttribute(184, "aria-label", Resources.MissionsId);
			builder.AddAttribute(185, "value", BindConverter.FormatValue(mission.Id));
			// The id input writes the raw text into the mission. Trimming, the pattern check and
			// the duplicate check happen only in Apply during a save.
			builder.AddAttribute(186, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.Id = value, mission.Id));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(187, "\n                            ");

			builder.OpenElement(188, "td");
			builder.OpenElement(189, "select");
			builder.AddAttribute(190, "class", "form-select form-select-sm");
			builder.AddAttribute(191, "aria-label", Resources.MissionsPeriod);
			builder.AddAttribute(192, "value", BindConverter.FormatValue(mission.Period));
			// The generic binder converts the selected option text back to a MissionPeriod. Only
			// the Daily and Weekly options are offered.
			builder.AddAttribute(193, "onchange", EventCallback.Factory.CreateBinder<MissionPeriod>(this, value => mission.Period = value, mission.Period));
			builder.SetUpdatesAttributeName("value");
			builder.OpenElement(194, "option");
			builder.AddAttribute(195, "value", MissionPeriod.Daily);
			builder.AddContent(196, Resources.MissionsDaily);
			builder.CloseElement();
			builder.AddMarkupContent(197, "\n                                    ");
			builder.OpenElement(198, "option");
			builder.AddAttribute(199, "value", MissionPeriod.Weekly);
			builder.AddContent(200, Resources.MissionsWeekly);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(201, "\n                            ");

			builder.OpenElement(202, "td");
			builder.OpenElement(203, "select");
			builder.AddAttribute(204, "class", "form-select form-select-sm");
			builder.AddAttribute(205, "aria-label", Resources.MissionsKind);
			builder.AddAttribute(206, "value", BindConverter.FormatValue(mission.Kind));
			builder.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder<MissionKind>(this, value => mission.Kind = value, mission.Kind));
			builder.SetUpdatesAttributeName("value");
			// One option is rendered per MissionKind value. KindCaption maps each kind to its
			// caption, and kinds without their own arm show the minutes caption.
			foreach (var kind in Enum.GetValues<MissionKind>())
			{
				builder.OpenElement(208, "option");
				builder.AddAttribute(209, "value", kind);
				builder.AddContent(210, KindCaption(kind));
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(211, "\n                            ");

			builder.OpenElement(212, "td");
			builder.OpenElement(213, "input");
			builder.AddAttribute(214, "class", "form-control form-control-sm");
			builder.AddAttribute(215, "style", "width: 7rem");
			builder.AddAttribute(216, "type", "number");
			builder.AddAttribute(217, "min", "1");
			builder.AddAttribute(218, "aria-label", Resources.MissionsTarget);
			builder.AddAttribute(219, "value", BindConverter.FormatValue(mission.Target, CultureInfo.InvariantCulture));
			builder.AddAttribute(220, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.Target = value, mission.Target, CultureInfo.InvariantCulture));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(221, "\n                            ");

			builder.OpenElement(222, "td");
			builder.OpenElement(223, "input");
			builder.AddAttribute(224, "class", "form-control form-control-sm");
			builder.AddAttribute(225, "style", "width: 5rem");
			builder.AddAttribute(226, "type", "number");
			builder.AddAttribute(227, "min", "0");
			// The monster field is disabled unless the kind is KillMonsters. The stored
			// MonsterNumber is still kept and saved for other kinds.
			builder.AddAttribute(228, "disabled", mission.Kind != MissionKind.KillMonsters);
			builder.AddAttribute(229, "aria-label", Resources.MissionsMonster);
			builder.AddAttribute(230, "value", BindConverter.FormatValue(mission.MonsterNumber, CultureInfo.InvariantCulture));
			builder.AddAttribute(231, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.MonsterNumber = value, mission.MonsterNumber, CultureInfo.InvariantCulture));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(232, "\n                            ");

			builder.OpenElement(233, "td");
			builder.OpenElement(234, "input");
			builder.AddAttribute(235, "class", "form-control form-control-sm");
			builder.AddAttribute(236, "style", "width: 5rem");
			builder.AddAttribute(237, "type", "number");
			// The map field allows -1 as its lowest value and, like the monster field, is disabled
			// unless the kind is KillMonsters.
			builder.AddAttribute(238, "min", "-1");
			builder.AddAttribute(239, "disabled", mission.Kind != MissionKind.KillMonsters);
			builder.AddAttribute(240, "aria-label", Resources.MissionsMap);
			builder.AddAttribute(241, "value", BindConverter.FormatValue(mission.MapNumber, CultureInfo.InvariantCulture));
			builder.AddAttribute(242, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.MapNumber = value, mission.MapNumber, CultureInfo.InvariantCulture));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(243, "\n                            ");

			builder.OpenElement(244, "td");
			builder.OpenElement(245, "select");
			builder.AddAttribute(246, "class", "form-select form-select-sm");
			// The event select is enabled only for FinishEvent and WinEvent kinds. Options follow
			// MissionEventType, and values without their own caption show the "any" caption.
			builder.AddAttribute(247, "disabled", mission.Kind is not (MissionKind.FinishEvent or MissionKind.WinEvent));
			builder.AddAttribute(248, "aria-label", Resources.MissionsEvent);
			builder.AddAttribute(249, "value", BindConverter.FormatValue(mission.EventType));
			builder.AddAttribute(250, "onchange", EventCallback.Factory.CreateBinder<MissionEventType>(this, value => mission.EventType = value, mission.EventType));
			builder.SetUpdatesAttributeName("value");
			foreach (var eventType in Enum.GetValues<MissionEventType>())
			{
				builder.OpenElement(251, "option");
				builder.AddAttribute(252, "value", eventType);
				builder.AddContent(253, EventCaption(eventType));
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(254, "\n                            ");

			builder.OpenElement(255, "td");
			builder.AddAttribute(256, "style", "min-width: 14rem");
			builder.OpenElement(257, "input");
			builder.AddAttribute(258, "class", "form-control form-control-sm mb-1");
			builder.AddAttribute(259, "placeholder", "English");
			builder.AddAttribute(260, "aria-label", Resources.MissionsTitleEn);
			builder.AddAttribute(261, "value", BindConverter.FormatValue(mission.TitleEn));
			builder.AddAttribute(262, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.TitleEn = value, mission.TitleEn));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.AddMarkupContent(263, "\n                                ");
			builder.OpenElement(264, "input");
			builder.AddAttribute(265, "class", "form-control form-control-sm");
			builder.AddAttribute(266, "placeholder", "Tiếng Việt");
			builder.AddAttribute(267, "aria-label", Resources.MissionsTitleVi);
			builder.AddAttribute(268, "value", BindConverter.FormatValue(mission.TitleVi));
			builder.AddAttribute(269, "onchange", EventCallback.Factory.CreateBinder(this, value => mission.TitleVi = value, mission.TitleVi));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(270, "\n                            ");

			builder.OpenElement(271, "td");
			builder.AddAttribute(272, "style", "min-width: 16rem");
			// The editor gets both the mission's reward object and the row's text holder. On save,
			// Apply parses the row's item text into Reward.Items.
			builder.OpenComponent<RewardEditor>(273);
			builder.AddComponentParameter(274, "Reward", mission.Reward);
			builder.AddComponentParameter(275, "Row", row.Reward);
			builder.CloseComponent();
			builder.CloseElement();
			builder.AddMarkupContent(276, "\n                            ");

			builder.OpenElement(277, "td");
			builder.OpenElement(278, "button");
			builder.AddAttribute(279, "title", Resources.PageHelpHintDelete);
			builder.AddAttribute(280, "type", "button");
			builder.AddAttribute(281, "class", "btn btn-sm btn-outline-danger");
			// The click closure captures this row instance, and removal is by reference. The
			// mission leaves configuration.Missions only when the next save's Apply rebuilds that
			// list.
			builder.AddAttribute(282, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveMission(row)));
			builder.AddContent(283, Resources.Remove);
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(284, "\n            ");
		builder.OpenElement(285, "button");
		builder.AddAttribute(286, "title", Resources.PageHelpHintCreate);
		builder.AddAttribute(287, "type", "button");
		builder.AddAttribute(288, "class", "btn btn-outline-primary btn-sm");
		builder.AddAttribute(289, "id", "missions-add");
		// AddMission adds a row with a free "mission-N" id. Nothing is stored until the next save.
		builder.AddAttribute(290, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddMission));
		builder.AddContent(291, Resources.MissionsAdd);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Streak
		builder.OpenElement(292, "section");
		builder.AddAttribute(293, "class", "card mb-3");
		builder.OpenElement(294, "div");
		builder.AddAttribute(295, "class", "card-body");
		builder.OpenElement(296, "h2");
		builder.AddAttribute(297, "class", "h5");
		builder.AddContent(298, Resources.MissionsStreak);
		builder.CloseElement();
		builder.AddMarkupContent(299, "\n            ");
		builder.OpenElement(300, "div");
		builder.AddAttribute(301, "class", "row g-2");
		builder.OpenElement(302, "div");
		builder.AddAttribute(303, "class", "col-sm-3");
		builder.OpenElement(304, "label");
		builder.AddAttribute(305, "class", "form-label");
		builder.AddAttribute(306, "for", "streak-required");
		builder.AddContent(307, Resources.MissionsStreakRequired);
		builder.CloseElement();
		builder.AddMarkupContent(308, "\n                    ");
		builder.OpenElement(309, "input");
		builder.AddAttribute(310, "class", "form-control");
		builder.AddAttribute(311, "type", "number");
		builder.AddAttribute(312, "min", "0");
		builder.AddAttribute(313, "id", "streak-required");
		builder.AddAttribute(314, "value", BindConverter.FormatValue(configuration.StreakMissionsRequired, CultureInfo.InvariantCulture));
		// The streak settings bind straight to the configuration. Apply keeps the required count
		// at 0 or above and holds the bonus day between 2 and 60.
		builder.AddAttribute(315, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.StreakMissionsRequired = value, configuration.StreakMissionsRequired, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(316, "\n                ");
		builder.OpenElement(317, "div");
		builder.AddAttribute(318, "class", "col-sm-3");
		builder.OpenElement(319, "label");
		builder.AddAttribute(320, "class", "form-label");
		builder.AddAttribute(321, "for", "streak-day");
		builder.AddContent(322, Resources.MissionsStreakBonusDay);
		builder.CloseElement();
		builder.AddMarkupContent(323, "\n                    ");
		builder.OpenElement(324, "input");
		builder.AddAttribute(325, "class", "form-control");
		builder.AddAttribute(326, "type", "number");
		builder.AddAttribute(327, "min", "2");
		builder.AddAttribute(328, "id", "streak-day");
		builder.AddAttribute(329, "value", BindConverter.FormatValue(configuration.StreakBonusDay, CultureInfo.InvariantCulture));
		builder.AddAttribute(330, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.StreakBonusDay = value, configuration.StreakBonusDay, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(331, "\n                ");
		builder.OpenElement(332, "div");
		builder.AddAttribute(333, "class", "col-sm-6");
		builder.OpenElement(334, "label");
		builder.AddAttribute(335, "class", "form-label");
		builder.AddContent(336, Resources.MissionsStreakBonus);
		builder.CloseElement();
		builder.AddMarkupContent(337, "\n                    ");
		builder.OpenComponent<RewardEditor>(338);
		// The streak bonus reward object and the _streakReward text holder are passed together.
		// Apply parses the item text back into StreakBonus.Items.
		builder.AddComponentParameter(339, "Reward", configuration.StreakBonus);
		builder.AddComponentParameter(340, "Row", _streakReward);
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Earned coins
		builder.OpenElement(341, "h2");
		builder.AddAttribute(342, "class", "h4 mt-4");
		builder.AddContent(343, Resources.MissionsEarnedCoins);
		builder.CloseElement();
		builder.AddMarkupContent(344, "\n    ");
		builder.OpenElement(345, "p");
		builder.AddAttribute(346, "class", "text-muted");
		builder.AddContent(347, Resources.MissionsEarnedCoinsHint);
		builder.CloseElement();
		builder.AddMarkupContent(348, "\n    ");
		builder.OpenElement(349, "div");
		builder.AddAttribute(350, "class", "row g-3 mb-3");

		// Online time
		builder.OpenElement(351, "div");
		builder.AddAttribute(352, "class", "col-lg-6");
		builder.OpenElement(353, "section");
		builder.AddAttribute(354, "class", "card h-100");
		builder.OpenElement(355, "div");
		builder.AddAttribute(356, "class", "card-body");
		builder.OpenElement(357, "h3");
		builder.AddAttribute(358, "class", "h6");
		builder.AddContent(359, Resources.MissionsOnlineTime);
		builder.CloseElement();
		builder.AddMarkupContent(360, "\n                ");
		builder.OpenComponent<SourceHeader>(361);
		builder.AddComponentParameter(362, "Id", "online");
		// Each source header reports changes through callbacks, and these write the enabled flag
		// and coin type straight into the matching section of the configuration.
		builder.AddComponentParameter(363, "Enabled", configuration.OnlineTime.Enabled);
		builder.AddComponentParameter(364, "EnabledChanged", EventCallback.Factory.Create<bool>(this, value => configuration.OnlineTime.Enabled = value));
		builder.AddComponentParameter(365, "CoinType", configuration.OnlineTime.CoinType);
		builder.AddComponentParameter(366, "CoinTypeChanged", EventCallback.Factory.Create<CashShopCoinType>(this, value => configuration.OnlineTime.CoinType = value));
		builder.CloseComponent();
		builder.AddMarkupContent(367, "\n                ");
		builder.OpenElement(368, "div");
		builder.AddAttribute(369, "class", "row g-2");
		builder.OpenElement(370, "div");
		builder.AddAttribute(371, "class", "col-6");
		builder.OpenElement(372, "label");
		builder.AddAttribute(373, "class", "form-label");
		builder.AddAttribute(374, "for", "online-hour");
		builder.AddContent(375, Resources.MissionsCoinsPerHour);
		builder.CloseElement();
		builder.OpenElement(376, "input");
		builder.AddAttribute(377, "class", "form-control");
		builder.AddAttribute(378, "type", "number");
		builder.AddAttribute(379, "min", "0");
		builder.AddAttribute(380, "id", "online-hour");
		builder.AddAttribute(381, "value", BindConverter.FormatValue(configuration.OnlineTime.CoinsPerHour, CultureInfo.InvariantCulture));
		builder.AddAttribute(382, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.OnlineTime.CoinsPerHour = value, configuration.OnlineTime.CoinsPerHour, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(383, "\n                    ");
		builder.OpenElement(384, "div");
		builder.AddAttribute(385, "class", "col-6");
		builder.OpenElement(386, "label");
		builder.AddAttribute(387, "class", "form-label");
		builder.AddAttribute(388, "for", "online-cap");
		builder.AddContent(389, Resources.MissionsOnlineCap);
		builder.CloseElement();
		builder.OpenElement(390, "input");
		builder.AddAttribute(391, "class", "form-control");
		builder.AddAttribute(392, "type", "number");
		builder.AddAttribute(393, "min", "0");
		builder.AddAttribute(394, "id", "online-cap");
		builder.AddAttribute(395, "value", BindConverter.FormatValue(configuration.OnlineTime.DailyCap, CultureInfo.InvariantCulture));
		builder.AddAttribute(396, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.OnlineTime.DailyCap = value, configuration.OnlineTime.DailyCap, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(397, "\n                ");
		builder.OpenElement(398, "div");
		builder.AddAttribute(399, "class", "form-check mt-2");
		builder.OpenElement(400, "input");
		builder.AddAttribute(401, "class", "form-check-input");
		builder.AddAttribute(402, "type", "checkbox");
		builder.AddAttribute(403, "id", "online-half");
		builder.AddAttribute(404, "checked", BindConverter.FormatValue(configuration.OnlineTime.AutoPlayCountsHalf));
		builder.AddAttribute(405, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.OnlineTime.AutoPlayCountsHalf = value, configuration.OnlineTime.AutoPlayCountsHalf));
		builder.SetUpdatesAttributeName("checked");
		builder.CloseElement();
		builder.OpenElement(406, "label");
		builder.AddAttribute(407, "class", "form-check-label");
		builder.AddAttribute(408, "for", "online-half");
		builder.AddContent(409, Resources.MissionsAutoPlayHalf);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(410, "\n        ");

		// Level milestones
		builder.OpenElement(411, "div");
		builder.AddAttribute(412, "class", "col-lg-6");
		builder.OpenElement(413, "section");
		builder.AddAttribute(414, "class", "card h-100");
		builder.OpenElement(415, "div");
		builder.AddAttribute(416, "class", "card-body");
		builder.OpenElement(417, "h3");
		builder.AddAttribute(418, "class", "h6");
		builder.AddContent(419, Resources.MissionsMilestones);
		builder.CloseElement();
		builder.AddMarkupContent(420, "\n                ");
		builder.OpenComponent<SourceHeader>(421);
		builder.AddComponentParameter(422, "Id", "milestones");
		builder.AddComponentParameter(423, "Enabled", configuration.Milestones.Enabled);
		builder.AddComponentParameter(424, "EnabledChanged", EventCallback.Factory.Create<bool>(this, value => configuration.Milestones.Enabled = value));
		builder.AddComponentParameter(425, "CoinType", configuration.Milestones.CoinType);
		builder.AddComponentParameter(426, "CoinTypeChanged", EventCallback.Factory.Create<CashShopCoinType>(this, value => configuration.Milestones.CoinType = value));
		builder.CloseComponent();
		builder.AddMarkupContent(427, "\n                ");
		builder.OpenElement(428, "label");
		builder.AddAttribute(429, "class", "form-label");
		builder.AddAttribute(430, "for", "milestone-levels");
		builder.AddContent(431, Resources.MissionsMilestoneLevels);
		builder.CloseElement();
		builder.AddMarkupContent(432, "\n                ");
		builder.OpenElement(433, "input");
		builder.AddAttribute(434, "class", "form-control");
		builder.AddAttribute(435, "id", "milestone-levels");
		// The milestone levels are edited as a single text field. Apply parses it into LevelCoins
		// entries on save; text that does not parse leaves the old levels in place and adds an
		// error.
		builder.AddAttribute(436, "value", BindConverter.FormatValue(_milestoneLevels));
		builder.AddAttribute(437, "onchange", EventCallback.Factory.CreateBinder(this, value => _milestoneLevels = value, _milestoneLevels));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.AddMarkupContent(438, "\n                ");
		builder.OpenElement(439, "label");
		builder.AddAttribute(440, "class", "form-label mt-2");
		builder.AddAttribute(441, "for", "milestone-reset");
		builder.AddContent(442, Resources.MissionsCoinsPerReset);
		builder.CloseElement();
		builder.AddMarkupContent(443, "\n                ");
		builder.OpenElement(444, "input");
		builder.AddAttribute(445, "class", "form-control");
		builder.AddAttribute(446, "type", "number");
		builder.AddAttribute(447, "min", "0");
		builder.AddAttribute(448, "id", "milestone-reset");
		builder.AddAttribute(449, "value", BindConverter.FormatValue(configuration.Milestones.CoinsPerReset, CultureInfo.InvariantCulture));
		builder.AddAttribute(450, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Milestones.CoinsPerReset = value, configuration.Milestones.CoinsPerReset, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(451, "\n        ");

		// Invitations
		builder.OpenElement(452, "div");
		builder.AddAttribute(453, "class", "col-lg-6");
		builder.OpenElement(454, "section");
		builder.AddAttribute(455, "class", "card h-100");
		builder.OpenElement(456, "div");
		builder.AddAttribute(457, "class", "card-body");
		builder.OpenElement(458, "h3");
		builder.AddAttribute(459, "class", "h6");
		builder.AddContent(460, Resources.MissionsInvite);
		builder.CloseElement();
		builder.AddMarkupContent(461, "\n                ");
		builder.OpenComponent<SourceHeader>(462);
		builder.AddComponentParameter(463, "Id", "invite");
		builder.AddComponentParameter(464, "Enabled", configuration.Invite.Enabled);
		builder.AddComponentParameter(465, "EnabledChanged", EventCallback.Factory.Create<bool>(this, value => configuration.Invite.Enabled = value));
		builder.AddComponentParameter(466, "CoinType", configuration.Invite.CoinType);
		builder.AddComponentParameter(467, "CoinTypeChanged", EventCallback.Factory.Create<CashShopCoinType>(this, value => configuration.Invite.CoinType = value));
		builder.CloseComponent();
		builder.AddMarkupContent(468, "\n                ");
		builder.OpenElement(469, "div");
		builder.AddAttribute(470, "class", "row g-2");
		builder.OpenElement(471, "div");
		builder.AddAttribute(472, "class", "col-4");
		builder.OpenElement(473, "label");
		builder.AddAttribute(474, "class", "form-label");
		builder.AddAttribute(475, "for", "invite-level");
		builder.AddContent(476, Resources.MissionsInviteLevel);
		builder.CloseElement();
		builder.OpenElement(477, "input");
		builder.AddAttribute(478, "class", "form-control");
		builder.AddAttribute(479, "type", "number");
		builder.AddAttribute(480, "min", "1");
		builder.AddAttribute(481, "id", "invite-level");
		// The invitation values bind directly to the configuration. Apply does not check them, so
		// the min attributes are the only limits shown.
		builder.AddAttribute(482, "value", BindConverter.FormatValue(configuration.Invite.RequiredLevel, CultureInfo.InvariantCulture));
		builder.AddAttribute(483, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Invite.RequiredLevel = value, configuration.Invite.RequiredLevel, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(484, "\n                    ");
		builder.OpenElement(485, "div");
		builder.AddAttribute(486, "class", "col-4");
		builder.OpenElement(487, "label");
		builder.AddAttribute(488, "class", "form-label");
		builder.AddAttribute(489, "for", "invite-inviter");
		builder.AddContent(490, Resources.MissionsInviterCoins);
		builder.CloseElement();
		builder.OpenElement(491, "input");
		builder.AddAttribute(492, "class", "form-control");
		builder.AddAttribute(493, "type", "number");
		builder.AddAttribute(494, "min", "0");
		builder.AddAttribute(495, "id", "invite-inviter");
		builder.AddAttribute(496, "value", BindConverter.FormatValue(configuration.Invite.InviterCoins, CultureInfo.InvariantCulture));
		builder.AddAttribute(497, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Invite.InviterCoins = value, configuration.Invite.InviterCoins, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(498, "\n                    ");
		builder.OpenElement(499, "div");
		builder.AddAttribute(500, "class", "col-4");
		builder.OpenElement(501, "label");
		builder.AddAttribute(502, "class", "form-label");
		builder.AddAttribute(503, "for", "invite-invited");
		builder.AddContent(504, Resources.MissionsInvitedCoins);
		builder.CloseElement();
		builder.OpenElement(505, "input");
		builder.AddAttribute(506, "class", "form-control");
		builder.AddAttribute(507, "type", "number");
		builder.AddAttribute(508, "min", "0");
		builder.AddAttribute(509, "id", "invite-invited");
		builder.AddAttribute(510, "value", BindConverter.FormatValue(configuration.Invite.InvitedCoins, CultureInfo.InvariantCulture));
		builder.AddAttribute(511, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Invite.InvitedCoins = value, configuration.Invite.InvitedCoins, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(512, "\n                ");
		builder.OpenElement(513, "div");
		builder.AddAttribute(514, "class", "form-check mt-2");
		builder.OpenElement(515, "input");
		builder.AddAttribute(516, "class", "form-check-input");
		builder.AddAttribute(517, "type", "checkbox");
		builder.AddAttribute(518, "id", "invite-address");
		builder.AddAttribute(519, "checked", BindConverter.FormatValue(configuration.Invite.RefuseSameAddress));
		builder.AddAttribute(520, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Invite.RefuseSameAddress = value, configuration.Invite.RefuseSameAddress));
		builder.SetUpdatesAttributeName("checked");
		builder.CloseElement();
		builder.OpenElement(521, "label");
		builder.AddAttribute(522, "class", "form-check-label");
		builder.AddAttribute(523, "for", "invite-address");
		builder.AddContent(524, Resources.MissionsInviteSameAddress);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(525, "\n        ");

		// Login calendar
		builder.OpenElement(526, "div");
		builder.AddAttribute(527, "class", "col-lg-6");
		builder.OpenElement(528, "section");
		builder.AddAttribute(529, "class", "card h-100");
		builder.OpenElement(530, "div");
		builder.AddAttribute(531, "class", "card-body");
		builder.OpenElement(532, "h3");
		builder.AddAttribute(533, "class", "h6");
		builder.AddContent(534, Resources.MissionsCalendar);
		builder.CloseElement();
		builder.AddMarkupContent(535, "\n                ");
		builder.OpenComponent<SourceHeader>(536);
		builder.AddComponentParameter(537, "Id", "calendar");
		builder.AddComponentParameter(538, "Enabled", configuration.LoginCalendar.Enabled);
		builder.AddComponentParameter(539, "EnabledChanged", EventCallback.Factory.Create<bool>(this, value => configuration.LoginCalendar.Enabled = value));
		builder.AddComponentParameter(540, "CoinType", configuration.LoginCalendar.CoinType);
		builder.AddComponentParameter(541, "CoinTypeChanged", EventCallback.Factory.Create<CashShopCoinType>(this, value => configuration.LoginCalendar.CoinType = value));
		builder.CloseComponent();
		builder.AddMarkupContent(542, "\n                ");
		builder.OpenElement(543, "label");
		builder.AddAttribute(544, "class", "form-label");
		builder.AddAttribute(545, "for", "calendar-default");
		builder.AddContent(546, Resources.MissionsCalendarDefault);
		builder.CloseElement();
		builder.AddMarkupContent(547, "\n                ");
		builder.OpenElement(548, "input");
		builder.AddAttribute(549, "class", "form-control");
		builder.AddAttribute(550, "type", "number");
		builder.AddAttribute(551, "min", "0");
		builder.AddAttribute(552, "id", "calendar-default");
		builder.AddAttribute(553, "value", BindConverter.FormatValue(configuration.LoginCalendar.DefaultCoins, CultureInfo.InvariantCulture));
		// The default coins value binds straight to the calendar settings. The per-day entries are
		// edited as text in the next field and parsed on save.
		builder.AddAttribute(554, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.LoginCalendar.DefaultCoins = value, configuration.LoginCalendar.DefaultCoins, CultureInfo.InvariantCulture));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.AddMarkupContent(555, "\n                ");
		builder.OpenElement(556, "label");
		builder.AddAttribute(557, "class", "form-label mt-2");
		builder.AddAttribute(558, "for", "calendar-days");
		builder.AddContent(559, Resources.MissionsCalendarDays);
		builder.CloseElement();
		builder.AddMarkupContent(560, "\n                ");
		builder.OpenElement(561, "input");
		builder.AddAttribute(562, "class", "form-control");
		builder.AddAttribute(563, "id", "calendar-days");
		builder.AddAttribute(564, "value", BindConverter.FormatValue(_calendarDays));
		// The calendar days text is parsed only by Apply, with 31 as the pair limit. A failure
		// adds the days error and keeps the stored days.
		builder.AddAttribute(565, "onchange", EventCallback.Factory.CreateBinder(this, value => _calendarDays = value, _calendarDays));
		builder.SetUpdatesAttributeName("value");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Actions
		builder.OpenElement(566, "div");
		builder.AddAttribute(567, "class", "d-flex gap-2 mb-5");
		builder.OpenElement(568, "button");
		builder.AddAttribute(569, "title", Resources.PageHelpHintSave);
		builder.AddAttribute(570, "type", "button");
		builder.AddAttribute(571, "class", "btn btn-primary");
		builder.AddAttribute(572, "id", "missions-save");
		// Both buttons are disabled while a save runs, so a click cannot start an overlapping save
		// or reload.
		builder.AddAttribute(573, "disabled", _isSaving);
		builder.AddAttribute(574, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
		builder.AddContent(575, Resources.Save);
		builder.CloseElement();
		builder.AddMarkupContent(576, "\n        ");
		builder.OpenElement(577, "button");
		builder.AddAttribute(578, "title", Resources.PageHelpHintRefresh);
		builder.AddAttribute(579, "type", "button");
		builder.AddAttribute(580, "class", "btn btn-outline-secondary");
		builder.AddAttribute(581, "disabled", _isSaving);
		// The reload button runs LoadAsync, which builds a new clone from the store. Any edits
		// that were not saved are lost and the error list is cleared.
		builder.AddAttribute(582, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
		builder.AddContent(583, Resources.MissionsReload);
		builder.CloseElement();
		builder.CloseElement();
	}

	/// <summary>
	/// A row of the missions table, with its rewards as editable text.
	/// </summary>
	/// <param name="mission">The mission.</param>
	private sealed class MissionRow(MissionDefinition mission)
	{
		/// <summary>The mission.</summary>
		public MissionDefinition Mission { get; } = mission;

		/// <summary>The rewards, as text.</summary>
		public MissionRewardText Reward { get; } = new()
		{
			ItemsText = MissionConfigurationText.FormatItems(mission.Reward.Items),
		};
	}
}
