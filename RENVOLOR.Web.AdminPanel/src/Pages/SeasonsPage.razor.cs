/*
 * Renders an administrator page where a request from the host computer can switch the Season 9 and
 * Arena modes on or off, save them through the host settings service, and restart the servers.
 * OnInitialized loads the settings once, records the season flags in effect, and builds the panel
 * list. The checkboxes rendered by BuildRenderTree write straight into that same HostSettings
 * object, so SaveAsync validates and persists whatever the switches show. After a save, a changed
 * mode is pushed to a local launcher over HTTP, and the restart banner appears only when that push
 * does not succeed. Requests from other machines see the cards read-only and get no Save or
 * Restart buttons, and SaveAsync and RestartAsync also return early for them.
 */
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Host-only Season 6 / 9 / Arena mode switch.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/seasons")]
public class SeasonsPage : ComponentBase
{
	/// <summary>
	/// Filled by the framework before OnInitialized runs; the null-forgiving initializers only
	/// satisfy nullable analysis.
	/// </summary>
	[Inject] private IHostSettingsService SettingsService { get; set; } = null!;
	[Inject] private IServerRestartService RestartService { get; set; } = null!;
	[Inject] private IHttpContextAccessor HttpContextAccessor { get; set; } = null!;
	[Inject] private NavigationManager Navigation { get; set; } = null!;

	/// <summary>
	/// Null until OnInitialized loads it; while null, SaveAsync does nothing and BuildRenderTree
	/// stops after the alerts.
	/// </summary>
	private HostSettings? _settings;
	private string? _statusMessage;
	/// <summary>
	/// These two flags are the baseline that SaveAsync compares against to decide whether the mode
	/// changed; they move forward only after the launcher accepts a sync.
	/// </summary>
	private bool _initialSeasonNine;
	private bool _initialArena;
	/// <summary>
	/// Drives the restart warning banner and is recomputed on every successful save.
	/// </summary>
	private bool _needsRestart;
	/// <summary>
	/// Starts empty so BuildRenderTree can query it before RefreshPanels fills it; a mode with no
	/// matching panel simply gets no Open button.
	/// </summary>
	private IReadOnlyList<SeasonPanel> _panels = Array.Empty<SeasonPanel>();

	/// <summary>Season 9 content ships, on this machine, as the Launcher's Data_S9 package — absent from a
	/// Season 6-only install, which must not be able to turn the mode on.</summary>
	private bool SeasonNineDataAvailable { get; set; } = true;

	/// <summary>
	/// Holds messages from the data-pack check or from validation, cleared at the start of each
	/// save and rendered as a list.
	/// </summary>
	private List<string> _errors = new();
	/// <summary>
	/// Computed once per component instance and reused by every later handler and render.
	/// </summary>
	private bool IsHostComputer { get; set; }

	/// <summary>
	/// Turns the restart button into a confirm and cancel pair, so a restart takes two clicks.
	/// </summary>
	private bool _confirmRestart;

	protected override void OnInitialized()
	{
		// The request context is only read here, at initialization, and the answer is cached in
		// IsHostComputer.
		IsHostComputer = HostComputerRequest.IsFromHostComputer(HttpContextAccessor.HttpContext);
		// Only the exact value "0" marks the data pack as missing; an unset variable or any other
		// value leaves Season 9 available.
		SeasonNineDataAvailable = Environment.GetEnvironmentVariable("RENVOLOR_S9_DATA_AVAILABLE") != "0";
		_settings = SettingsService.Load();

		// Remember what the servers are running now, so the restart prompt only appears when this
		// page actually asks for a different mode than the one in effect.
		_initialSeasonNine = _settings.SeasonNineEnabled;
		_initialArena = _settings.ArenaEnabled;
		// Called after the load because RefreshPanels returns early while _settings is null.
		RefreshPanels();
	}

	/// <summary>Display pair of game ports for a mode.</summary>
	private string FormatPorts(int connectPort, int adminPort)
		=> string.Format(
			System.Globalization.CultureInfo.CurrentUICulture,
			Resources.SeasonsPortsSummary,
			connectPort,
			adminPort);

	/// <summary>
	/// Rebuilds the per-mode panel list from the current instance, the settings and the page's base
	/// and current URIs; called after load and after each save so links follow the saved flags.
	/// </summary>
	private void RefreshPanels()
	{
		if (_settings is null)
			return;

		_panels = SeasonPanels.ForRequest(
			RenvolorSeasonInstance.Current,
			_settings,
			Navigation.BaseUri,
			Navigation.Uri);
	}

	/// <summary>
	/// Runs from the Save button. The data-pack check comes first, then validation, then the save,
	/// so nothing is written when either check fails; the launcher sync only runs after the
	/// settings are written.
	/// </summary>
	private async Task SaveAsync()
	{
		if (!IsHostComputer || _settings is null)
			return;

		// Clearing first keeps messages from an earlier attempt from showing next to the new
		// result.
		_errors.Clear();
		_statusMessage = null;

		// The Season 9 switch is disabled when the data is missing, so this catches a flag that
		// was already on in the loaded settings.
		if (_settings.SeasonNineEnabled && !SeasonNineDataAvailable)
		{
			// Picks Vietnamese when the current UI culture's two-letter code is "vi" and English
			// otherwise, instead of reading Resources.
			_errors.Add(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi"
				? "Gói dữ liệu Season 9 (Data_S9) chưa có trong bản cài đặt này nên không thể bật Season 9."
				: "The Season 9 data pack (Data_S9) is not included in this installation, so Season 9 cannot be enabled.");
			return;
		}

		// The web, admin, connect-server and database ports are handed to Validate as reserved;
		// the set keeps equal ports only once.
		var reservedAdminPorts = new HashSet<int>
		{
			_settings.WebPort, _settings.AdminPort, _settings.ConnectServerPort, _settings.DatabasePort
		};

		// Any validation message stops the save and is shown as returned.
		var errors = SettingsService.Validate(_settings, reservedAdminPorts);
		if (errors.Count > 0)
		{
			_errors.AddRange(errors);
			return;
		}

		await SettingsService.SaveAsync(_settings, null).ConfigureAwait(false);

		// Servers pick up the season mode at startup, so a running launcher has to restart its servers
		// for this change to take effect. Ask it to do that directly; fall back to telling the operator
		// to act only when no launcher is reachable.
		var seasonsChanged = _settings.SeasonNineEnabled != _initialSeasonNine
			|| _settings.ArenaEnabled != _initialArena;
		// Stays false unless a sync request is both sent and answered with a success status.
		var syncedWithLauncher = false;
		// The sync is tried only when a flag differs from the baseline and the launcher port
		// variable parses to an integer from 1 to 65535; a value such as "0", "70000" or a
		// non-number skips the request.
		if (seasonsChanged
			&& int.TryParse(Environment.GetEnvironmentVariable("RENVOLOR_LAUNCHER_WEB_PORT"), out var launcherPort)
			&& launcherPort is >= 1 and <= IPEndPoint.MaxPort)
		{
			try
			{
				// With a five-second timeout, a launcher that accepts the connection but never
				// answers ends in an exception, handled by the catch below.
				using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
				using var request = new HttpRequestMessage(
					HttpMethod.Post,
					$"http://127.0.0.1:{launcherPort}/api/control/seasons/sync");
				// The token header is added only when the variable holds a non-empty value;
				// otherwise the request is sent without it.
				var token = Environment.GetEnvironmentVariable("RENVOLOR_HOST_SETUP_TOKEN");
				if (!string.IsNullOrEmpty(token))
				{
					// TryAddWithoutValidation adds the raw value without header-format checks.
					request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", token);
				}
				using var response = await http.SendAsync(request).ConfigureAwait(false);
				// A non-success status counts as not synced, the same as an exception.
				syncedWithLauncher = response.IsSuccessStatusCode;
			}
			catch
			{
				// No launcher reachable — handled below by showing the manual-restart prompt.
				syncedWithLauncher = false;
			}
		}

		// After a successful sync the saved flags become the new baseline, so saving again without
		// changes sends no request and shows no banner.
		if (syncedWithLauncher)
		{
			_initialSeasonNine = _settings.SeasonNineEnabled;
			_initialArena = _settings.ArenaEnabled;
		}

		// Example: Season 9 goes from off to on and RENVOLOR_LAUNCHER_WEB_PORT is unset, so no
		// request is sent and the restart banner appears.
		_needsRestart = seasonsChanged && !syncedWithLauncher;
		// The saved message appears whether or not the launcher was reached; the banner carries
		// the restart need separately.
		_statusMessage = Resources.SeasonsSaved;
		// Refreshed last so the panels reflect the flags just saved.
		RefreshPanels();
	}

	/// <summary>
	/// Runs from the confirm button. The confirm state is reset and the status message set before
	/// the restart request is awaited.
	/// </summary>
	private async Task RestartAsync()
	{
		if (!IsHostComputer)
			return;

		_confirmRestart = false;
		_statusMessage = Resources.SeasonsRestartSent;
		await RestartService.RequestRestartAsync().ConfigureAwait(false);
	}

	/// <summary>
	/// Hand-built render tree: each call site keeps its own fixed sequence number, which Blazor
	/// uses to match elements between renders, so numbers must stay unique and stable when markup
	/// is added or moved.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
		{
			title.AddContent(2, "RENVOLOR: ");
			title.AddContent(3, Resources.SeasonsPageTitle);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(4, "\n");

		builder.OpenComponent<Breadcrumb>(5);
		builder.AddComponentParameter(6, "IsFirstFromRoot", true);
		builder.AddComponentParameter(7, "Caption", Resources.SeasonsPageTitle);
		builder.CloseComponent();
		builder.AddMarkupContent(8, "\n\n");

		builder.OpenElement(9, "div");
		builder.AddAttribute(10, "class", "d-flex align-items-center justify-content-between flex-wrap gap-2 mb-2");
		builder.OpenElement(11, "h1");
		builder.AddAttribute(12, "class", "mb-0");
		builder.AddContent(13, Resources.SeasonsPageTitle);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(14, "\n");

		builder.OpenComponent<PageHelp>(15);
		builder.AddComponentParameter(16, "Text", Resources.SeasonsPageHelp);
		builder.CloseComponent();
		builder.AddMarkupContent(17, "\n\n");

		builder.OpenElement(18, "p");
		builder.AddAttribute(19, "class", "text-muted");
		builder.AddContent(20, Resources.SeasonsPageIntro);
		builder.CloseElement();

		// Each error reuses the same sequence numbers inside the loop, as Blazor expects for
		// repeated output from one call site.
		if (_errors.Count > 0)
		{
			builder.OpenElement(21, "div");
			builder.AddAttribute(22, "id", "seasons-errors");
			builder.AddAttribute(23, "class", "alert alert-danger");
			builder.AddAttribute(24, "role", "alert");
			builder.OpenElement(25, "ul");
			builder.AddAttribute(26, "class", "mb-0");
			foreach (var error in _errors)
			{
				builder.OpenElement(27, "li");
				builder.AddContent(28, error);
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
		}

		// Set only by a successful save or by a restart request.
		if (!string.IsNullOrEmpty(_statusMessage))
		{
			builder.OpenElement(29, "div");
			builder.AddAttribute(30, "id", "seasons-status");
			builder.AddAttribute(31, "class", "alert alert-success");
			builder.AddAttribute(32, "role", "status");
			builder.AddContent(33, _statusMessage);
			builder.CloseElement();
		}

		if (_needsRestart)
		{
			builder.OpenElement(34, "div");
			builder.AddAttribute(35, "id", "seasons-restart-banner");
			builder.AddAttribute(36, "class", "alert alert-warning");
			builder.AddAttribute(37, "role", "status");
			builder.AddContent(38, Resources.SeasonsRestartRequired);
			builder.CloseElement();
		}

		// Non-host visitors still see the cards below, with their switches disabled.
		if (!IsHostComputer)
		{
			builder.OpenElement(39, "div");
			builder.AddAttribute(40, "class", "alert alert-warning");
			builder.AddAttribute(41, "id", "seasons-host-only");
			builder.AddAttribute(42, "role", "alert");
			builder.AddContent(43, Resources.SeasonsHostOnly);
			builder.CloseElement();
		}

		// A local copy that the checkbox binder lambdas capture, so a toggle writes into the same
		// object SaveAsync later validates.
		var settings = _settings;
		if (settings is null)
			return;

		// Panels are matched by the keys "s6", "s9" and "arena"; FirstOrDefault gives null when a
		// key is missing, which hides that card's Open button.
		var seasonSixPanel = _panels.FirstOrDefault(p => p.Season == "s6");
		var seasonNinePanel = _panels.FirstOrDefault(p => p.Season == "s9");
		var arenaPanel = _panels.FirstOrDefault(p => p.Season == "arena");

		builder.OpenElement(44, "div");
		builder.AddAttribute(45, "class", "row g-3 mb-4");

		// Season 6 card
		builder.OpenElement(46, "div");
		builder.AddAttribute(47, "class", "col-12 col-lg-4");
		builder.OpenElement(48, "section");
		// The Season 6 card always shows the primary badge and has no switch; no setting on this
		// page turns it off.
		builder.AddAttribute(49, "class", "card h-100 border-primary");
		builder.AddAttribute(50, "id", "season-card-s6");
		builder.OpenElement(51, "div");
		builder.AddAttribute(52, "class", "card-header d-flex justify-content-between align-items-center");
		builder.OpenElement(53, "strong");
		builder.AddContent(54, Resources.SeasonSixButton);
		builder.CloseElement();
		builder.AddMarkupContent(55, "\n                    ");
		builder.OpenElement(56, "span");
		builder.AddAttribute(57, "class", "badge text-bg-success");
		builder.AddAttribute(58, "id", "season-s6-status");
		builder.AddContent(59, Resources.SeasonsPrimaryBadge);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(60, "\n                ");
		builder.OpenElement(61, "div");
		builder.AddAttribute(62, "class", "card-body d-flex flex-column gap-2");
		builder.OpenElement(63, "p");
		builder.AddAttribute(64, "class", "mb-1");
		builder.AddContent(65, Resources.SeasonSixButtonHint);
		builder.CloseElement();
		builder.AddMarkupContent(66, "\n                    ");
		builder.OpenElement(67, "p");
		builder.AddAttribute(68, "class", "small text-muted mb-1");
		builder.AddContent(69, Resources.SeasonsAlwaysEnabledNote);
		builder.CloseElement();
		builder.AddMarkupContent(70, "\n                    ");
		builder.OpenElement(71, "p");
		builder.AddAttribute(72, "class", "small font-monospace mb-2");
		// Season 6 shows the base connect-server and admin ports unchanged.
		builder.AddContent(73, FormatPorts(settings.ConnectServerPort, settings.AdminPort));
		builder.CloseElement();
		builder.AddMarkupContent(74, "\n                    ");
		builder.OpenElement(75, "div");
		builder.AddAttribute(76, "class", "mt-auto d-flex flex-wrap gap-2");
		var seasonSixUrl = seasonSixPanel?.Url;
		if (seasonSixUrl != null)
		{
			builder.OpenElement(77, "a");
			builder.AddAttribute(78, "class", "btn btn-sm btn-outline-primary");
			builder.AddAttribute(79, "id", "season-s6-open");
			// When the panel is the instance serving this page, the link jumps to this card
			// instead of leaving the page.
			builder.AddAttribute(80, "href", seasonSixPanel!.IsCurrent ? "#season-card-s6" : seasonSixUrl);
			builder.AddContent(81, Resources.SeasonsOpenPanel);
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(82, "\n\n        ");

		// Season 9 card
		builder.OpenElement(83, "div");
		builder.AddAttribute(84, "class", "col-12 col-lg-4");
		builder.OpenElement(85, "section");
		builder.AddAttribute(86, "class", "card h-100");
		builder.AddAttribute(87, "id", "season-card-s9");
		builder.OpenElement(88, "div");
		builder.AddAttribute(89, "class", "card-header d-flex justify-content-between align-items-center");
		builder.OpenElement(90, "strong");
		builder.AddContent(91, Resources.SeasonNineButton);
		builder.CloseElement();
		builder.AddMarkupContent(92, "\n                    ");
		builder.OpenElement(93, "span");
		// Badge color and text follow the current value in settings, which the switch changes
		// immediately, so an unsaved toggle already shows here.
		builder.AddAttribute(94, "class", "badge " + (settings.SeasonNineEnabled ? "text-bg-success" : "text-bg-secondary"));
		builder.AddAttribute(95, "id", "season-s9-status");
		builder.AddContent(96, settings.SeasonNineEnabled ? Resources.SeasonsStatusOn : Resources.SeasonsStatusOff);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(97, "\n                ");
		builder.OpenElement(98, "div");
		builder.AddAttribute(99, "class", "card-body d-flex flex-column gap-2");
		builder.OpenElement(100, "p");
		builder.AddAttribute(101, "class", "mb-1");
		builder.AddContent(102, Resources.SeasonNineButtonHint);
		builder.CloseElement();
		builder.AddMarkupContent(103, "\n                    ");
		builder.OpenElement(104, "p");
		builder.AddAttribute(105, "class", "small text-muted mb-1");
		builder.AddContent(106, Resources.SeasonNineButtonHint);
		builder.CloseElement();
		builder.AddMarkupContent(107, "\n                    ");
		builder.OpenElement(108, "p");
		builder.AddAttribute(109, "class", "small font-monospace mb-2");
		// Season 9 ports are derived from the base ones: with a connect port of 1000 and an admin
		// port of 2000 it shows 1100 and 2001.
		builder.AddContent(110, FormatPorts(settings.ConnectServerPort + 100, settings.AdminPort + 1));
		builder.CloseElement();
		// Shown only when the environment variable set the data pack as missing, next to the
		// disabled switch.
		if (!SeasonNineDataAvailable)
		{
			builder.OpenElement(111, "div");
			builder.AddAttribute(112, "class", "alert alert-warning py-1 px-2 small mb-2");
			builder.AddAttribute(113, "id", "season-s9-missing-data");
			builder.AddContent(114, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi"
				? "Chưa có gói dữ liệu Season 9 (Data_S9) trong thư mục cài đặt."
				: "Season 9 data pack (Data_S9) is not included in this build.");
			builder.CloseElement();
		}
		builder.OpenElement(115, "div");
		builder.AddAttribute(116, "class", "form-check form-switch mb-2");
		builder.OpenElement(117, "input");
		builder.AddAttribute(118, "id", "season-nine-enabled");
		builder.AddAttribute(119, "type", "checkbox");
		builder.AddAttribute(120, "class", "form-check-input");
		// Disabled for non-host requests and when the data pack is missing, so the flag cannot be
		// switched on from the page in either case.
		builder.AddAttribute(121, "disabled", !IsHostComputer || !SeasonNineDataAvailable);
		// The checked value, the binder and SetUpdatesAttributeName together form the hand-written
		// form of a checkbox bind: the binder turns the change event into a bool and assigns it,
		// and the renderer keeps the checked attribute in step.
		builder.AddAttribute(122, "checked", BindConverter.FormatValue(settings.SeasonNineEnabled));
		builder.AddAttribute(123, "onchange", EventCallback.Factory.CreateBinder(
			this,
			value => { settings.SeasonNineEnabled = value; },
			settings.SeasonNineEnabled));
		builder.SetUpdatesAttributeName("checked");
		builder.CloseElement();
		builder.AddMarkupContent(124, "\n                        ");
		builder.OpenElement(125, "label");
		builder.AddAttribute(126, "class", "form-check-label");
		builder.AddAttribute(127, "for", "season-nine-enabled");
		builder.AddContent(128, Resources.SeasonsEnableLabel);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(129, "\n                    ");
		builder.OpenElement(130, "div");
		builder.AddAttribute(131, "class", "mt-auto d-flex flex-wrap gap-2");
		var seasonNineUrl = seasonNinePanel?.Url;
		if (seasonNineUrl != null)
		{
			builder.OpenElement(132, "a");
			builder.AddAttribute(133, "class", "btn btn-sm btn-outline-primary");
			builder.AddAttribute(134, "id", "season-s9-open");
			builder.AddAttribute(135, "href", seasonNinePanel!.IsCurrent ? "#season-card-s9" : seasonNineUrl);
			builder.AddContent(136, Resources.SeasonsOpenPanel);
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(137, "\n\n        ");

		// Arena card
		builder.OpenElement(138, "div");
		builder.AddAttribute(139, "class", "col-12 col-lg-4");
		builder.OpenElement(140, "section");
		builder.AddAttribute(141, "class", "card h-100");
		builder.AddAttribute(142, "id", "season-card-arena");
		builder.OpenElement(143, "div");
		builder.AddAttribute(144, "class", "card-header d-flex justify-content-between align-items-center");
		builder.OpenElement(145, "strong");
		builder.AddContent(146, Resources.ArenaButton);
		builder.CloseElement();
		builder.AddMarkupContent(147, "\n                    ");
		builder.OpenElement(148, "span");
		builder.AddAttribute(149, "class", "badge " + (settings.ArenaEnabled ? "text-bg-success" : "text-bg-secondary"));
		builder.AddAttribute(150, "id", "season-arena-status");
		builder.AddContent(151, settings.ArenaEnabled ? Resources.SeasonsStatusOn : Resources.SeasonsStatusOff);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(152, "\n                ");
		builder.OpenElement(153, "div");
		builder.AddAttribute(154, "class", "card-body d-flex flex-column gap-2");
		builder.OpenElement(155, "p");
		builder.AddAttribute(156, "class", "mb-1");
		builder.AddContent(157, Resources.ArenaButtonHint);
		builder.CloseElement();
		builder.AddMarkupContent(158, "\n                    ");
		builder.OpenElement(159, "p");
		builder.AddAttribute(160, "class", "small text-muted mb-1");
		builder.AddContent(161, Resources.ArenaEnabledHint);
		builder.CloseElement();
		builder.AddMarkupContent(162, "\n                    ");
		builder.OpenElement(163, "p");
		builder.AddAttribute(164, "class", "small font-monospace mb-2");
		// Arena uses offsets of 200 and 2: with a connect port of 1000 and an admin port of 2000
		// it shows 1200 and 2002.
		builder.AddContent(165, FormatPorts(settings.ConnectServerPort + 200, settings.AdminPort + 2));
		builder.CloseElement();
		builder.AddMarkupContent(166, "\n                    ");
		builder.OpenElement(167, "div");
		builder.AddAttribute(168, "class", "form-check form-switch mb-2");
		builder.OpenElement(169, "input");
		builder.AddAttribute(170, "id", "arena-enabled");
		builder.AddAttribute(171, "type", "checkbox");
		builder.AddAttribute(172, "class", "form-check-input");
		// Arena has no data-pack condition; only the host check disables its switch.
		builder.AddAttribute(173, "disabled", !IsHostComputer);
		builder.AddAttribute(174, "checked", BindConverter.FormatValue(settings.ArenaEnabled));
		builder.AddAttribute(175, "onchange", EventCallback.Factory.CreateBinder(
			this,
			value => { settings.ArenaEnabled = value; },
			settings.ArenaEnabled));
		builder.SetUpdatesAttributeName("checked");
		builder.CloseElement();
		builder.AddMarkupContent(176, "\n                        ");
		builder.OpenElement(177, "label");
		builder.AddAttribute(178, "class", "form-check-label");
		builder.AddAttribute(179, "for", "arena-enabled");
		builder.AddContent(180, Resources.SeasonsEnableLabel);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(181, "\n                    ");
		builder.OpenElement(182, "div");
		builder.AddAttribute(183, "class", "mt-auto d-flex flex-wrap gap-2");
		var arenaUrl = arenaPanel?.Url;
		if (arenaUrl != null)
		{
			builder.OpenElement(184, "a");
			builder.AddAttribute(185, "class", "btn btn-sm btn-outline-primary");
			builder.AddAttribute(186, "id", "season-arena-open");
			builder.AddAttribute(187, "href", arenaPanel!.IsCurrent ? "#season-card-arena" : arenaUrl);
			builder.AddContent(188, Resources.SeasonsOpenPanel);
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Closes the row that holds all three cards.
		builder.CloseElement();

		// Everything after this point is the action bar, rendered only for host requests.
		if (!IsHostComputer)
			return;

		builder.OpenElement(189, "div");
		builder.AddAttribute(190, "class", "d-flex flex-wrap gap-2 align-items-center mb-4");
		builder.OpenElement(191, "button");
		builder.AddAttribute(192, "type", "button");
		builder.AddAttribute(193, "id", "save-seasons-btn");
		builder.AddAttribute(194, "class", "btn btn-primary");
		// Binds Save to SaveAsync; Blazor re-renders after the handler's task completes, so
		// errors, status and banner show then.
		builder.AddAttribute(195, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
		builder.AddContent(196, Resources.SeasonsSaveButton);
		builder.CloseElement();
		// Restart controls appear only when the restart service reports support.
		if (RestartService.IsSupported)
		{
			if (!_confirmRestart)
			{
				builder.OpenElement(197, "button");
				builder.AddAttribute(198, "type", "button");
				builder.AddAttribute(199, "id", "restart-seasons-btn");
				builder.AddAttribute(200, "class", "btn btn-outline-danger");
				// The first click only flips _confirmRestart; the next render swaps this button
				// for the confirm and cancel pair.
				builder.AddAttribute(201, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _confirmRestart = true; }));
				builder.AddContent(202, Resources.SeasonsRestartButton);
				builder.CloseElement();
			}
			else
			{
				builder.OpenElement(203, "button");
				builder.AddAttribute(204, "type", "button");
				builder.AddAttribute(205, "id", "confirm-restart-seasons-btn");
				builder.AddAttribute(206, "class", "btn btn-danger");
				// Only this confirm button actually calls RestartAsync.
				builder.AddAttribute(207, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestartAsync));
				builder.AddContent(208, Resources.SeasonsRestartConfirm);
				builder.CloseElement();
				builder.AddMarkupContent(209, "\n                    ");
				builder.OpenElement(210, "button");
				builder.AddAttribute(211, "type", "button");
				builder.AddAttribute(212, "id", "cancel-restart-seasons-btn");
				builder.AddAttribute(213, "class", "btn btn-outline-secondary");
				// Cancelling just clears the flag, bringing back the single restart button without
				// any request.
				builder.AddAttribute(214, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _confirmRestart = false; }));
				builder.AddContent(215, Resources.SeasonsRestartCancel);
				builder.CloseElement();
			}
		}
		// Closes the action bar opened for host requests.
		builder.CloseElement();
	}
}
