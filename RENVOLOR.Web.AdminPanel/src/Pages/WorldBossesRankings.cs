/*
 * Blazor admin page that edits the stored settings of the world-boss plug-in: its active switch,
 * time zone, store file, announcement switches, each boss with its schedule, texts and tiered
 * rewards, four weekly rankings and the castle siege payout. It also shows each boss's next spawn
 * or alive state and the latest fights from the store. LoadAsync reads the stored configuration,
 * detaches it through a JSON round trip, and builds BossRow wrappers and rank text that the
 * rendered inputs bind to, so edits change that copy in place. SaveAsync runs the static Apply to
 * validate and normalise the copy. It then submits through PluginWriteOperations in
 * preview-then-confirm pairs and reloads. SpawnNowAsync asks the running game servers to spawn one
 * boss at once and then reloads to refresh the alive state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Components.Missions;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Page to configure the weekly hunts and rankings plug-in.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/world-bosses-rankings")]
public class WorldBossesRankings : ComponentBase
{
    /// <summary>The tiers a reward is paid for, in display order.</summary>
    internal static readonly string[] Tiers = { "top1", "top2", "top3", "top10", "participation", "lasthit" };

    /// <summary>The four rankings, in display order.</summary>
    internal static readonly WeeklyCategory[] RankedCategories =
        { WeeklyCategory.BossHunt, WeeklyCategory.BloodCastle, WeeklyCategory.DevilSquare, WeeklyCategory.ChaosCastle };

    /// <summary>The days of the week, starting on Monday.</summary>
    private static readonly DayOfWeek[] Week =
        { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };

    /// <summary>The boss rows as edited in the form.</summary>
    private readonly List<BossRow> _rows = new();

    /// <summary>The four rank listings, as editable text.</summary>
    private readonly Dictionary<WeeklyCategory, string> _ranks = new();

    /// <summary>The validation errors of the last save attempt.</summary>
    private readonly List<string> _errors = new();

    /// <summary>
    /// The editable detached copy that LoadAsync builds. It is null before the first load and when
    /// no stored entry exists; the page then renders a warning instead of the form, and SaveAsync
    /// does nothing. A failed load leaves the previous value in place.
    /// </summary>
    private WorldBossesConfiguration? _configuration;
    /// <summary>
    /// A snapshot of the first ten kill records in the store's list, copied under the store lock by
    /// LoadAsync. The first of them is rendered expanded.
    /// </summary>
    private IReadOnlyList<WorldBossKillRecord> _kills = new List<WorldBossKillRecord>();
    /// <summary>
    /// A snapshot of the store's alive entries. NextSpawnText looks a boss up here by Id to decide
    /// between the alive text and the next scheduled spawn.
    /// </summary>
    private IReadOnlyList<WorldBossAliveState> _alive = new List<WorldBossAliveState>();
    /// <summary>
    /// The wanted active state of the plug-in, as set by the switch. SaveAsync compares it with the
    /// freshly stored state and only sends an activation change when the two differ.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts true, so a render that happens before OnInitializedAsync finishes shows the loading
    /// text instead of a form bound to a missing configuration.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True while SaveAsync is sending. It disables both Save and Reload, so a second click cannot
    /// start an overlapping save or replace the form in the middle of one.
    /// </summary>
    private bool _isSaving;

    /// <summary>The game configuration data source.</summary>
    [Inject]
    private IDataSource<DataModel.Configuration.GameConfiguration> GameConfigurationSource { get; set; } = null!;

    /// <summary>Provides scoped database contexts.</summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>The write operations of the plug-ins.</summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    /// <summary>The toast notification service.</summary>
    [Inject]
    private Shared.Components.Toast.IToastService ToastService { get; set; } = null!;

    /// <summary>Provides access to the services of the application.</summary>
    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = null!;

    /// <summary>The logger.</summary>
    [Inject]
    private ILogger<WorldBossesRankings> Logger { get; set; } = null!;

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        // The stored configuration is loaded before the base call. ConfigureAwait(true) keeps the
        // continuation on the renderer's context, which the field updates here and in LoadAsync
        // rely on. Blazor renders again once this method completes.
        await LoadAsync().ConfigureAwait(true);
        await base.OnInitializedAsync().ConfigureAwait(true);
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The markup is built by hand. Each frame gets a literal sequence number tied to its place
        // in this method, which Blazor's diff uses to match frames between renders. Inside loops
        // the same numbers repeat on every pass, as Blazor expects. When adding frames, give them
        // new numbers that stay in increasing order rather than reusing ones already taken.
        builder.OpenComponent<PageTitle>(0);
        // The page title is passed as a ChildContent fragment: a fixed prefix followed by the
        // localized page name.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, Properties.Resources.WorldBossesAndRankings);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Properties.Resources.WorldBossesAndRankings);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");
        builder.OpenElement(9, "h1");
        builder.AddContent(10, Properties.Resources.WorldBossesAndRankings);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");
        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Properties.Resources.PageHelpTextWorldBossesRankings);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n\n");
        builder.OpenElement(15, "p");
        builder.AddAttribute(16, "class", "text-muted");
        builder.AddContent(17, Properties.Resources.WorldBossesPageDescription);
        builder.CloseElement();

        // While loading, only the title, breadcrumb, heading, help and description above are
        // shown. The method returns before any input is bound to _configuration.
        if (_isLoading)
        {
            builder.OpenElement(18, "p");
            builder.AddContent(19, Properties.Resources.Loading);
            builder.CloseElement();
            return;
        }

        // The bind lambdas below capture this local instead of the field. During a render they
        // therefore always write into the object that the inputs were read from. Each render
        // rebuilds them, so after a reload they point at the new copy.
        WorldBossesConfiguration? configuration = _configuration;
        // Null here means the last LoadAsync found no stored entry, or that the first load threw.
        // Either way no form is shown, because every input below needs a configuration to write
        // into.
        if (configuration is null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "alert alert-warning");
            builder.AddAttribute(22, "role", "status");
            builder.AddContent(23, Properties.Resources.WorldBossesNotInstalled);
            builder.CloseElement();
            return;
        }

        // These are the messages Apply returned on the last save attempt. They are listed above
        // the form until the next load or save attempt clears them.
        if (_errors.Count > 0)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "alert alert-danger");
            builder.AddAttribute(26, "role", "alert");
            builder.AddAttribute(27, "id", "wb-errors");
            builder.OpenElement(28, "ul");
            builder.AddAttribute(29, "class", "mb-0");
            foreach (string error in _errors)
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
        builder.AddContent(38, Properties.Resources.WorldBossesGeneral);
        builder.CloseElement();
        builder.AddMarkupContent(39, "\n");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "form-check form-switch mb-2");
        builder.OpenElement(42, "input");
        builder.AddAttribute(43, "class", "form-check-input");
        builder.AddAttribute(44, "type", "checkbox");
        builder.AddAttribute(45, "id", "wb-active");
        // The checked value, the binder in onchange and SetUpdatesAttributeName together make a
        // two-way bind. Toggling it only changes _isActive; the plug-in's stored activation
        // changes when SaveAsync runs.
        builder.AddAttribute(46, "checked", BindConverter.FormatValue(_isActive));
        builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n");
        builder.OpenElement(49, "label");
        builder.AddAttribute(50, "class", "form-check-label");
        builder.AddAttribute(51, "for", "wb-active");
        builder.AddContent(52, Properties.Resources.WorldBossesActive);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(53, "\n");
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "row g-2 align-items-end");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-sm-3");
        builder.OpenElement(58, "label");
        builder.AddAttribute(59, "class", "form-label");
        builder.AddAttribute(60, "for", "wb-tz");
        builder.AddContent(61, Properties.Resources.WorldBossesTimeZone);
        builder.CloseElement();
        builder.AddMarkupContent(62, "\n");
        builder.OpenElement(63, "input");
        builder.AddAttribute(64, "class", "form-control");
        builder.AddAttribute(65, "id", "wb-tz");
        // The time zone is free text here. Apply only replaces it with a default when it is blank.
        // SydneyTime and NextSpawnText turn the stored value into a TimeZoneInfo through
        // MissionClock.
        builder.AddAttribute(66, "value", BindConverter.FormatValue(configuration.TimeZone));
        builder.AddAttribute(67, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => configuration.TimeZone = value, configuration.TimeZone));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(68, "\n");
        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "col-sm-5");
        builder.OpenElement(71, "label");
        builder.AddAttribute(72, "class", "form-label");
        builder.AddAttribute(73, "for", "wb-file");
        builder.AddContent(74, Properties.Resources.WorldBossesFile);
        builder.CloseElement();
        builder.AddMarkupContent(75, "\n");
        builder.OpenElement(76, "input");
        builder.AddAttribute(77, "class", "form-control");
        builder.AddAttribute(78, "id", "wb-file");
        // The store file name. LoadAsync opens WorldBossStore with the file name of the loaded
        // configuration, so an edited name affects the shown history only after a save and the
        // reload that follows it.
        builder.AddAttribute(79, "value", BindConverter.FormatValue(configuration.FileName));
        builder.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => configuration.FileName = value, configuration.FileName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(81, "\n");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-sm-4");
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "form-check");
        builder.OpenElement(86, "input");
        builder.AddAttribute(87, "class", "form-check-input");
        builder.AddAttribute(88, "type", "checkbox");
        builder.AddAttribute(89, "id", "wb-ingame");
        // This switch and the next one write straight into the configuration copy. Like every
        // other field they are persisted only by SaveAsync.
        builder.AddAttribute(90, "checked", BindConverter.FormatValue(configuration.AnnounceInGame));
        builder.AddAttribute(91, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => configuration.AnnounceInGame = value, configuration.AnnounceInGame));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "form-check-label");
        builder.AddAttribute(94, "for", "wb-ingame");
        builder.AddContent(95, Properties.Resources.WorldBossesAnnounceInGame);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(96, "\n");
        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "form-check");
        builder.OpenElement(99, "input");
        builder.AddAttribute(100, "class", "form-check-input");
        builder.AddAttribute(101, "type", "checkbox");
        builder.AddAttribute(102, "id", "wb-discord");
        builder.AddAttribute(103, "checked", BindConverter.FormatValue(configuration.AnnounceOnDiscord));
        builder.AddAttribute(104, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => configuration.AnnounceOnDiscord = value, configuration.AnnounceOnDiscord));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(105, "label");
        builder.AddAttribute(106, "class", "form-check-label");
        builder.AddAttribute(107, "for", "wb-discord");
        builder.AddContent(108, Properties.Resources.WorldBossesAnnounceOnDiscord);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Bosses
        builder.OpenElement(109, "h2");
        builder.AddAttribute(110, "class", "h4 mt-4");
        builder.AddContent(111, Properties.Resources.WorldBossesList);
        builder.CloseElement();
        builder.AddMarkupContent(112, "\n");
        builder.OpenElement(113, "p");
        builder.AddAttribute(114, "class", "text-muted");
        builder.AddContent(115, Properties.Resources.WorldBossesListHint);
        builder.CloseElement();
        builder.AddMarkupContent(116, "\n");
        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "id", "wb-bosses");
        // One card is rendered per row. The index only builds the element id prefix, for example
        // "wb-0-id". Elements are matched by position between renders, so removing a row shifts
        // the ids of every later card.
        for (int index = 0; index < _rows.Count; index++)
        {
            BossRow row = _rows[index];
            // This local is captured by every lambda in the card, so each input writes into this
            // row's own definition. That is the same object that Apply later validates and stores.
            WorldBossDefinition boss = row.Boss;
            string prefix = $"wb-{index}";

            builder.OpenElement(119, "section");
            builder.AddAttribute(120, "class", "card mb-3 wb-boss");
            // The data-boss attribute shows the Id as it was when this render happened. Edits to
            // the Id field appear here after the next render.
            builder.AddAttribute(121, "data-boss", boss.Id);
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "card-body");

            // Header line
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "d-flex flex-wrap gap-2 align-items-center mb-2");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "form-check form-switch me-2");
            builder.OpenElement(128, "input");
            builder.AddAttribute(129, "class", "form-check-input");
            builder.AddAttribute(130, "type", "checkbox");
            builder.AddAttribute(131, "id", prefix + "-on");
            builder.AddAttribute(132, "checked", BindConverter.FormatValue(boss.Enabled));
            // This switch turns a single boss on or off inside the definition. It is separate from
            // the plug-in's own active switch in the general section.
            builder.AddAttribute(133, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => boss.Enabled = value, boss.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(134, "\n");
            builder.OpenElement(135, "label");
            builder.AddAttribute(136, "class", "form-check-label");
            builder.AddAttribute(137, "for", prefix + "-on");
            builder.AddContent(138, Properties.Resources.MissionsOn);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(139, "\n");
            builder.OpenElement(140, "h3");
            builder.AddAttribute(141, "class", "h6 mb-0 flex-grow-1");
            // The heading falls back to the Id when the English name is blank or whitespace. The
            // kill list and the spawn toasts use the same rule.
            builder.AddContent(142, string.IsNullOrWhiteSpace(boss.NameEn) ? boss.Id : boss.NameEn);
            builder.CloseElement();
            builder.AddMarkupContent(143, "\n");
            builder.OpenElement(144, "span");
            builder.AddAttribute(145, "class", "text-muted small wb-next");
            builder.AddContent(146, Properties.Resources.WorldBossesNext);
            builder.AddContent(147, ": ");
            // NextSpawnText reads DateTime.UtcNow, so the shown time is as of the latest render
            // and does not tick on its own.
            builder.AddContent(148, NextSpawnText(boss));
            builder.CloseElement();
            builder.AddMarkupContent(149, "\n");
            builder.OpenElement(150, "button");
            builder.AddAttribute(151, "type", "button");
            builder.AddAttribute(152, "class", "btn btn-sm btn-outline-success wb-spawn");
            builder.AddAttribute(153, "title", Properties.Resources.WorldBossesSpawnNowHint);
            // The handler returns the task of SpawnNowAsync. Blazor awaits it and renders again
            // once the spawn call and its reload have finished.
            builder.AddAttribute(154, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SpawnNowAsync(boss)));
            builder.AddContent(155, Properties.Resources.WorldBossesSpawnNow);
            builder.CloseElement();
            builder.AddMarkupContent(156, "\n");
            builder.OpenElement(157, "button");
            builder.AddAttribute(158, "title", Properties.Resources.PageHelpHintDelete);
            builder.AddAttribute(159, "type", "button");
            builder.AddAttribute(160, "class", "btn btn-sm btn-outline-danger");
            // Removing only drops the row from _rows. Apply replaces configuration.Bosses with the
            // rows that remain, so a removal takes effect in storage only after a successful save,
            // and Reload brings the boss back.
            builder.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveBoss(row)));
            builder.AddContent(162, Properties.Resources.WorldBossesRemove);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(163, "\n");

            // Identity and location
            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "row g-2");
            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "col-sm-2");
            builder.OpenElement(168, "label");
            builder.AddAttribute(169, "class", "form-label");
            builder.AddAttribute(170, "for", prefix + "-id");
            builder.AddContent(171, Properties.Resources.WorldBossesId);
            builder.CloseElement();
            builder.OpenElement(172, "input");
            builder.AddAttribute(173, "class", "form-control form-control-sm wb-id");
            builder.AddAttribute(174, "id", prefix + "-id");
            // The Id is the key used everywhere: NextSpawnText matches _alive by it, SpawnNowAsync
            // sends it, and Apply trims it and checks both its pattern and that it is unique.
            // Editing it before saving makes the alive lookup miss until the stored Id matches
            // again.
            builder.AddAttribute(175, "value", BindConverter.FormatValue(boss.Id));
            builder.AddAttribute(176, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.Id = value, boss.Id));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(177, "\n");
            builder.OpenElement(178, "div");
            builder.AddAttribute(179, "class", "col-sm-3");
            builder.OpenElement(180, "label");
            builder.AddAttribute(181, "class", "form-label");
            builder.AddAttribute(182, "for", prefix + "-en");
            builder.AddContent(183, Properties.Resources.WorldBossesNameEn);
            builder.CloseElement();
            builder.OpenElement(184, "input");
            builder.AddAttribute(185, "class", "form-control form-control-sm");
            builder.AddAttribute(186, "id", prefix + "-en");
            builder.AddAttribute(187, "value", BindConverter.FormatValue(boss.NameEn));
            builder.AddAttribute(188, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.NameEn = value, boss.NameEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(189, "\n");
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "col-sm-3");
            builder.OpenElement(192, "label");
            builder.AddAttribute(193, "class", "form-label");
            builder.AddAttribute(194, "for", prefix + "-vi");
            builder.AddContent(195, Properties.Resources.WorldBossesNameVi);
            builder.CloseElement();
            builder.OpenElement(196, "input");
            builder.AddAttribute(197, "class", "form-control form-control-sm");
            builder.AddAttribute(198, "id", prefix + "-vi");
            builder.AddAttribute(199, "value", BindConverter.FormatValue(boss.NameVi));
            builder.AddAttribute(200, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.NameVi = value, boss.NameVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(201, "\n");
            builder.OpenElement(202, "div");
            builder.AddAttribute(203, "class", "col-sm-2");
            builder.OpenElement(204, "label");
            builder.AddAttribute(205, "class", "form-label");
            builder.AddAttribute(206, "for", prefix + "-monster");
            builder.AddContent(207, Properties.Resources.WorldBossesMonster);
            builder.CloseElement();
            builder.OpenElement(208, "input");
            builder.AddAttribute(209, "class", "form-control form-control-sm");
            builder.AddAttribute(210, "type", "number");
            builder.AddAttribute(211, "min", "0");
            builder.AddAttribute(212, "id", prefix + "-monster");
            // Numeric fields are formatted and parsed with the invariant culture, so the value
            // does not depend on the admin's locale. The min attribute here only guides the
            // browser; the ranges enforced on the server are the clamps in Apply.
            builder.AddAttribute(213, "value", BindConverter.FormatValue(boss.MonsterNumber, CultureInfo.InvariantCulture));
            builder.AddAttribute(214, "onchange", EventCallback.Factory.CreateBinder(this, (short value) => boss.MonsterNumber = value, boss.MonsterNumber, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(215, "\n");
            builder.OpenElement(216, "div");
            builder.AddAttribute(217, "class", "col-sm-2");
            builder.OpenElement(218, "label");
            builder.AddAttribute(219, "class", "form-label");
            builder.AddAttribute(220, "for", prefix + "-map");
            builder.AddContent(221, Properties.Resources.WorldBossesMap);
            builder.CloseElement();
            builder.OpenElement(222, "input");
            builder.AddAttribute(223, "class", "form-control form-control-sm");
            builder.AddAttribute(224, "type", "number");
            builder.AddAttribute(225, "min", "0");
            builder.AddAttribute(226, "max", "255");
            builder.AddAttribute(227, "id", prefix + "-map");
            // The map number is bound as a short. The 0 to 255 bounds are browser hints only.
            builder.AddAttribute(228, "value", BindConverter.FormatValue(boss.MapNumber, CultureInfo.InvariantCulture));
            builder.AddAttribute(229, "onchange", EventCallback.Factory.CreateBinder(this, (short value) => boss.MapNumber = value, boss.MapNumber, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(230, "\n");
            builder.OpenElement(231, "div");
            builder.AddAttribute(232, "class", "col-sm-2");
            builder.OpenElement(233, "label");
            builder.AddAttribute(234, "class", "form-label");
            builder.AddAttribute(235, "for", prefix + "-server");
            builder.AddContent(236, Properties.Resources.WorldBossesServer);
            builder.CloseElement();
            builder.OpenElement(237, "input");
            builder.AddAttribute(238, "class", "form-control form-control-sm");
            builder.AddAttribute(239, "type", "number");
            // The browser allows values down to -1, and Apply clamps the stored value to the range
            // -1 to 255.
            builder.AddAttribute(240, "min", "-1");
            builder.AddAttribute(241, "id", prefix + "-server");
            builder.AddAttribute(242, "value", BindConverter.FormatValue(boss.GameServerId, CultureInfo.InvariantCulture));
            builder.AddAttribute(243, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => boss.GameServerId = value, boss.GameServerId, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(244, "\n");
            builder.OpenElement(245, "div");
            builder.AddAttribute(246, "class", "col-sm-4");
            builder.OpenElement(247, "label");
            builder.AddAttribute(248, "class", "form-label");
            builder.AddAttribute(249, "for", prefix + "-spots");
            builder.AddContent(250, Properties.Resources.WorldBossesSpots);
            builder.CloseElement();
            builder.OpenElement(251, "input");
            builder.AddAttribute(252, "class", "form-control form-control-sm");
            builder.AddAttribute(253, "id", prefix + "-spots");
            // The spot list is free text. On save, SpotsValid requires it to be pairs such as
            // "10,20; 30 40", where both numbers fit in a byte.
            builder.AddAttribute(254, "value", BindConverter.FormatValue(boss.SpawnSpots));
            builder.AddAttribute(255, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.SpawnSpots = value, boss.SpawnSpots));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(256, "\n");
            builder.OpenElement(257, "div");
            builder.AddAttribute(258, "class", "col-sm-6");
            builder.OpenElement(259, "label");
            builder.AddAttribute(260, "class", "form-label");
            builder.AddContent(261, Properties.Resources.WorldBossesArea);
            builder.CloseElement();
            builder.AddMarkupContent(262, "\n");
            builder.OpenElement(263, "div");
            builder.AddAttribute(264, "class", "d-flex gap-1");
            builder.OpenElement(265, "input");
            builder.AddAttribute(266, "class", "form-control form-control-sm");
            builder.AddAttribute(267, "type", "number");
            builder.AddAttribute(268, "min", "0");
            builder.AddAttribute(269, "max", "255");
            builder.AddAttribute(270, "aria-label", "x1");
            // The area corners are bytes, so FormatValue is called with an explicit byte type
            // argument and the binder parses into a byte. The four inputs are x1, y1, x2 and y2 of
            // one rectangle.
            builder.AddAttribute(271, "value", BindConverter.FormatValue<byte>(boss.AreaX1, CultureInfo.InvariantCulture));
            builder.AddAttribute(272, "onchange", EventCallback.Factory.CreateBinder(this, (byte value) => boss.AreaX1 = value, boss.AreaX1, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(273, "\n");
            builder.OpenElement(274, "input");
            builder.AddAttribute(275, "class", "form-control form-control-sm");
            builder.AddAttribute(276, "type", "number");
            builder.AddAttribute(277, "min", "0");
            builder.AddAttribute(278, "max", "255");
            builder.AddAttribute(279, "aria-label", "y1");
            builder.AddAttribute(280, "value", BindConverter.FormatValue<byte>(boss.AreaY1, CultureInfo.InvariantCulture));
            builder.AddAttribute(281, "onchange", EventCallback.Factory.CreateBinder(this, (byte value) => boss.AreaY1 = value, boss.AreaY1, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(282, "\n");
            builder.OpenElement(283, "input");
            builder.AddAttribute(284, "class", "form-control form-control-sm");
            builder.AddAttribute(285, "type", "number");
            builder.AddAttribute(286, "min", "0");
            builder.AddAttribute(287, "max", "255");
            builder.AddAttribute(288, "aria-label", "x2");
            builder.AddAttribute(289, "value", BindConverter.FormatValue<byte>(boss.AreaX2, CultureInfo.InvariantCulture));
            builder.AddAttribute(290, "onchange", EventCallback.Factory.CreateBinder(this, (byte value) => boss.AreaX2 = value, boss.AreaX2, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(291, "\n");
            builder.OpenElement(292, "input");
            builder.AddAttribute(293, "class", "form-control form-control-sm");
            builder.AddAttribute(294, "type", "number");
            builder.AddAttribute(295, "min", "0");
            builder.AddAttribute(296, "max", "255");
            builder.AddAttribute(297, "aria-label", "y2");
            builder.AddAttribute(298, "value", BindConverter.FormatValue<byte>(boss.AreaY2, CultureInfo.InvariantCulture));
            builder.AddAttribute(299, "onchange", EventCallback.Factory.CreateBinder(this, (byte value) => boss.AreaY2 = value, boss.AreaY2, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(300, "\n\n");

            // Schedule
            builder.OpenElement(301, "h4");
            builder.AddAttribute(302, "class", "h6 mt-3");
            builder.AddContent(303, Properties.Resources.WorldBossesSchedule);
            builder.CloseElement();
            builder.AddMarkupContent(304, "\n");
            builder.OpenElement(305, "div");
            builder.AddAttribute(306, "class", "row g-2 align-items-end");
            builder.OpenElement(307, "div");
            builder.AddAttribute(308, "class", "col-sm-2");
            builder.OpenElement(309, "select");
            builder.AddAttribute(310, "class", "form-select form-select-sm");
            builder.AddAttribute(311, "id", prefix + "-kind");
            builder.AddAttribute(312, "aria-label", Properties.Resources.WorldBossesSchedule);
            // Changing the kind changes which inputs the branch below renders. The value of the
            // hidden field stays in the definition, but Apply only validates the field that
            // belongs to the chosen kind.
            builder.AddAttribute(313, "value", BindConverter.FormatValue(boss.ScheduleKind));
            builder.AddAttribute(314, "onchange", EventCallback.Factory.CreateBinder(this, (WorldBossScheduleKind value) => boss.ScheduleKind = value, boss.ScheduleKind));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(315, "option");
            builder.AddAttribute(316, "value", WorldBossScheduleKind.EveryHours);
            builder.AddContent(317, Properties.Resources.WorldBossesEveryHours);
            builder.CloseElement();
            builder.AddMarkupContent(318, "\n");
            builder.OpenElement(319, "option");
            builder.AddAttribute(320, "value", WorldBossScheduleKind.FixedTimes);
            builder.AddContent(321, Properties.Resources.WorldBossesFixedTimes);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // In hourly mode the boss has an interval and one start time, and Apply rejects a
            // start text that does not parse to exactly one time. In fixed mode it has a list of
            // times, which must contain at least one.
            if (boss.ScheduleKind == WorldBossScheduleKind.EveryHours)
            {
                builder.OpenElement(322, "div");
                builder.AddAttribute(323, "class", "col-sm-2");
                builder.OpenElement(324, "label");
                builder.AddAttribute(325, "class", "form-label");
                builder.AddAttribute(326, "for", prefix + "-every");
                builder.AddContent(327, Properties.Resources.WorldBossesHours);
                builder.CloseElement();
                builder.OpenElement(328, "input");
                builder.AddAttribute(329, "class", "form-control form-control-sm");
                builder.AddAttribute(330, "type", "number");
                // These browser bounds are the same as the 1 to 24 clamp that Apply applies to
                // EveryHours.
                builder.AddAttribute(331, "min", "1");
                builder.AddAttribute(332, "max", "24");
                builder.AddAttribute(333, "id", prefix + "-every");
                builder.AddAttribute(334, "value", BindConverter.FormatValue(boss.EveryHours, CultureInfo.InvariantCulture));
                builder.AddAttribute(335, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => boss.EveryHours = value, boss.EveryHours, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(336, "\n");
                builder.OpenElement(337, "div");
                builder.AddAttribute(338, "class", "col-sm-2");
                builder.OpenElement(339, "label");
                builder.AddAttribute(340, "class", "form-label");
                builder.AddAttribute(341, "for", prefix + "-start");
                builder.AddContent(342, Properties.Resources.WorldBossesStartTime);
                builder.CloseElement();
                builder.OpenElement(343, "input");
                builder.AddAttribute(344, "class", "form-control form-control-sm");
                builder.AddAttribute(345, "id", prefix + "-start");
                // The start time is kept as text. Apply parses it with
                // WorldBossSchedule.TryParseTimes and writes back the normalised form from
                // FormatTimes.
                builder.AddAttribute(346, "value", BindConverter.FormatValue(boss.StartTime));
                builder.AddAttribute(347, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.StartTime = value, boss.StartTime));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(348, "div");
                builder.AddAttribute(349, "class", "col-sm-4");
                builder.OpenElement(350, "label");
                builder.AddAttribute(351, "class", "form-label");
                builder.AddAttribute(352, "for", prefix + "-times");
                builder.AddContent(353, Properties.Resources.WorldBossesTimes);
                builder.CloseElement();
                builder.OpenElement(354, "input");
                builder.AddAttribute(355, "class", "form-control form-control-sm wb-times");
                builder.AddAttribute(356, "id", prefix + "-times");
                // The times list is kept as text. When it parses, Apply replaces it with the
                // normalised form from WorldBossSchedule.FormatTimes, so the field can look
                // different after a save.
                builder.AddAttribute(357, "value", BindConverter.FormatValue(boss.FixedTimes));
                builder.AddAttribute(358, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.FixedTimes = value, boss.FixedTimes));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(359, "div");
            builder.AddAttribute(360, "class", "col-sm-2");
            builder.OpenElement(361, "label");
            builder.AddAttribute(362, "class", "form-label");
            builder.AddAttribute(363, "for", prefix + "-before");
            builder.AddContent(364, Properties.Resources.WorldBossesAnnounceBefore);
            builder.CloseElement();
            builder.OpenElement(365, "input");
            builder.AddAttribute(366, "class", "form-control form-control-sm");
            builder.AddAttribute(367, "type", "number");
            builder.AddAttribute(368, "min", "0");
            builder.AddAttribute(369, "id", prefix + "-before");
            // The lead time of the announcement is clamped by Apply to 0 to 240, whatever the
            // browser allowed.
            builder.AddAttribute(370, "value", BindConverter.FormatValue(boss.AnnounceMinutesBefore, CultureInfo.InvariantCulture));
            builder.AddAttribute(371, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => boss.AnnounceMinutesBefore = value, boss.AnnounceMinutesBefore, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(372, "\n");
            builder.OpenElement(373, "div");
            builder.AddAttribute(374, "class", "col-sm-2");
            builder.OpenElement(375, "label");
            builder.AddAttribute(376, "class", "form-label");
            builder.AddAttribute(377, "for", prefix + "-despawn");
            builder.AddContent(378, Properties.Resources.WorldBossesDespawn);
            builder.CloseElement();
            builder.OpenElement(379, "input");
            builder.AddAttribute(380, "class", "form-control form-control-sm");
            builder.AddAttribute(381, "type", "number");
            builder.AddAttribute(382, "min", "1");
            builder.AddAttribute(383, "id", prefix + "-despawn");
            // The despawn time is clamped by Apply to 1 to 1440. For example, an entry of 2000 is
            // saved as 1440.
            builder.AddAttribute(384, "value", BindConverter.FormatValue(boss.DespawnMinutes, CultureInfo.InvariantCulture));
            builder.AddAttribute(385, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => boss.DespawnMinutes = value, boss.DespawnMinutes, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(386, "\n");
            builder.OpenElement(387, "div");
            builder.AddAttribute(388, "class", "col-12");
            builder.OpenElement(389, "span");
            builder.AddAttribute(390, "class", "form-label me-2");
            builder.AddContent(391, Properties.Resources.WorldBossesDays);
            builder.CloseElement();
            // The checkboxes follow the Week array, so they start on Monday whatever the culture's
            // first day of the week is.
            foreach (DayOfWeek day in Week)
            {
                // The id uses the enum's numeric value, so Sunday gets "-day-0" even though it is
                // listed last.
                string dayId = $"{prefix}-day-{(int)day}";
                builder.OpenElement(392, "div");
                builder.AddAttribute(393, "class", "form-check form-check-inline");
                builder.OpenElement(394, "input");
                builder.AddAttribute(395, "class", "form-check-input");
                builder.AddAttribute(396, "type", "checkbox");
                builder.AddAttribute(397, "id", dayId);
                // Day checkboxes do not use a binder. The checked state is worked out from the
                // list on every render, and the change goes through ToggleDay.
                builder.AddAttribute(398, "checked", boss.Days.Contains(day));
                // For a checkbox, Blazor delivers the new state as a bool. Any other value is
                // treated as unchecked.
                builder.AddAttribute(399, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleDay(boss, day, e.Value is bool on && on)));
                builder.CloseElement();
                builder.AddMarkupContent(400, "\n");
                builder.OpenElement(401, "label");
                builder.AddAttribute(402, "class", "form-check-label");
                builder.AddAttribute(403, "for", dayId);
                // Day names come from the current UI culture's abbreviated names, so the labels
                // follow the admin's language.
                builder.AddContent(404, DayCaption(day));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(405, "\n\n");

            // Announcement texts
            builder.OpenElement(406, "h4");
            builder.AddAttribute(407, "class", "h6 mt-3");
            builder.AddContent(408, Properties.Resources.WorldBossesTexts);
            builder.CloseElement();
            builder.AddMarkupContent(409, "\n");
            builder.OpenElement(410, "div");
            builder.AddAttribute(411, "class", "row g-2");
            builder.OpenElement(412, "div");
            builder.AddAttribute(413, "class", "col-md-6");
            builder.OpenElement(414, "label");
            builder.AddAttribute(415, "class", "form-label");
            builder.AddContent(416, Properties.Resources.WorldBossesSoon);
            builder.CloseElement();
            builder.OpenElement(417, "input");
            builder.AddAttribute(418, "class", "form-control form-control-sm mb-1");
            // Each text has an English input and a Vietnamese input. The placeholders are fixed
            // literals and are not taken from the resources.
            builder.AddAttribute(419, "placeholder", "English");
            builder.AddAttribute(420, "aria-label", Properties.Resources.WorldBossesSoon);
            builder.AddAttribute(421, "value", BindConverter.FormatValue(boss.SoonTextEn));
            builder.AddAttribute(422, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.SoonTextEn = value, boss.SoonTextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(423, "input");
            builder.AddAttribute(424, "class", "form-control form-control-sm");
            builder.AddAttribute(425, "placeholder", "Tiếng Việt");
            builder.AddAttribute(426, "aria-label", Properties.Resources.WorldBossesSoon);
            builder.AddAttribute(427, "value", BindConverter.FormatValue(boss.SoonTextVi));
            builder.AddAttribute(428, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.SoonTextVi = value, boss.SoonTextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(429, "\n");
            builder.OpenElement(430, "div");
            builder.AddAttribute(431, "class", "col-md-6");
            builder.OpenElement(432, "label");
            builder.AddAttribute(433, "class", "form-label");
            builder.AddContent(434, Properties.Resources.WorldBossesSpawn);
            builder.CloseElement();
            builder.OpenElement(435, "input");
            builder.AddAttribute(436, "class", "form-control form-control-sm mb-1");
            builder.AddAttribute(437, "placeholder", "English");
            builder.AddAttribute(438, "aria-label", Properties.Resources.WorldBossesSpawn);
            builder.AddAttribute(439, "value", BindConverter.FormatValue(boss.SpawnTextEn));
            builder.AddAttribute(440, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.SpawnTextEn = value, boss.SpawnTextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(441, "input");
            builder.AddAttribute(442, "class", "form-control form-control-sm");
            builder.AddAttribute(443, "placeholder", "Tiếng Việt");
            builder.AddAttribute(444, "aria-label", Properties.Resources.WorldBossesSpawn);
            builder.AddAttribute(445, "value", BindConverter.FormatValue(boss.SpawnTextVi));
            builder.AddAttribute(446, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.SpawnTextVi = value, boss.SpawnTextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(447, "\n");
            builder.OpenElement(448, "div");
            builder.AddAttribute(449, "class", "col-md-6");
            builder.OpenElement(450, "label");
            builder.AddAttribute(451, "class", "form-label");
            builder.AddContent(452, Properties.Resources.WorldBossesKill);
            builder.CloseElement();
            builder.OpenElement(453, "input");
            builder.AddAttribute(454, "class", "form-control form-control-sm mb-1");
            builder.AddAttribute(455, "placeholder", "English");
            builder.AddAttribute(456, "aria-label", Properties.Resources.WorldBossesKill);
            builder.AddAttribute(457, "value", BindConverter.FormatValue(boss.KillTextEn));
            builder.AddAttribute(458, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.KillTextEn = value, boss.KillTextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(459, "input");
            builder.AddAttribute(460, "class", "form-control form-control-sm");
            builder.AddAttribute(461, "placeholder", "Tiếng Việt");
            builder.AddAttribute(462, "aria-label", Properties.Resources.WorldBossesKill);
            builder.AddAttribute(463, "value", BindConverter.FormatValue(boss.KillTextVi));
            builder.AddAttribute(464, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.KillTextVi = value, boss.KillTextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(465, "\n");
            builder.OpenElement(466, "div");
            builder.AddAttribute(467, "class", "col-md-6");
            builder.OpenElement(468, "label");
            builder.AddAttribute(469, "class", "form-label");
            builder.AddContent(470, Properties.Resources.WorldBossesEscape);
            builder.CloseElement();
            builder.OpenElement(471, "input");
            builder.AddAttribute(472, "class", "form-control form-control-sm mb-1");
            builder.AddAttribute(473, "placeholder", "English");
            builder.AddAttribute(474, "aria-label", Properties.Resources.WorldBossesEscape);
            builder.AddAttribute(475, "value", BindConverter.FormatValue(boss.EscapeTextEn));
            builder.AddAttribute(476, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.EscapeTextEn = value, boss.EscapeTextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(477, "input");
            builder.AddAttribute(478, "class", "form-control form-control-sm");
            builder.AddAttribute(479, "placeholder", "Tiếng Việt");
            builder.AddAttribute(480, "aria-label", Properties.Resources.WorldBossesEscape);
            builder.AddAttribute(481, "value", BindConverter.FormatValue(boss.EscapeTextVi));
            builder.AddAttribute(482, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => boss.EscapeTextVi = value, boss.EscapeTextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(483, "\n\n");

            // Rewards
            builder.OpenElement(484, "h4");
            builder.AddAttribute(485, "class", "h6 mt-3");
            builder.AddContent(486, Properties.Resources.WorldBossesRewards);
            builder.CloseElement();
            builder.AddMarkupContent(487, "\n");
            builder.OpenElement(488, "div");
            builder.AddAttribute(489, "class", "row g-2 align-items-end mb-2");
            builder.OpenElement(490, "div");
            builder.AddAttribute(491, "class", "col-sm-2");
            builder.OpenElement(492, "label");
            builder.AddAttribute(493, "class", "form-label");
            builder.AddAttribute(494, "for", prefix + "-rankby");
            builder.AddContent(495, Properties.Resources.WorldBossesRankBy);
            builder.CloseElement();
            builder.AddMarkupContent(496, "\n");
            builder.OpenElement(497, "select");
            builder.AddAttribute(498, "class", "form-select form-select-sm");
            builder.AddAttribute(499, "id", prefix + "-rankby");
            // The ranking mode is stored on the boss as a WorldBossRankBy value. The two options
            // list the two values that this page offers.
            builder.AddAttribute(500, "value", BindConverter.FormatValue(boss.RankBy));
            builder.AddAttribute(501, "onchange", EventCallback.Factory.CreateBinder(this, (WorldBossRankBy value) => boss.RankBy = value, boss.RankBy));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(502, "option");
            builder.AddAttribute(503, "value", WorldBossRankBy.Player);
            builder.AddContent(504, Properties.Resources.WorldBossesRankByPlayer);
            builder.CloseElement();
            builder.AddMarkupContent(505, "\n");
            builder.OpenElement(506, "option");
            builder.AddAttribute(507, "value", WorldBossRankBy.Party);
            builder.AddContent(508, Properties.Resources.WorldBossesRankByParty);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(509, "\n");
            builder.OpenElement(510, "div");
            builder.AddAttribute(511, "class", "col-sm-2");
            builder.OpenElement(512, "label");
            builder.AddAttribute(513, "class", "form-label");
            builder.AddAttribute(514, "for", prefix + "-points");
            builder.AddContent(515, Properties.Resources.WorldBossesHuntPoints);
            builder.CloseElement();
            builder.OpenElement(516, "input");
            builder.AddAttribute(517, "class", "form-control form-control-sm");
            builder.AddAttribute(518, "type", "number");
            builder.AddAttribute(519, "min", "0");
            builder.AddAttribute(520, "id", prefix + "-points");
            // The hunt points are clamped by Apply to zero or more.
            builder.AddAttribute(521, "value", BindConverter.FormatValue(boss.HuntPoints, CultureInfo.InvariantCulture));
            builder.AddAttribute(522, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => boss.HuntPoints = value, boss.HuntPoints, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(523, "\n");
            builder.OpenElement(524, "div");
            builder.AddAttribute(525, "class", "col-sm-3");
            builder.OpenElement(526, "label");
            builder.AddAttribute(527, "class", "form-label");
            builder.AddAttribute(528, "for", prefix + "-minpct");
            builder.AddContent(529, Properties.Resources.WorldBossesMinPercent);
            builder.CloseElement();
            builder.OpenElement(530, "input");
            builder.AddAttribute(531, "class", "form-control form-control-sm");
            builder.AddAttribute(532, "type", "number");
            builder.AddAttribute(533, "min", "0");
            builder.AddAttribute(534, "max", "100");
            builder.AddAttribute(535, "step", "0.1");
            builder.AddAttribute(536, "id", prefix + "-minpct");
            // The minimum share is a percentage bound as a double, with a step of 0.1. Apply
            // clamps it to 0 to 100.
            builder.AddAttribute(537, "value", BindConverter.FormatValue(boss.ParticipationMinimumPercent, CultureInfo.InvariantCulture));
            builder.AddAttribute(538, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => boss.ParticipationMinimumPercent = value, boss.ParticipationMinimumPercent, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(539, "\n");
            builder.OpenElement(540, "div");
            builder.AddAttribute(541, "class", "col-sm-2");
            builder.OpenElement(542, "label");
            builder.AddAttribute(543, "class", "form-label");
            builder.AddAttribute(544, "for", prefix + "-mindmg");
            builder.AddContent(545, Properties.Resources.WorldBossesMinDamage);
            builder.CloseElement();
            builder.OpenElement(546, "input");
            builder.AddAttribute(547, "class", "form-control form-control-sm");
            builder.AddAttribute(548, "type", "number");
            builder.AddAttribute(549, "min", "0");
            builder.AddAttribute(550, "id", prefix + "-mindmg");
            builder.AddAttribute(551, "value", BindConverter.FormatValue(boss.ParticipationMinimumDamage, CultureInfo.InvariantCulture));
            // The minimum damage is a long. Apply raises negative values to zero.
            builder.AddAttribute(552, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => boss.ParticipationMinimumDamage = value, boss.ParticipationMinimumDamage, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(553, "\n");
            builder.OpenElement(554, "div");
            builder.AddAttribute(555, "class", "col-sm-3");
            builder.OpenElement(556, "div");
            builder.AddAttribute(557, "class", "form-check");
            builder.OpenElement(558, "input");
            builder.AddAttribute(559, "class", "form-check-input");
            builder.AddAttribute(560, "type", "checkbox");
            builder.AddAttribute(561, "id", prefix + "-topalso");
            // This flag is stored on the definition. The page does not use it further.
            builder.AddAttribute(562, "checked", BindConverter.FormatValue(boss.TopAlsoGetParticipation));
            builder.AddAttribute(563, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => boss.TopAlsoGetParticipation = value, boss.TopAlsoGetParticipation));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(564, "label");
            builder.AddAttribute(565, "class", "form-check-label");
            builder.AddAttribute(566, "for", prefix + "-topalso");
            builder.AddContent(567, Properties.Resources.WorldBossesTopAlso);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(568, "\n");
            builder.OpenElement(569, "table");
            builder.AddAttribute(570, "class", "table table-sm align-middle mb-0");
            builder.OpenElement(571, "tbody");
            // The tier index lines up three lists: Tiers, row.Rewards (built in Tiers order by
            // BossRow) and the items list that SaveAsync passes to Apply. Reordering any one of
            // them alone would attach item text to the wrong tier.
            for (int tierIndex = 0; tierIndex < Tiers.Length; tierIndex++)
            {
                string tier = Tiers[tierIndex];
                builder.OpenElement(572, "tr");
                builder.AddAttribute(573, "data-tier", tier);
                builder.OpenElement(574, "th");
                builder.AddAttribute(575, "scope", "row");
                builder.AddAttribute(576, "style", "width: 10rem");
                builder.AddContent(577, TierCaption(tier));
                builder.CloseElement();
                builder.AddMarkupContent(578, "\n");
                builder.OpenElement(579, "td");
                builder.OpenComponent<RewardEditor>(580);
                // The editor gets the live reward object for this tier and the row's item text.
                // The text becomes items only when Apply parses it. Apply also clamps Zen and
                // Coins on the object that RewardOf returns for the same tier.
                builder.AddComponentParameter(581, "Reward", WorldBossEngine.RewardOf(boss, tier));
                builder.AddComponentParameter(582, "Row", row.Rewards[tierIndex]);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // This closes the container of all boss cards. The add button follows it, so new rows
        // appear above the button.
        builder.CloseElement();
        builder.AddMarkupContent(583, "\n");
        builder.OpenElement(584, "button");
        builder.AddAttribute(585, "title", Properties.Resources.PageHelpHintCreate);
        builder.AddAttribute(586, "type", "button");
        builder.AddAttribute(587, "class", "btn btn-outline-primary btn-sm mb-4");
        builder.AddAttribute(588, "id", "wb-add");
        // AddBoss is synchronous. Blazor renders once the click handler returns, which shows the
        // new card at the end of the list.
        builder.AddAttribute(589, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddBoss));
        builder.AddContent(590, Properties.Resources.WorldBossesAdd);
        builder.CloseElement();

        // Rankings
        builder.OpenElement(591, "h2");
        builder.AddAttribute(592, "class", "h4 mt-2");
        builder.AddContent(593, Properties.Resources.WorldBossesRankings);
        builder.CloseElement();
        builder.AddMarkupContent(594, "\n");
        builder.OpenElement(595, "p");
        builder.AddAttribute(596, "class", "text-muted");
        builder.AddContent(597, Properties.Resources.WorldBossesRankingsHint);
        builder.CloseElement();
        builder.AddMarkupContent(598, "\n");
        builder.OpenElement(599, "div");
        builder.AddAttribute(600, "class", "row g-3 mb-3");
        // Only the four ranked categories are looped over here. Castle siege has its own fields
        // and gets its own card after this loop.
        foreach (WeeklyCategory category in RankedCategories)
        {
            // The lambdas below capture this ranking object, so switches and point fields write
            // straight into the configuration copy.
            WeeklyRankingConfiguration ranking = configuration.Ranking(category);
            // The id is built from the lower-cased enum name, for example "rank-bosshunt", and
            // used as a prefix for the child ids.
            string rankId = "rank-" + category.ToString().ToLowerInvariant();
            builder.OpenElement(601, "div");
            builder.AddAttribute(602, "class", "col-lg-6");
            builder.OpenElement(603, "section");
            builder.AddAttribute(604, "class", "card h-100");
            builder.OpenElement(605, "div");
            builder.AddAttribute(606, "class", "card-body");
            builder.OpenElement(607, "h3");
            builder.AddAttribute(608, "class", "h6");
            builder.AddContent(609, CategoryCaption(category));
            builder.CloseElement();
            builder.AddMarkupContent(610, "\n");
            builder.OpenComponent<SourceHeader>(611);
            builder.AddComponentParameter(612, "Id", rankId);
            builder.AddComponentParameter(613, "Enabled", ranking.Enabled);
            builder.AddComponentParameter(614, "EnabledChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ranking.Enabled = value));
            builder.AddComponentParameter(615, "CoinType", ranking.CoinType);
            builder.AddComponentParameter(616, "CoinTypeChanged", EventCallback.Factory.Create<DataModel.Configuration.CashShopCoinType>(this, (DataModel.Configuration.CashShopCoinType value) => ranking.CoinType = value));
            builder.CloseComponent();
            builder.AddMarkupContent(617, "\n");
            builder.OpenElement(618, "label");
            builder.AddAttribute(619, "class", "form-label");
            builder.AddAttribute(620, "for", rankId + "-ranks");
            builder.AddContent(621, Properties.Resources.WorldBossesRanks);
            builder.CloseElement();
            builder.AddMarkupContent(622, "\n");
            builder.OpenElement(623, "input");
            builder.AddAttribute(624, "class", "form-control");
            builder.AddAttribute(625, "id", rankId + "-ranks");
            // The rank list is edited as text in _ranks, not in the ranking, because it needs
            // parsing. A null value becomes an empty string, and Apply turns the text back into
            // RankCoins entries on save.
            builder.AddAttribute(626, "value", _ranks[category]);
            builder.AddAttribute(627, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _ranks[category] = e.Value?.ToString() ?? string.Empty));
            builder.CloseElement();
            // The boss-hunt ranking has no finish or win points. The other three categories also
            // show those two fields.
            if (category != WeeklyCategory.BossHunt)
            {
                builder.OpenElement(628, "div");
                builder.AddAttribute(629, "class", "row g-2 mt-1");
                builder.OpenElement(630, "div");
                builder.AddAttribute(631, "class", "col-6");
                builder.OpenElement(632, "label");
                builder.AddAttribute(633, "class", "form-label");
                builder.AddAttribute(634, "for", rankId + "-finish");
                builder.AddContent(635, Properties.Resources.WorldBossesPointsFinish);
                builder.CloseElement();
                builder.OpenElement(636, "input");
                builder.AddAttribute(637, "class", "form-control");
                builder.AddAttribute(638, "type", "number");
                builder.AddAttribute(639, "min", "0");
                builder.AddAttribute(640, "id", rankId + "-finish");
                builder.AddAttribute(641, "value", BindConverter.FormatValue(ranking.PointsFinish, CultureInfo.InvariantCulture));
                builder.AddAttribute(642, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => ranking.PointsFinish = value, ranking.PointsFinish, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(643, "\n");
                builder.OpenElement(644, "div");
                builder.AddAttribute(645, "class", "col-6");
                builder.OpenElement(646, "label");
                builder.AddAttribute(647, "class", "form-label");
                builder.AddAttribute(648, "for", rankId + "-win");
                builder.AddContent(649, Properties.Resources.WorldBossesPointsWin);
                builder.CloseElement();
                builder.OpenElement(650, "input");
                builder.AddAttribute(651, "class", "form-control");
                builder.AddAttribute(652, "type", "number");
                builder.AddAttribute(653, "min", "0");
                builder.AddAttribute(654, "id", rankId + "-win");
                builder.AddAttribute(655, "value", BindConverter.FormatValue(ranking.PointsWin, CultureInfo.InvariantCulture));
                builder.AddAttribute(656, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => ranking.PointsWin = value, ranking.PointsWin, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // The castle siege card is built from configuration.CastleSiege and has a per-member
        // amount and a guild master bonus instead of a rank list.
        builder.OpenElement(657, "div");
        builder.AddAttribute(658, "class", "col-lg-6");
        builder.OpenElement(659, "section");
        builder.AddAttribute(660, "class", "card h-100");
        builder.OpenElement(661, "div");
        builder.AddAttribute(662, "class", "card-body");
        builder.OpenElement(663, "h3");
        builder.AddAttribute(664, "class", "h6");
        builder.AddContent(665, Properties.Resources.WorldBossesCastleSiege);
        builder.CloseElement();
        builder.AddMarkupContent(666, "\n");
        builder.OpenComponent<SourceHeader>(667);
        builder.AddComponentParameter(668, "Id", "rank-castlesiege");
        // SourceHeader reports changes through callbacks that write into CastleSiege. This is the
        // same pattern as the ranked cards above.
        builder.AddComponentParameter(669, "Enabled", configuration.CastleSiege.Enabled);
        builder.AddComponentParameter(670, "EnabledChanged", EventCallback.Factory.Create<bool>(this, (bool value) => configuration.CastleSiege.Enabled = value));
        builder.AddComponentParameter(671, "CoinType", configuration.CastleSiege.CoinType);
        builder.AddComponentParameter(672, "CoinTypeChanged", EventCallback.Factory.Create<DataModel.Configuration.CashShopCoinType>(this, (DataModel.Configuration.CashShopCoinType value) => configuration.CastleSiege.CoinType = value));
        builder.CloseComponent();
        builder.AddMarkupContent(673, "\n");
        builder.OpenElement(674, "div");
        builder.AddAttribute(675, "class", "row g-2");
        builder.OpenElement(676, "div");
        builder.AddAttribute(677, "class", "col-6");
        builder.OpenElement(678, "label");
        builder.AddAttribute(679, "class", "form-label");
        builder.AddAttribute(680, "for", "rank-castlesiege-coins");
        builder.AddContent(681, Properties.Resources.WorldBossesCoinsPerMember);
        builder.CloseElement();
        builder.OpenElement(682, "input");
        builder.AddAttribute(683, "class", "form-control");
        builder.AddAttribute(684, "type", "number");
        builder.AddAttribute(685, "min", "0");
        builder.AddAttribute(686, "id", "rank-castlesiege-coins");
        // Apply raises negative coins per member and negative bonuses to zero.
        builder.AddAttribute(687, "value", BindConverter.FormatValue(configuration.CastleSiege.CoinsPerMember, CultureInfo.InvariantCulture));
        builder.AddAttribute(688, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => configuration.CastleSiege.CoinsPerMember = value, configuration.CastleSiege.CoinsPerMember, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(689, "\n");
        builder.OpenElement(690, "div");
        builder.AddAttribute(691, "class", "col-6");
        builder.OpenElement(692, "label");
        builder.AddAttribute(693, "class", "form-label");
        builder.AddAttribute(694, "for", "rank-castlesiege-master");
        builder.AddContent(695, Properties.Resources.WorldBossesMasterBonus);
        builder.CloseElement();
        builder.OpenElement(696, "input");
        builder.AddAttribute(697, "class", "form-control");
        builder.AddAttribute(698, "type", "number");
        builder.AddAttribute(699, "min", "0");
        builder.AddAttribute(700, "id", "rank-castlesiege-master");
        builder.AddAttribute(701, "value", BindConverter.FormatValue(configuration.CastleSiege.GuildMasterBonus, CultureInfo.InvariantCulture));
        builder.AddAttribute(702, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => configuration.CastleSiege.GuildMasterBonus = value, configuration.CastleSiege.GuildMasterBonus, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Save and reload
        builder.OpenElement(703, "div");
        builder.AddAttribute(704, "class", "d-flex gap-2 mb-4");
        builder.OpenElement(705, "button");
        builder.AddAttribute(706, "title", Properties.Resources.PageHelpHintSave);
        builder.AddAttribute(707, "type", "button");
        builder.AddAttribute(708, "class", "btn btn-primary");
        builder.AddAttribute(709, "id", "wb-save");
        // Both buttons are disabled while _isSaving is set, which blocks a reload from replacing
        // the form during a save.
        builder.AddAttribute(710, "disabled", _isSaving);
        builder.AddAttribute(711, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(712, Properties.Resources.Save);
        builder.CloseElement();
        builder.AddMarkupContent(713, "\n");
        builder.OpenElement(714, "button");
        builder.AddAttribute(715, "title", Properties.Resources.PageHelpHintRefresh);
        builder.AddAttribute(716, "type", "button");
        builder.AddAttribute(717, "class", "btn btn-outline-secondary");
        builder.AddAttribute(718, "disabled", _isSaving);
        // Reload runs LoadAsync, which replaces _configuration, _rows and _ranks with fresh
        // copies. Any unsaved edits are lost.
        builder.AddAttribute(719, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddContent(720, Properties.Resources.WorldBossesReload);
        builder.CloseElement();
        builder.CloseElement();

        // Recent fights
        builder.OpenElement(721, "h2");
        builder.AddAttribute(722, "class", "h4");
        builder.AddContent(723, Properties.Resources.WorldBossesKills);
        builder.CloseElement();
        builder.AddMarkupContent(724, "\n");
        builder.OpenElement(725, "div");
        builder.AddAttribute(726, "id", "wb-kills");
        builder.AddAttribute(727, "class", "mb-5");
        // With no records the hint is shown, and the loop below renders nothing.
        if (_kills.Count == 0)
        {
            builder.OpenElement(728, "p");
            builder.AddAttribute(729, "class", "text-muted");
            builder.AddContent(730, Properties.Resources.WorldBossesNoKills);
            builder.CloseElement();
        }

        foreach (WorldBossKillRecord kill in _kills)
        {
            builder.OpenElement(731, "details");
            builder.AddAttribute(732, "class", "card mb-2 wb-kill");
            // Only the first record in the snapshot starts expanded. It is picked by reference
            // against the first list item.
            builder.AddAttribute(733, "open", ReferenceEquals(kill, _kills[0]));
            builder.OpenElement(734, "summary");
            builder.AddAttribute(735, "class", "card-header");
            builder.OpenElement(736, "strong");
            builder.AddContent(737, string.IsNullOrWhiteSpace(kill.NameEn) ? kill.BossId : kill.NameEn);
            builder.CloseElement();
            builder.AddMarkupContent(738, "\n — ");
            // The state is either killed or escaped, based on the Killed flag.
            builder.AddContent(739, kill.Killed ? Properties.Resources.WorldBossesKilled : Properties.Resources.WorldBossesEscaped);
            builder.AddContent(740, " ");
            // The end time is stored in UTC and shown in the configured zone through SydneyTime.
            builder.AddContent(741, SydneyTime(kill.EndedAtUtc));
            // The last-hit part is added only when the record has a value for it.
            if (kill.LastHit is { } lastHit)
            {
                builder.OpenElement(742, "span");
                builder.AddMarkupContent(743, " · ");
                builder.AddContent(744, Properties.Resources.WorldBossesLastHit);
                builder.AddContent(745, ": ");
                builder.AddContent(746, lastHit);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(747, "\n");
            builder.OpenElement(748, "div");
            builder.AddAttribute(749, "class", "card-body p-0");
            builder.OpenElement(750, "table");
            builder.AddAttribute(751, "class", "table table-sm mb-0");
            builder.OpenElement(752, "thead");
            builder.OpenElement(753, "tr");
            builder.OpenElement(754, "th");
            builder.AddContent(755, Properties.Resources.WorldBossesRank);
            builder.CloseElement();
            builder.OpenElement(756, "th");
            builder.AddContent(757, Properties.Resources.WorldBossesCharacter);
            builder.CloseElement();
            builder.OpenElement(758, "th");
            builder.AddAttribute(759, "class", "text-end");
            builder.AddContent(760, Properties.Resources.WorldBossesDamage);
            builder.CloseElement();
            builder.OpenElement(761, "th");
            builder.AddAttribute(762, "class", "text-end");
            builder.AddContent(763, Properties.Resources.WorldBossesShare);
            builder.CloseElement();
            builder.OpenElement(764, "th");
            builder.AddAttribute(765, "class", "text-end");
            builder.AddContent(766, Properties.Resources.WorldBossesPoints);
            builder.CloseElement();
            builder.OpenElement(767, "th");
            builder.AddContent(768, Properties.Resources.WorldBossesTiers);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(769, "\n");
            builder.OpenElement(770, "tbody");
            // Each record shows one table row per line, in the order the store holds them.
            foreach (WorldBossKillLine line in kill.Lines)
            {
                builder.OpenElement(771, "tr");
                builder.OpenElement(772, "td");
                builder.AddContent(773, line.Rank);
                builder.CloseElement();
                builder.AddMarkupContent(774, "\n");
                builder.OpenElement(775, "td");
                builder.AddContent(776, line.Name);
                // The party name, when present, is appended in parentheses after the character
                // name.
                builder.AddContent(777, line.Party is { } party ? " (" + party + ")" : string.Empty);
                builder.CloseElement();
                builder.AddMarkupContent(778, "\n");
                builder.OpenElement(779, "td");
                builder.AddAttribute(780, "class", "text-end");
                // Damage uses the current culture's group separators. The share uses at most two
                // decimals, so 12.345 becomes "12.35" and 50 becomes "50".
                builder.AddContent(781, line.Damage.ToString("N0"));
                builder.CloseElement();
                builder.AddMarkupContent(782, "\n");
                builder.OpenElement(783, "td");
                builder.AddAttribute(784, "class", "text-end");
                builder.AddContent(785, line.Share.ToString("0.##"));
                builder.AddContent(786, "%");
                builder.CloseElement();
                builder.AddMarkupContent(787, "\n");
                builder.OpenElement(788, "td");
                builder.AddAttribute(789, "class", "text-end");
                builder.AddContent(790, line.Points);
                builder.CloseElement();
                builder.AddMarkupContent(791, "\n");
                builder.OpenElement(792, "td");
                // Tier keys are turned into captions. Any key that TierCaption does not know gets
                // the last-hit caption.
                builder.AddContent(793, string.Join(", ", line.Tiers.Select(TierCaption)));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>Gets the caption of a ranking.</summary>
    private static string CategoryCaption(WeeklyCategory category)
        => category switch
        {
            WeeklyCategory.BossHunt => Properties.Resources.WorldBossesBossHunt,
            WeeklyCategory.BloodCastle => Properties.Resources.WorldBossesBloodCastle,
            WeeklyCategory.DevilSquare => Properties.Resources.WorldBossesDevilSquare,
            WeeklyCategory.ChaosCastle => Properties.Resources.WorldBossesChaosCastle,
            _ => Properties.Resources.WorldBossesCastleSiege,
        };

    /// <summary>Gets the caption of a tier.</summary>
    private static string TierCaption(string tier)
        => tier switch
        {
            "top1" => Properties.Resources.WorldBossesTop1,
            "top2" => Properties.Resources.WorldBossesTop2,
            "top3" => Properties.Resources.WorldBossesTop3,
            "top10" => Properties.Resources.WorldBossesTop10,
            "participation" => Properties.Resources.WorldBossesParticipation,
            _ => Properties.Resources.WorldBossesLastHit,
        };

    /// <summary>Gets the abbreviated caption of a day of the week.</summary>
    private static string DayCaption(DayOfWeek day)
        => CultureInfo.CurrentUICulture.DateTimeFormat.GetAbbreviatedDayName(day);

    /// <summary>Checks whether a "x,y; x,y" spot list parses.</summary>
    private static bool SpotsValid(string? text)
    {
        // A null text counts as empty. Spots are split on ';' or a newline, with blank pieces
        // dropped and the rest trimmed. For example, "10,20; 30 40" gives "10,20" and "30 40".
        string[] spots = (text ?? string.Empty).Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (string spot in spots)
        {
            // Within a spot, both commas and spaces separate the numbers, and empty pieces are
            // dropped. So "10, 20" still gives exactly two parts.
            string[] parts = spot.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A spot fails if it has anything other than two parts or if a part is not an integer
            // from 0 to 255. For example, "10,20,5" has three parts, and "300,1" is out of byte
            // range.
            if (parts.Length != 2
                || !byte.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out _)
                || !byte.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
            {
                return false;
            }
        }

        // An empty or whitespace-only list has no spots to reject, so it passes.
        return true;
    }

    /// <summary>Formats an instant in the configured time-zone, for display.</summary>
    private string SydneyTime(DateTime utc)
    {
        // The zone is taken from a MissionClock built from the configured time zone. This is the
        // same way NextSpawnText gets its zone.
        TimeZoneInfo zone = new MissionClock(_configuration?.TimeZone, 0).TimeZone;
        // SpecifyKind marks the stored value as UTC. ConvertTimeFromUtc throws for a value whose
        // Kind is Local. The result is formatted in the current UI culture as the day
        // abbreviation, the date and the 24-hour time.
        return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone)
            .ToString("ddd yyyy-MM-dd HH:mm", CultureInfo.CurrentUICulture);
    }

    /// <summary>"Alive until X" when the boss is up now, else the next spawn.</summary>
    private string NextSpawnText(WorldBossDefinition boss)
    {
        // The first alive entry whose BossId equals the definition's Id wins, compared as
        // case-sensitive strings.
        WorldBossAliveState? alive = _alive.FirstOrDefault(a => a.BossId == boss.Id);
        if (alive is not null)
        {
            // The alive text is filled in with the despawn time in the configured zone.
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesAliveNow, SydneyTime(alive.DespawnAtUtc));
        }

        TimeZoneInfo zone = new MissionClock(_configuration?.TimeZone, 0).TimeZone;
        // WorldBossSchedule.Next returns a nullable instant. "-" is shown when it finds no next
        // spawn.
        return WorldBossSchedule.Next(boss, zone, DateTime.UtcNow) is { } next ? SydneyTime(next) : "-";
    }

    /// <summary>Loads the configuration and the history.</summary>
    private async Task LoadAsync()
    {
        // Setting this flag makes a render that happens during the awaits below show the loading
        // text, for example when Reload is clicked.
        _isLoading = true;
        // Old save errors are cleared on every load, so they do not survive a reload or the reload
        // that follows a save.
        _errors.Clear();
        try
        {
            (bool exists, bool active, WorldBossesConfiguration? configuration) = await PlugInSettings
                .ReadStoredAsync<WorldBossesConfiguration>(PersistenceContextProvider, typeof(WorldBossesPlugIn), default).ConfigureAwait(true);
            // No stored entry: the form is hidden. The finally block still clears the loading
            // flag.
            if (!exists)
            {
                _configuration = null;
                return;
            }

            // The activation state comes from the same read as the configuration, so the switch
            // reflects what is stored.
            _isActive = active;
            // A stored entry without configuration data gets a default configuration so the form
            // still opens.
            WorldBossesConfiguration loaded = configuration ?? new WorldBossesConfiguration();
            // The JSON round trip builds a new object graph from the serialized public properties.
            // Edits in the form therefore change this copy and not the object that ReadStoredAsync
            // returned.
            loaded = JsonSerializer.Deserialize<WorldBossesConfiguration>(JsonSerializer.Serialize(loaded)) ?? new WorldBossesConfiguration();
            _configuration = loaded;
            _rows.Clear();
            // Each BossRow wraps the very definition objects in loaded.Bosses, so edits land in
            // the copy that SaveAsync later stores.
            _rows.AddRange(loaded.Bosses.Select(b => new BossRow(b)));
            _ranks.Clear();
            foreach (WeeklyCategory category in RankedCategories)
            {
                // Each rank list is turned into editable text with FormatPairs. Apply reads it
                // back with TryParsePairs.
                _ranks[category] = MissionConfigurationText.FormatPairs(
                    loaded.Ranking(category).Ranks.Select(r => (r.Rank, r.Coins)));
            }

            // The store is opened with the loaded file name. Both lists are copied while its lock
            // is held, so the snapshot reflects a single state of the store.
            WorldBossStore store = WorldBossStore.Open(loaded.FileName);
            lock (store.Lock)
            {
                _kills = store.Data.Kills.Take(10).ToList();
                _alive = store.Data.Alive.ToList();
            }
        }
        catch (Exception ex)
        {
            // On failure the error is logged and shown as a toast. The previous configuration,
            // rows and snapshots stay as they were.
            Logger.LogError(ex, "Error loading the world bosses configuration.");
            ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            // The flag is cleared in every case, including the early return for a missing entry.
            _isLoading = false;
        }
    }

    /// <summary>Adds a boss with a unique identifier.</summary>
    private void AddBoss()
    {
        // The search starts at the row count plus one and moves up until no row has that Id. For
        // example, with rows boss-1 and boss-3 the count is 2, boss-3 is taken, and the new row
        // gets boss-4.
        int number = _rows.Count + 1;
        while (_rows.Any(r => r.Boss.Id == $"boss-{number}"))
        {
            number++;
        }

        // The new definition defaults to a fixed time of 20:00. It becomes part of
        // configuration.Bosses only when Apply replaces that list on save.
        _rows.Add(new BossRow(new WorldBossDefinition { Id = $"boss-{number}", NameEn = "New boss", NameVi = "Boss mới", ScheduleKind = WorldBossScheduleKind.FixedTimes, FixedTimes = "20:00" }));
    }

    /// <summary>Removes a boss.</summary>
    private void RemoveBoss(BossRow row) => _rows.Remove(row);

    /// <summary>Toggles a day of the week of a boss.</summary>
    private void ToggleDay(WorldBossDefinition boss, DayOfWeek day, bool on)
    {
        // The days are collected into a set, so adding a day that is already present or removing
        // one that is absent changes nothing.
        HashSet<DayOfWeek> days = boss.Days.ToHashSet();
        if (on)
        {
            days.Add(day);
        }
        else
        {
            days.Remove(day);
        }

        // The list is rebuilt in Week order, so Days stays Monday-first and free of duplicates.
        // For example, [Friday] plus Monday gives [Monday, Friday].
        boss.Days = Week.Where(days.Contains).ToList();
    }

    /// <summary>Spawns a boss immediately, on every running game server.</summary>
    private async Task SpawnNowAsync(WorldBossDefinition boss)
    {
        try
        {
            // The registered manageable servers are fetched, with a missing registration treated
            // as an empty list. Only those that offer a game server context are kept, and their
            // contexts are passed on.
            var contexts = (ServiceProvider.GetService<IList<Interfaces.IManageableServer>>() ?? new List<Interfaces.IManageableServer>())
                .OfType<IGameServerContextProvider>().Select(s => s.Context).ToList();
            // The plug-in returns a short result string. The switch below maps it to a toast.
            string result = await WorldBossesPlugIn.SpawnNowAsync(contexts, boss.Id).ConfigureAwait(true);
            string name = string.IsNullOrWhiteSpace(boss.NameEn) ? boss.Id : boss.NameEn;
            // "Ok", "Alive" and "Failed" each get their own message. Any other result gets the
            // no-server message.
            switch (result)
            {
                case "Ok":
                    ToastService.ShowSuccess(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesSpawned, name));
                    break;
                case "Alive":
                    ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesSpawnAlive, name));
                    break;
                case "Failed":
                    ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesSpawnFailed, name));
                    break;
                default:
                    ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesSpawnNoServer, name));
                    break;
            }

            // Every result is logged with the boss Id, including the ones that ended in an error
            // toast.
            Logger.LogInformation("Spawn now of the world boss {Boss}: {Result}.", boss.Id, result);
            // The reload refreshes _alive so the card shows the boss as up. It also replaces the
            // form with the stored version, so unsaved edits are lost after a spawn.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error spawning the world boss {Boss}.", boss.Id);
            // Exceptions from the lookup, the spawn or the reload are caught here. They are logged
            // and shown as a toast instead of failing the page.
            ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
    }

    /// <summary>Copies the form into the configuration; returns the list of validation errors.</summary>
    internal static List<string> Apply(
        WorldBossesConfiguration configuration,
        IReadOnlyList<(WorldBossDefinition Boss, IReadOnlyList<string> Items)> bosses,
        IReadOnlyDictionary<WeeklyCategory, string> ranks)
    {
        // All errors are collected instead of stopping at the first. The configuration and each
        // boss are changed in place even when errors are found, so trimmed ids, normalised times
        // and clamped numbers stay in the form.
        var errors = new List<string>();
        // Ids are compared case-sensitively, so "Boss" and "boss" count as different.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        foreach ((WorldBossDefinition boss, IReadOnlyList<string> items) in bosses)
        {
            // The trimmed Id is written back before it is checked, so leading or trailing spaces
            // never reach storage.
            boss.Id = boss.Id.Trim();
            // An Id must be 1 to 40 letters, digits, underscores or hyphens. "boss-1" passes and
            // "boss 1" fails. Invalid Ids are not added to the set, so the duplicate check only
            // compares valid ones.
            if (!Regex.IsMatch(boss.Id, "^[A-Za-z0-9_-]{1,40}$"))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorId, boss.Id));
            }
            else if (!ids.Add(boss.Id))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorDuplicateId, boss.Id));
            }

            // Only the field for the chosen kind is checked. The other field keeps whatever text
            // it had.
            string source = boss.ScheduleKind == WorldBossScheduleKind.FixedTimes ? boss.FixedTimes : boss.StartTime;
            // The times fail when they do not parse, when they give no time at all, or in hourly
            // mode when they give anything other than one time. For example, a start text with two
            // times fails in hourly mode.
            if (!WorldBossSchedule.TryParseTimes(source, out List<TimeOnly> times)
                || times.Count == 0
                || (boss.ScheduleKind == WorldBossScheduleKind.EveryHours && times.Count != 1))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorTimes, boss.Id));
            }
            else if (boss.ScheduleKind == WorldBossScheduleKind.FixedTimes)
            {
                // When the times parse, the text is replaced by its normalised form.
                boss.FixedTimes = WorldBossSchedule.FormatTimes(times);
            }
            else
            {
                boss.StartTime = WorldBossSchedule.FormatTimes(times);
            }

            // Spot lists are checked with SpotsValid. A blank list passes.
            if (!SpotsValid(boss.SpawnSpots))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorSpots, boss.Id));
            }

            // Each tier is handled by index. A missing item text is treated as empty, and RewardOf
            // returns the reward object of that tier, which is changed in place.
            for (int i = 0; i < Tiers.Length; i++)
            {
                MissionReward reward = WorldBossEngine.RewardOf(boss, Tiers[i]);
                // When the text does not parse, the previous items are kept and an error is added.
                // The error text only names the boss, so one boss can report the same message up
                // to once per tier.
                if (MissionConfigurationText.TryParseItems(i < items.Count ? items[i] : string.Empty, out List<MissionItemReward> parsed))
                {
                    reward.Items = parsed;
                }
                else
                {
                    errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorItems, boss.Id));
                }

                // Negative Zen and coin amounts are raised to zero without an error.
                reward.Zen = Math.Max(0, reward.Zen);
                reward.Coins = Math.Max(0, reward.Coins);
            }

            // These limits are applied silently, without adding errors. For example, EveryHours 0
            // becomes 1 and AnnounceMinutesBefore 300 becomes 240.
            boss.EveryHours = Math.Clamp(boss.EveryHours, 1, 24);
            boss.DespawnMinutes = Math.Clamp(boss.DespawnMinutes, 1, 1440);
            boss.AnnounceMinutesBefore = Math.Clamp(boss.AnnounceMinutesBefore, 0, 240);
            boss.GameServerId = Math.Clamp(boss.GameServerId, -1, 255);
            boss.HuntPoints = Math.Max(0, boss.HuntPoints);
            boss.ParticipationMinimumPercent = Math.Clamp(boss.ParticipationMinimumPercent, 0, 100);
            boss.ParticipationMinimumDamage = Math.Max(0, boss.ParticipationMinimumDamage);
        }

        // The boss list is replaced by the rows in their current order. Removed rows are dropped
        // and added ones included, even when errors were found.
        configuration.Bosses = bosses.Select(b => b.Boss).ToList();
        foreach (WeeklyCategory category in RankedCategories)
        {
            WeeklyRankingConfiguration ranking = configuration.Ranking(category);
            // A category with no text is parsed as an empty string.
            if (MissionConfigurationText.TryParsePairs(ranks.TryGetValue(category, out string? text) ? text : string.Empty, 10, out List<(int Rank, int Value)> parsed))
            {
                // On success the whole rank list is replaced. On failure the old list stays and an
                // error naming the category is added.
                ranking.Ranks = parsed.Select(p => new RankCoins { Rank = p.Rank, Coins = p.Value }).ToList();
            }
            else
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorldBossesErrorRanks, CategoryCaption(category)));
            }

            // Negative finish and win points are raised to zero. This is done for all four
            // categories, although only three of them show these fields.
            ranking.PointsFinish = Math.Max(0, ranking.PointsFinish);
            ranking.PointsWin = Math.Max(0, ranking.PointsWin);
        }

        // Negative castle siege amounts are raised to zero.
        configuration.CastleSiege.CoinsPerMember = Math.Max(0, configuration.CastleSiege.CoinsPerMember);
        configuration.CastleSiege.GuildMasterBonus = Math.Max(0, configuration.CastleSiege.GuildMasterBonus);
        // A blank time zone is replaced with the literal "Australia/Sydney" before saving.
        if (string.IsNullOrWhiteSpace(configuration.TimeZone))
        {
            configuration.TimeZone = "Australia/Sydney";
        }

        // An empty list means the configuration is ready to send.
        return errors;
    }

    /// <summary>Validates and saves the configuration; reloads the canonical one.</summary>
    private async Task SaveAsync()
    {
        // Before a successful load there is nothing to validate or send.
        WorldBossesConfiguration? configuration = _configuration;
        if (configuration is null)
        {
            return;
        }

        _errors.Clear();
        // Each row is projected to its definition and the item texts of its rewards in Tiers
        // order. The rank texts are passed as they are.
        _errors.AddRange(Apply(
            configuration,
            _rows.Select(r => (r.Boss, (IReadOnlyList<string>)r.Rewards.Select(t => t.ItemsText).ToList())).ToList(),
            _ranks));
        // Any validation error stops the save before anything is sent. The next render lists the
        // messages.
        if (_errors.Count > 0)
        {
            return;
        }

        // Validation runs before this flag is set, so the buttons stay enabled while errors are
        // reported.
        _isSaving = true;
        try
        {
            // The configuration is wrapped in a PlugInConfiguration to get its serialized custom
            // text. "{}" is used when that text is null.
            PlugInConfiguration pluginConfiguration = new();
            pluginConfiguration.SetConfiguration(configuration);
            string sent = pluginConfiguration.CustomConfiguration ?? "{}";
            Type plugin = typeof(WorldBossesPlugIn);
            // The first call, with false and no token, is a preview. The second call, with true
            // and the token from the preview, runs only when the preview returned a
            // confirmationToken.
            var preview = await PluginOperations.ReplaceFromPanelAsync(plugin.GUID, configuration, sent, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            if (preview["confirmationToken"]?.GetValue<string>() is { } token)
            {
                await PluginOperations.ReplaceFromPanelAsync(plugin.GUID, configuration, sent, true, token, cancellationToken: default).ConfigureAwait(true);
            }

            (bool _, bool activeNow, WorldBossesConfiguration? _) = await PlugInSettings
                .ReadStoredAsync<WorldBossesConfiguration>(PersistenceContextProvider, typeof(WorldBossesPlugIn), default).ConfigureAwait(true);
            // The active state is read again after the replace, and the activation is changed only
            // when it differs from the switch.
            if (activeNow != _isActive)
            {
                // The activation uses the same preview-then-confirm pair as the replace.
                var toggled = await PluginOperations.SetActiveAsync(plugin.GUID, _isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
                if (toggled["confirmationToken"]?.GetValue<string>() is { } toggleToken)
                {
                    await PluginOperations.SetActiveAsync(plugin.GUID, _isActive, true, toggleToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            // The log records the number of bosses saved and the active state requested.
            Logger.LogInformation("Saved the world bosses configuration: {Count} bosses, active: {Active}.", configuration.Bosses.Count, _isActive);
            // The reload replaces the form with the stored version, and the success toast follows
            // it. A failing reload shows its own error toast and still leaves the success toast to
            // appear.
            await LoadAsync().ConfigureAwait(true);
            ToastService.ShowSuccess(Properties.Resources.WorldBossesSaved);
        }
        catch (AdminOperationException ex)
        {
            // A failed admin operation shows only its message and is not logged. Other exceptions
            // are logged below.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving the world bosses configuration.");
            ToastService.ShowError(string.Format(CultureInfo.CurrentCulture, Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            // The flag is cleared on every path, so the buttons are enabled again after a failure.
            _isSaving = false;
        }
    }

    /// <summary>One row of the boss table: the definition and its rewards as text.</summary>
    private sealed class BossRow
    {
        /// <param name="boss">The definition the row edits in place.</param>
        public BossRow(WorldBossDefinition boss)
        {
            // The row keeps the definition itself, not a copy. Edits through Boss change the
            // object inside the configuration's boss list.
            Boss = boss;
            // One text entry is built per tier in Tiers order, starting from the current items
            // formatted by FormatItems. The rendering loop and Apply both rely on this order.
            Rewards = Tiers.Select(t => new MissionRewardText { ItemsText = MissionConfigurationText.FormatItems(WorldBossEngine.RewardOf(boss, t).Items) }).ToList();
        }

        /// <summary>Gets the definition the row edits.</summary>
        public WorldBossDefinition Boss { get; }

        /// <summary>Gets the rewards, in Tiers order.</summary>
        public List<MissionRewardText> Rewards { get; }
    }
}
