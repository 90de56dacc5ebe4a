/*
 * Lets an administrator edit, store and inspect the periodical top races and see their current and
 * past results. LoadAsync reads the stored plug-in configuration and makes two separate JSON
 * copies of it. The first is edited through the form: its races are wrapped in RaceRow and
 * PrizeRow objects, which hold prize items as text. The second feeds a TopRaceEngine that reads
 * the result store for the standings and history sections, so unsaved edits never change what
 * those sections show. SaveAsync gathers the rows, lets Apply normalise and validate them into the
 * edited copy, and stores the copy in two steps (preview, then confirmed with a token). It does
 * the same for the active flag when that changed, then reloads everything. BuildRenderTree builds
 * the markup by hand, and each helper it calls runs inside its own region.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Admin page for the periodical contests: the races, the displayed texts, the current
/// standings and the permanent history.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/top-races")]
public class TopRaces : ComponentBase
{
    /// <summary>
    /// Anchored, so the whole id must be 1 to 40 letters, digits, underscores or hyphens: "race-1"
    /// matches, while "race 1" (space) and the empty string do not.
    /// </summary>
    private static readonly Regex IdPattern = new("^[A-Za-z0-9_-]{1,40}$", RegexOptions.Compiled);

    /// <summary>
    /// One row per race in display order. Each row wraps the same definition object held by
    /// _configuration.Races, so form edits land directly in the edited copy. The list is rebuilt on
    /// every successful load of an installed plug-in.
    /// </summary>
    private readonly List<RaceRow> _races = new();
    /// <summary>
    /// Messages from the last Apply, shown in the red alert above the form; cleared at the start of
    /// both loading and saving.
    /// </summary>
    private readonly List<string> _errors = new();

    /// <summary>
    /// The editable copy of the stored configuration; null means the plug-in is not installed,
    /// which the page shows as a warning and SaveAsync treats as nothing to save.
    /// </summary>
    private TopRacesConfiguration? _configuration;
    /// <summary>
    /// Built from a second, independent copy of the configuration, so standings and history follow
    /// the stored settings and not unsaved form edits; null until a load of an installed plug-in
    /// succeeds.
    /// </summary>
    private TopRaceEngine? _engine;
    /// <summary>
    /// The activation flag lives outside the configuration object: it is edited by the first switch
    /// and compared with the stored flag on save, and only a difference triggers SetActiveAsync.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// True while SaveAsync runs; it disables the save and reload buttons so a second click cannot
    /// start an overlapping save or reload.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Starts true so the first render shows the loading text until OnInitializedAsync has finished
    /// LoadAsync.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Used to read the stored plug-in settings, on load and again after a replace to learn the
    /// stored active flag.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>
    /// Performs the write calls in SaveAsync: each is first made without confirmation, returning a
    /// JSON preview that may carry a confirmationToken for the second, confirmed call.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    /// <summary>
    /// Shows the success and error messages of loading and saving.
    /// </summary>
    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<TopRaces> Logger { get; set; } = null!;

    /// <summary>
    /// Gets a value indicating whether the page is shown in Vietnamese.
    /// </summary>
    private bool IsVietnamese => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>
    /// Copies the edited races into the configuration and validates them.
    /// </summary>
    /// <returns>The problems, empty when the configuration may be saved.</returns>
    internal static List<string> Apply(
        TopRacesConfiguration configuration,
        IReadOnlyList<(TopRaceDefinition Race, IReadOnlyList<(TopRacePrize Prize, string Items)> Prizes)> races)
    {
        // Problems are collected rather than thrown, so every race and prize is checked and all
        // messages can be shown at once.
        var errors = new List<string>();
        // Ordinal comparison, so "Race-1" and "race-1" count as different ids.
        var seen = new HashSet<string>(StringComparer.Ordinal);
        // The zone is resolved once from the configured TimeZone text through MissionClock and
        // used to compare custom start and end times in UTC.
        var zone = new MissionClock(configuration.TimeZone).TimeZone;

        // Each race and prize is changed in place; since the rows hold these same objects, the
        // normalised values also show in the form, whether or not the save then goes ahead.
        foreach ((var race, var prizes) in races)
        {
            // Trimming and turning null into the empty string means the checks below never see
            // null: " race-1 " becomes "race-1".
            race.Id = race.Id?.Trim() ?? string.Empty;
            race.TitleEn = race.TitleEn?.Trim() ?? string.Empty;
            race.TitleVi = race.TitleVi?.Trim() ?? string.Empty;
            // The label used in messages, "?" when the id is empty so the message still names
            // something.
            var name = race.Id.Length > 0 ? race.Id : "?";

            // The duplicate check runs only for a valid id, so a bad id gives one message, not
            // two. The first race with an id is accepted and each later one with the same id is
            // flagged.
            if (!IdPattern.IsMatch(race.Id))
                errors.Add(string.Format(Resources.TopRacesErrorId, name));
            else if (!seen.Add(race.Id))
                errors.Add(string.Format(Resources.TopRacesErrorDuplicateId, race.Id));
            // Only the English title is required; an empty Vietnamese title is allowed.
            if (race.TitleEn.Length == 0)
                errors.Add(string.Format(Resources.TopRacesErrorTitle, name));

            // Only a custom period carries its own start and end; for the other periods Start and
            // End are neither checked nor rewritten.
            if (race.Period == TopRacePeriod.Custom)
            {
                // A null result from parsing is treated as an unreadable date, and the same
                // message covers unreadable, equal or reversed times.
                var start = TopRaceEngine.ParseLocal(race.Start);
                var end = TopRaceEngine.ParseLocal(race.End);
                // Both ends are converted with the same zone and the end must be strictly later,
                // so a race whose start and end are the same minute is rejected.
                if (start is null || end is null ||
                    TopRaceEngine.LocalToUtc(end.Value, zone) <= TopRaceEngine.LocalToUtc(start.Value, zone))
                    errors.Add(string.Format(Resources.TopRacesErrorDates, name));
                else
                {
                    // Valid times are written back in the fixed invariant form "yyyy-MM-dd HH:mm",
                    // so differently spelled input is stored in one shape; invalid input is left
                    // as typed.
                    race.Start = start.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    race.End = end.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                }
            }

            // A minimum of 0 or below becomes 1.
            race.Minimum = Math.Max(1, race.Minimum);

            // Ranks taken within this race only; bands of different races never collide with each
            // other.
            var taken = new HashSet<int>();
            foreach ((var prize, var items) in prizes)
            {
                // A band typed backwards is narrowed to its start: from 5 to 3 becomes 5 to 5, and
                // any message below shows the corrected band.
                prize.RankTo = Math.Max(prize.RankTo, prize.RankFrom);

                // A rank band must be 1-100 and not collide with another one.
                if (prize.RankFrom < 1 || prize.RankTo > 100 ||
                    Enumerable.Range(prize.RankFrom, Math.Max(0, Math.Min(prize.RankTo, 100) -
                        prize.RankFrom + 1)).Any(rank => !taken.Add(rank)))
                {
                    // The Range count is clamped to at least 0 and at most rank 100, so
                    // Enumerable.Range never gets a negative count. The || checks stop before
                    // Range when a band is out of bounds, so such a band marks no ranks. Example:
                    // bands 1-3 then 3-5; rank 3 is already taken, Add returns false, and the
                    // second band is reported. Any stops at that first clash, so ranks 4 and 5
                    // stay free.
                    errors.Add(string.Format(Resources.TopRacesErrorRanks, name, prize.RankFrom, prize.RankTo));
                }

                // On success the parsed items replace the prize's items; on failure the prize
                // keeps its previous items and the message names the race and band.
                if (MissionConfigurationText.TryParseItems(items, out var rewards))
                    prize.Items = rewards;
                else
                    errors.Add(string.Format(Resources.MissionsErrorItems, $"{name} {prize.RankFrom}-{prize.RankTo}"));
                // Negative coin and zen amounts are raised to 0.
                prize.Coins = Math.Max(0, prize.Coins);
                prize.Zen = Math.Max(0, prize.Zen);
            }
            // Prizes are written back from the given pairs sorted by RankFrom, so prize rows
            // removed in the form drop out here and new ones are added.
            race.Prizes = prizes.Select(p => p.Prize).OrderBy(p => p.RankFrom).ToList();
        }

        // The race list is replaced by the given races in the given order, so removed races drop
        // out. This happens even when errors were found; the caller decides whether to store.
        configuration.Races = races.Select(r => r.Race).ToList();
        // History length is kept between 1 and 500: 0 becomes 1 and 900 becomes 500.
        configuration.HistoryKept = Math.Clamp(configuration.HistoryKept, 1, 500);
        return errors;
    }

    /// <summary>
    /// The caption of a race kind in a language.
    /// </summary>
    internal static string KindCaption(TopRaceKind kind) => kind switch
    {
        TopRaceKind.ResetsGained => Resources.TopRacesKindResetsGained,
        TopRaceKind.LevelsGained => Resources.TopRacesKindLevelsGained,
        TopRaceKind.LevelReached => Resources.TopRacesKindLevelReached,
        TopRaceKind.BossHuntPoints => Resources.TopRacesKindBossHuntPoints,
        TopRaceKind.PkKills => Resources.TopRacesKindPkKills,
        TopRaceKind.EventWins => Resources.TopRacesKindEventWins,
        TopRaceKind.GuildPoints => Resources.TopRacesKindGuildPoints,
        TopRaceKind.MonsterKills => Resources.TopRacesKindMonsterKills,
        _ => Resources.TopRacesKindOnlineMinutes,
    };

    /// <summary>
    /// The caption of an event in a language.
    /// </summary>
    internal static string EventCaption(TopRaceEvent value) => value switch
    {
        TopRaceEvent.BloodCastle => Resources.TopRacesEventBloodCastle,
        TopRaceEvent.DevilSquare => Resources.TopRacesEventDevilSquare,
        TopRaceEvent.ChaosCastle => Resources.TopRacesEventChaosCastle,
        _ => Resources.TopRacesEventAny,
    };

    /// <summary>
    /// The caption of a scope in a language.
    /// </summary>
    internal static string ScopeCaption(TopRaceScope value) => value switch
    {
        TopRaceScope.OneClass => Resources.TopRacesScopeOneClass,
        TopRaceScope.PerClass => Resources.TopRacesScopePerClass,
        _ => Resources.TopRacesScopeAll,
    };

    /// <summary>
    /// The caption of a period in a language.
    /// </summary>
    internal static string PeriodCaption(TopRacePeriod value) => value switch
    {
        TopRacePeriod.Daily => Resources.TopRacesPeriodDaily,
        TopRacePeriod.Weekly => Resources.TopRacesPeriodWeekly,
        TopRacePeriod.Monthly => Resources.TopRacesPeriodMonthly,
        _ => Resources.TopRacesPeriodCustom,
    };

    /// <summary>
    /// The caption of a class in a language.
    /// </summary>
    internal static string ClassCaption(TopRaceClass value) => value switch
    {
        TopRaceClass.DarkWizard => Resources.TopRacesClassDarkWizard,
        TopRaceClass.DarkKnight => Resources.TopRacesClassDarkKnight,
        TopRaceClass.FairyElf => Resources.TopRacesClassFairyElf,
        TopRaceClass.MagicGladiator => Resources.TopRacesClassMagicGladiator,
        TopRaceClass.DarkLord => Resources.TopRacesClassDarkLord,
        TopRaceClass.Summoner => Resources.TopRacesClassSummoner,
        _ => Resources.TopRacesClassRageFighter,
    };

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Loading completes before the component's first full render; until then _isLoading keeps
        // the page on the loading text.
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Formats a point in time in the time zone of the races.
    /// </summary>
    private static string Sydney(DateTime utc, TopRaceEngine engine)
    {
        // SpecifyKind marks the value as UTC whatever kind it came with, since ConvertTimeFromUtc
        // rejects a value marked Local. The engine's clock zone is used, so times show in the zone
        // of the stored configuration, not of unsaved edits.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), engine.Clock.TimeZone);
        // Day and month names and order follow the current UI culture.
        return local.ToString("ddd d MMM yyyy HH:mm", CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// Describes the prize of a finished line, "-" when it got none.
    /// </summary>
    private static string PrizeText(TopRaceLine line)
    {
        // Lines without a prize show "-".
        if (!line.Prized)
            return "-";

        // Each non-empty part is added and the parts are joined with ", ". Example: 1500 coins and
        // 2000000 zen give "1,500 <coin caption>, 2,000,000 zen", with grouping per the current
        // culture. A prized line with nothing set gives an empty string.
        var parts = new List<string>();
        if (line.Coins > 0)
            parts.Add($"{line.Coins:N0} {CashShopCoinCaption.Get(line.CoinType)}");
        if (line.Zen > 0)
            parts.Add($"{line.Zen:N0} zen");
        if (line.Items.Count > 0)
            parts.Add(MissionConfigurationText.FormatItems(line.Items));
        return string.Join(", ", parts);
    }

    /// <summary>
    /// Adds a prize for the rank after the highest one, 10 Coins as a starting point.
    /// </summary>
    private static void AddPrize(RaceRow row)
    {
        // The next rank follows the highest end of any band; Max of both ends covers bands typed
        // backwards and not yet normalised. Bands 1-1 and 2-5 give 6; no prizes give 1. A result
        // above 100 is allowed here and reported by Apply on save.
        var rank = row.Prizes.Count == 0
            ? 1
            : row.Prizes.Max(p => Math.Max(p.Prize.RankFrom, p.Prize.RankTo)) + 1;
        // A single-rank band worth 10 coins, with every other field at its default.
        row.Prizes.Add(new PrizeRow(new TopRacePrize { RankFrom = rank, RankTo = rank, Coins = 10 }));
    }

    /// <summary>
    /// Picks the Vietnamese title when the page is shown in Vietnamese and one is set.
    /// </summary>
    private string Title(string en, string vi) =>
        !IsVietnamese || string.IsNullOrWhiteSpace(vi) ? en : vi;

    /// <summary>
    /// Reads the stored configuration and the result store.
    /// </summary>
    private async Task LoadAsync()
    {
        // Set first so a render during the await shows the loading text; old errors are cleared so
        // they don't outlive a reload.
        _isLoading = true;
        _errors.Clear();

        // ReadStoredAsync yields whether the plug-in is installed, whether it is active and its
        // stored configuration.
        try
        {
            (var installed, var isActive, var configuration) =
                await PlugInSettings.ReadStoredAsync<TopRacesConfiguration>(
                    PersistenceContextProvider, typeof(TopRacesPlugIn), default);

            // When not installed, the page shows the warning; _races and _engine are left
            // untouched.
            if (!installed)
            {
                _configuration = null;
                return;
            }

            _isActive = isActive;
            // A JSON round trip gives a deep copy, so form edits never change the object returned
            // by the store read; a missing configuration becomes the defaults.
            _configuration = JsonSerializer.Deserialize<TopRacesConfiguration>(
                                 JsonSerializer.Serialize(configuration ?? new TopRacesConfiguration()))
                             ?? new TopRacesConfiguration();
            // The rows are rebuilt from the copy, and their definitions are the copy's own
            // objects, which is how edits reach _configuration.
            _races.Clear();
            _races.AddRange(_configuration.Races.Select(r => new RaceRow(r)));

            // A second round trip from the edited copy, taken before any edit, so the engine never
            // shares objects with the form.
            var engine = JsonSerializer.Deserialize<TopRacesConfiguration>(JsonSerializer.Serialize(_configuration))
                         ?? new TopRacesConfiguration();
            // The result store is opened from the file name in that copy; a changed file name
            // takes effect only after a save and reload.
            _engine = new TopRaceEngine(engine, TopRaceStore.Open(engine.FileName));
        }
        catch (Exception ex)
        {
            // Any failure is logged and shown; fields set before the failure keep their new
            // values, and finally still clears the loading flag.
            Logger.LogError(ex, "Error loading the top races configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            // Cleared on every path, including the early return for an uninstalled plug-in, so the
            // page never stays on the loading text.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Adds a race: a weekly one, the kind everyone knows, a first prize of 100 Coins as a
    /// starting point.
    /// </summary>
    private void AddRace()
    {
        // Numbering starts at count + 1 and moves up past taken ids. Races "race-1" and "race-3":
        // count 2 gives 3, which is taken, so the new id is "race-4".
        var number = _races.Count + 1;
        while (_races.Any(r => r.Race.Id == $"race-{number}"))
            number++;
        // A weekly race counting resets gained, with titles built from the same number and one
        // prize of 100 coins for rank 1.
        _races.Add(new RaceRow(new TopRaceDefinition
        {
            Id = $"race-{number}",
            TitleEn = $"Top race {number}",
            TitleVi = $"Đua top {number}",
            Kind = TopRaceKind.ResetsGained,
            Period = TopRacePeriod.Weekly,
            Prizes = new List<TopRacePrize>
            {
                new TopRacePrize { RankFrom = 1, RankTo = 1, Coins = 100 },
            },
        }));
    }

    /// <summary>
    /// Removes one race.
    /// </summary>
    private void RemoveRace(RaceRow row) => _races.Remove(row);

    /// <summary>
    /// Validates the races and stores the configuration, with both confirmation steps.
    /// </summary>
    private async Task SaveAsync()
    {
        // Nothing is stored when the plug-in is not installed.
        if (_configuration is null)
            return;

        // Errors are cleared so only this attempt's messages are shown.
        _errors.Clear();
        // Each row becomes its definition plus pairs of prize and item text as currently typed, so
        // items are parsed only now, by Apply.
        var races = _races.Select(r => (r.Race, (IReadOnlyList<(TopRacePrize Prize, string Items)>)
            r.Prizes.Select(p => (p.Prize, p.Items.ItemsText)).ToList())).ToList();
        // Apply normalises _configuration in place; on any error the method stops here, nothing is
        // stored, and the messages render above the form.
        _errors.AddRange(Apply(_configuration, races));
        if (_errors.Count > 0)
            return;

        // Set before the first await so the buttons are disabled for the whole store sequence.
        _isSaving = true;
        try
        {
            // The carrier is used only to turn the configuration into its custom JSON text, with
            // "{}" when that comes back null.
            var carrier = new PlugInConfiguration();
            carrier.SetConfiguration(_configuration);
            var configurationJson = carrier.CustomConfiguration ?? "{}";

            // The plug-in is identified by the GUID of its type in both write calls.
            var id = typeof(TopRacesPlugIn).GUID;
            // The first call, unconfirmed and without a token, returns a preview.
            var preview = await PluginOperations.ReplaceFromPanelAsync(
                id, _configuration, configurationJson, false, null, cancellationToken: default);
            // Only when the preview carries a token is the confirmed second call made with it;
            // without a token no second call follows.
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await PluginOperations.ReplaceFromPanelAsync(id, _configuration, configurationJson, true, token, cancellationToken: default);

            // The stored state is read again after the replace to find the active flag it now
            // holds.
            var currentState = await PlugInSettings.ReadStoredAsync<TopRacesConfiguration>(
                PersistenceContextProvider, typeof(TopRacesPlugIn), default);
            // Item2 is the stored active flag; the two-step activation runs only when it differs
            // from the switch, with the same preview-then-confirm order as the replace.
            if (currentState.Item2 != _isActive)
            {
                preview = await PluginOperations.SetActiveAsync(id, _isActive, false, confirmationToken: null, cancellationToken: default);
                token = preview["confirmationToken"]?.GetValue<string>();
                if (token is not null)
                    await PluginOperations.SetActiveAsync(id, _isActive, true, token, cancellationToken: default);
            }

            // Logged only after both steps returned without throwing.
            Logger.LogInformation("Saved the top races configuration: {Races} races, active: {Active}.",
                _configuration.Races.Count, _isActive);
            ToastService.ShowSuccess(Resources.TopRacesSaved);
            // Reloading rebuilds the rows, the edited copy and the engine from what was stored, so
            // the page shows the stored state.
            await LoadAsync();
        }
        catch (AdminOperationException ex)
        {
            // Errors from the write operations are shown as they are, without logging.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            // Any other failure is logged and shown; the form keeps its edits so the administrator
            // can try again.
            Logger.LogError(ex, "Error saving the top races configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            // Cleared on every path so the buttons come back.
            _isSaving = false;
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers here are fixed per call site so the renderer can match frames between
        // renders. Loops reuse the same numbers, and helpers run inside regions with their own
        // numbering.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, Resources.TopRacesPage);
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", Resources.TopRacesPage);
        builder.CloseComponent();

        builder.OpenElement(7, "h1");
        builder.AddContent(8, Resources.TopRacesPage);
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextTopRaces);
        builder.CloseComponent();

        builder.OpenElement(11, "p");
        builder.AddAttribute(12, "class", "text-muted");
        builder.AddContent(13, Resources.TopRacesPageDescription);
        builder.CloseElement();

        // While loading only the title, heading and description render; the rest waits for
        // LoadAsync.
        if (_isLoading)
        {
            builder.OpenElement(14, "p");
            builder.AddContent(15, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // A local copy of the field for the null check and for the closures that helpers create.
        var configuration = _configuration;
        if (configuration is null)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "alert alert-warning");
            builder.AddAttribute(18, "role", "status");
            builder.AddContent(19, Resources.TopRacesNotInstalled);
            builder.CloseElement();
            return;
        }

        // Validation messages from the last save attempt, as a list inside one alert.
        if (_errors.Count > 0)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "alert alert-danger");
            builder.AddAttribute(22, "role", "alert");
            builder.AddAttribute(23, "id", "top-races-errors");
            builder.OpenElement(24, "ul");
            builder.AddAttribute(25, "class", "mb-0");
            foreach (var error in _errors)
            {
                builder.OpenElement(26, "li");
                builder.AddContent(27, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // A region lets BuildGeneral number its frames from 0 without clashing with the numbers
        // used here.
        builder.OpenRegion(28);
        BuildGeneral(builder, configuration);
        builder.CloseRegion();

        builder.OpenElement(29, "section");
        builder.AddAttribute(30, "class", "mb-3");
        builder.AddAttribute(31, "id", "top-races-list");
        builder.OpenElement(32, "h2");
        builder.AddAttribute(33, "class", "h5");
        builder.AddContent(34, Resources.TopRacesRaces);
        builder.CloseElement();
        builder.OpenElement(35, "p");
        builder.AddAttribute(36, "class", "form-text");
        builder.AddContent(37, Resources.TopRacesRacesHint);
        builder.CloseElement();
        // One region per race, so each call of BuildRace restarts its own numbering.
        foreach (var row in _races)
        {
            builder.OpenRegion(38);
            BuildRace(builder, row);
            builder.CloseRegion();
        }
        builder.OpenElement(39, "button");
        builder.AddAttribute(40, "title", Resources.PageHelpHintCreate);
        builder.AddAttribute(41, "type", "button");
        builder.AddAttribute(42, "class", "btn btn-outline-primary btn-sm");
        builder.AddAttribute(43, "id", "top-races-add");
        // After the click the component re-renders and the new race card appears at the end.
        builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddRace));
        builder.AddContent(45, Resources.TopRacesAddRace);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "d-flex gap-2 mb-4");
        builder.OpenElement(48, "button");
        builder.AddAttribute(49, "title", Resources.PageHelpHintSave);
        builder.AddAttribute(50, "type", "button");
        builder.AddAttribute(51, "class", "btn btn-primary");
        builder.AddAttribute(52, "id", "top-races-save");
        // Disabled while a save runs so a second click cannot start another store sequence.
        builder.AddAttribute(53, "disabled", _isSaving);
        builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(55, Resources.Save);
        builder.CloseElement();
        builder.OpenElement(56, "button");
        builder.AddAttribute(57, "title", Resources.PageHelpHintRefresh);
        builder.AddAttribute(58, "type", "button");
        builder.AddAttribute(59, "class", "btn btn-outline-secondary");
        builder.AddAttribute(60, "disabled", _isSaving);
        // Reloading discards unsaved edits and rebuilds everything from the store.
        builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddContent(62, Resources.GuildsReload);
        builder.CloseElement();
        builder.CloseElement();

        // The engine exists only after an installed plug-in loaded successfully, so standings and
        // history are skipped otherwise.
        if (_engine is { } engine)
        {
            // One moment is taken for both sections so standings and history agree on what is
            // running and what has finished.
            var now = DateTime.UtcNow;
            builder.OpenRegion(63);
            BuildStandings(builder, engine, now);
            builder.CloseRegion();
            builder.OpenRegion(64);
            BuildHistory(builder, engine, now);
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// Renders the general settings: the switches, the time zone, the store and the texts.
    /// </summary>
    private void BuildGeneral(RenderTreeBuilder builder, TopRacesConfiguration configuration)
    {
        // Every control here writes straight into the edited copy or the page's active flag;
        // nothing is stored until SaveAsync.
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body");
        builder.OpenElement(4, "h2");
        builder.AddAttribute(5, "class", "h5");
        builder.AddContent(6, Resources.TopRacesGeneral);
        builder.CloseElement();

        builder.OpenRegion(7);
        // The active switch writes the page field, not the configuration; SaveAsync turns a change
        // into SetActiveAsync calls.
        AddSwitch(builder, "top-races-active", _isActive, value => _isActive = value, Resources.TopRacesActive);
        builder.CloseRegion();
        builder.OpenRegion(8);
        // The closures capture the edited copy, so a toggle changes it at once.
        AddSwitch(builder, "top-races-in-game", configuration.AnnounceInGame,
            value => configuration.AnnounceInGame = value, Resources.TopRacesAnnounceInGame);
        builder.CloseRegion();
        builder.OpenRegion(9);
        AddSwitch(builder, "top-races-community", configuration.AnnounceOnCommunity,
            value => configuration.AnnounceOnCommunity = value, Resources.TopRacesAnnounceOnCommunity);
        builder.CloseRegion();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row g-2");
        builder.OpenRegion(12);
        // The time zone is kept as typed; Apply resolves it through MissionClock when checking
        // custom dates.
        AddTextField(builder, "col-sm-3", "top-races-zone", Resources.TopRacesTimeZone,
            configuration.TimeZone, value => configuration.TimeZone = value);
        builder.CloseRegion();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-sm-2");
        builder.OpenElement(15, "label");
        builder.AddAttribute(16, "class", "form-label");
        builder.AddAttribute(17, "for", "top-races-history");
        builder.AddContent(18, Resources.TopRacesHistoryKept);
        builder.CloseElement();
        builder.OpenElement(19, "input");
        builder.AddAttribute(20, "class", "form-control");
        builder.AddAttribute(21, "type", "number");
        builder.AddAttribute(22, "min", "1");
        builder.AddAttribute(23, "max", "500");
        builder.AddAttribute(24, "id", "top-races-history");
        // The invariant culture is used both for showing and for parsing, so the number is read
        // the same way whatever the UI culture.
        builder.AddAttribute(25, "value", BindConverter.FormatValue(configuration.HistoryKept, CultureInfo.InvariantCulture));
        // The min and max attributes only hint to the browser; Apply clamps the value to 1..500 on
        // save.
        builder.AddAttribute(26, "onchange", EventCallback.Factory.CreateBinder(this,
            (int value) => configuration.HistoryKept = value, configuration.HistoryKept, CultureInfo.InvariantCulture));
        // Marks value as the attribute the browser updates, so the renderer reapplies it when the
        // bound value changes.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenRegion(27);
        // The file name is opened as the result store only on the next load, so a new file takes
        // effect after saving.
        AddTextField(builder, "col-sm-5", "top-races-file", Resources.TopRacesFile,
            configuration.FileName, value => configuration.FileName = value);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "row g-2 mt-1");
        builder.OpenRegion(30);
        AddTextField(builder, "col-md-6", "top-races-start-en", Resources.TopRacesStartTextEn,
            configuration.StartTextEn, value => configuration.StartTextEn = value);
        builder.CloseRegion();
        builder.OpenRegion(31);
        AddTextField(builder, "col-md-6", "top-races-start-vi", Resources.TopRacesStartTextVi,
            configuration.StartTextVi, value => configuration.StartTextVi = value);
        builder.CloseRegion();
        builder.OpenRegion(32);
        AddTextField(builder, "col-md-6", "top-races-end-en", Resources.TopRacesEndTextEn,
            configuration.EndTextEn, value => configuration.EndTextEn = value);
        builder.CloseRegion();
        builder.OpenRegion(33);
        AddTextField(builder, "col-md-6", "top-races-end-vi", Resources.TopRacesEndTextVi,
            configuration.EndTextVi, value => configuration.EndTextVi = value);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(34, "p");
        builder.AddAttribute(35, "class", "form-text mb-0");
        builder.AddContent(36, Resources.TopRacesTextsHint);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled switch bound to a flag.
    /// </summary>
    private void AddSwitch(RenderTreeBuilder builder, string id, bool value, Action<bool> setter, string caption)
    {
        // Numbering starts at 0 because each call site wraps this helper in a region.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-check form-switch mb-2");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "id", id);
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        // The binder converts the checkbox state to bool and passes it to the setter; the current
        // value is the one the binder starts from.
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddAttribute(10, "for", id);
        builder.AddContent(11, caption);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled text box of the general settings.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, string column, string id, string caption, string value, Action<string> setter)
    {
        // Same pattern as AddSwitch with a text box; the value reaches the setter untrimmed and
        // Apply trims it on save.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", column);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddContent(5, caption);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "id", id);
        builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the card of one race with its prize table.
    /// </summary>
    private void BuildRace(RenderTreeBuilder builder, RaceRow row)
    {
        // The row's definition is the same object the edited copy holds, so every setter below
        // changes the configuration directly.
        var race = row.Race;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3 top-race");
        // The data-race attribute follows the id as currently shown, including any unsaved edit.
        builder.AddAttribute(2, "data-race", race.Id);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row g-2 align-items-end");
        builder.OpenRegion(7);
        // The id is kept as typed; Apply trims it and checks its pattern and uniqueness on save.
        AddRaceText(builder, "col-sm-2", "form-control form-control-sm race-id", Resources.TopRacesId, null,
            race.Id, value => race.Id = value);
        builder.CloseRegion();
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-sm-1");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "form-check form-switch");
        builder.OpenElement(12, "input");
        builder.AddAttribute(13, "class", "form-check-input race-enabled");
        builder.AddAttribute(14, "type", "checkbox");
        builder.AddAttribute(15, "aria-label", Resources.MissionsOn);
        builder.AddAttribute(16, "checked", BindConverter.FormatValue(race.Enabled));
        // The enabled switch is written directly to the race; Apply does not check it.
        builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this,
            (bool value) => race.Enabled = value, race.Enabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(18, "label");
        builder.AddAttribute(19, "class", "form-check-label");
        builder.AddContent(20, Resources.MissionsOn);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenRegion(21);
        AddRaceText(builder, "col-sm-4", "form-control form-control-sm race-title-en", Resources.TopRacesTitleEn, null,
            race.TitleEn, value => race.TitleEn = value);
        builder.CloseRegion();
        builder.OpenRegion(22);
        AddRaceText(builder, "col-sm-4", "form-control form-control-sm race-title-vi", Resources.TopRacesTitleVi, null,
            race.TitleVi, value => race.TitleVi = value);
        builder.CloseRegion();
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-sm-1 text-end");
        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "title", Resources.PageHelpHintDelete);
        builder.AddAttribute(27, "type", "button");
        builder.AddAttribute(28, "class", "btn btn-sm btn-outline-danger race-remove");
        // The closure captures the row; removing it from _races leaves it out of the next Apply
        // and so out of the stored races.
        builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRace(row)));
        builder.AddContent(30, Resources.Remove);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "row g-2 mt-1");
        builder.OpenRegion(33);
        AddSelect(builder, "col-sm-3", "form-select form-select-sm race-kind", Resources.TopRacesKind,
            race.Kind, value => race.Kind = value, KindCaption);
        builder.CloseRegion();
        // The event selector shows only for event-win races; switching the kind away hides it but
        // keeps the chosen event in the race.
        if (race.Kind == TopRaceKind.EventWins)
        {
            builder.OpenRegion(34);
            AddSelect(builder, "col-sm-2", "form-select form-select-sm race-event", Resources.TopRacesEvent,
                race.Event, value => race.Event = value, EventCaption);
            builder.CloseRegion();
        }

        // Guild races have no scope selector; a scope chosen earlier stays in the race.
        if (!race.IsGuildRace)
        {
            builder.OpenRegion(35);
            AddSelect(builder, "col-sm-2", "form-select form-select-sm race-scope", Resources.TopRacesScope,
                race.Scope, value => race.Scope = value, ScopeCaption);
            builder.CloseRegion();
            // The class selector shows only when the scope is a single class.
            if (race.Scope == TopRaceScope.OneClass)
            {
                builder.OpenRegion(36);
                AddSelect(builder, "col-sm-2", "form-select form-select-sm race-class", Resources.TopRacesClass,
                    race.Class, value => race.Class = value, ClassCaption);
                builder.CloseRegion();
            }
        }

        builder.OpenRegion(37);
        AddSelect(builder, "col-sm-2", "form-select form-select-sm race-period", Resources.TopRacesPeriod,
            race.Period, value => race.Period = value, PeriodCaption);
        builder.CloseRegion();
        // Start and end boxes show only for a custom period, matching the only case Apply checks
        // them.
        if (race.Period == TopRacePeriod.Custom)
        {
            builder.OpenRegion(38);
            AddRaceText(builder, "col-sm-2", "form-control form-control-sm race-start", Resources.TopRacesStart,
                "2026-12-01 20:00", race.Start, value => race.Start = value);
            builder.CloseRegion();
            builder.OpenRegion(39);
            AddRaceText(builder, "col-sm-2", "form-control form-control-sm race-end", Resources.TopRacesEnd,
                "2026-12-08 20:00", race.End, value => race.End = value);
            builder.CloseRegion();
        }

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-sm-2");
        builder.OpenElement(42, "label");
        builder.AddAttribute(43, "class", "form-label");
        builder.AddContent(44, Resources.TopRacesMinimum);
        builder.CloseElement();
        builder.OpenElement(45, "input");
        builder.AddAttribute(46, "class", "form-control form-control-sm race-minimum");
        builder.AddAttribute(47, "type", "number");
        builder.AddAttribute(48, "min", "1");
        builder.AddAttribute(49, "aria-label", Resources.TopRacesMinimum);
        builder.AddAttribute(50, "value", BindConverter.FormatValue(race.Minimum, CultureInfo.InvariantCulture));
        // A long binder with the invariant culture; the min attribute only hints, and Apply raises
        // anything below 1 to 1.
        builder.AddAttribute(51, "onchange", EventCallback.Factory.CreateBinder(this,
            (long value) => race.Minimum = value, race.Minimum, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The custom-period hint shows only when that period is chosen.
        if (race.Period == TopRacePeriod.Custom)
        {
            builder.OpenElement(52, "p");
            builder.AddAttribute(53, "class", "form-text mb-0");
            builder.AddContent(54, Resources.TopRacesCustomHint);
            builder.CloseElement();
        }

        // The guild hint shows only for guild races, the same case in which the scope selectors
        // are hidden.
        if (race.IsGuildRace)
        {
            builder.OpenElement(55, "p");
            builder.AddAttribute(56, "class", "form-text mb-0");
            builder.AddContent(57, Resources.TopRacesGuildHint);
            builder.CloseElement();
        }

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "table-responsive mt-2");
        builder.OpenElement(60, "table");
        builder.AddAttribute(61, "class", "table table-sm align-middle race-prizes");
        builder.OpenElement(62, "thead");
        builder.OpenElement(63, "tr");
        // Six headed columns, followed by an empty header for the remove buttons.
        foreach (var header in new[]
                 {
                     Resources.GuildsRankFrom, Resources.GuildsRankTo, Resources.TopRacesCoins,
                     Resources.CashShopCoinType, Resources.TopRacesZen, Resources.MissionsItems,
                 })
        {
            builder.OpenElement(64, "th");
            builder.AddContent(65, header);
            builder.CloseElement();
        }
        builder.AddMarkupContent(66, "<th></th>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(67, "tbody");
        // One region per prize row, so BuildPrize numbers its frames from 0 each time.
        foreach (var prize in row.Prizes)
        {
            builder.OpenRegion(68);
            BuildPrize(builder, row, prize);
            builder.CloseRegion();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "title", Resources.PageHelpHintCreate);
        builder.AddAttribute(71, "type", "button");
        builder.AddAttribute(72, "class", "btn btn-outline-primary btn-sm prize-add");
        // AddPrize appends a band after the highest rank of this race only.
        builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddPrize(row)));
        builder.AddContent(74, Resources.TopRacesAddPrize);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled small text box of a race.
    /// </summary>
    private void AddRaceText(RenderTreeBuilder builder, string column, string cssClass, string caption,
        string? placeholder, string value, Action<string> setter)
    {
        // Numbering starts at 0; call sites wrap this helper in a region.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", column);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, caption);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", cssClass);
        // The placeholder attribute is added only when one is given; skipping sequence 7 is fine
        // since numbers only need to stay fixed per call site.
        if (placeholder is not null)
            builder.AddAttribute(7, "placeholder", placeholder);
        builder.AddAttribute(8, "aria-label", caption);
        builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
        // Text reaches the setter untrimmed; Apply trims ids and titles and parses dates on save.
        builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled drop down with every value of an enumeration.
    /// </summary>
    private void AddSelect<TEnum>(RenderTreeBuilder builder, string column, string cssClass, string caption,
        TEnum value, Action<TEnum> setter, Func<TEnum, string> optionCaption)
        where TEnum : struct, Enum
    {
        // Works for any enum: the options come from every value of TEnum, and the selected value
        // and option values use the enum's own text form, which the binder parses back.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", column);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, caption);
        builder.CloseElement();
        builder.OpenElement(5, "select");
        builder.AddAttribute(6, "class", cssClass);
        builder.AddAttribute(7, "aria-label", caption);
        builder.AddAttribute(8, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        // Enum.GetValues returns the values in order of their numeric value, so the list order
        // follows the enum's numbers.
        foreach (var option in Enum.GetValues<TEnum>())
        {
            builder.OpenElement(10, "option");
            builder.AddAttribute(11, "value", option);
            builder.AddContent(12, optionCaption(option));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one row of the prize table of a race.
    /// </summary>
    private void BuildPrize(RenderTreeBuilder builder, RaceRow row, PrizeRow prizeRow)
    {
        // Edits go into the prize object the row wraps; Apply writes it back into the race on
        // save.
        var prize = prizeRow.Prize;
        builder.OpenElement(0, "tr");
        // The data-rank attribute follows the band's start as currently shown.
        builder.AddAttribute(1, "data-rank", prize.RankFrom);

        builder.OpenRegion(2);
        // The rank boxes hint a minimum of 1 and the amount boxes a minimum of 0; Apply enforces
        // the real limits.
        AddNumberCell(builder, "form-control form-control-sm prize-from", "width: 5rem", "1", Resources.GuildsRankFrom,
            prize.RankFrom, value => prize.RankFrom = value);
        builder.CloseRegion();
        builder.OpenRegion(3);
        AddNumberCell(builder, "form-control form-control-sm prize-to", "width: 5rem", "1", Resources.GuildsRankTo,
            prize.RankTo, value => prize.RankTo = value);
        builder.CloseRegion();
        builder.OpenRegion(4);
        AddNumberCell(builder, "form-control form-control-sm prize-coins", "width: 7rem", "0", Resources.TopRacesCoins,
            prize.Coins, value => prize.Coins = value);
        builder.CloseRegion();

        builder.OpenElement(5, "td");
        builder.OpenElement(6, "select");
        builder.AddAttribute(7, "class", "form-select form-select-sm prize-coin-type");
        builder.AddAttribute(8, "style", "width: auto");
        builder.AddAttribute(9, "aria-label", Resources.CashShopCoinType);
        builder.AddAttribute(10, "value", BindConverter.FormatValue(prize.CoinType));
        // The coin type is bound straight to the prize and not checked by Apply.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this,
            (CashShopCoinType value) => prize.CoinType = value, prize.CoinType));
        builder.SetUpdatesAttributeName("value");
        // Enum.GetValues lists every name, so an enum with two names for one number would repeat
        // that value; Distinct leaves one option per value.
        foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
        {
            builder.OpenElement(12, "option");
            builder.AddAttribute(13, "value", coinType);
            builder.AddContent(14, CashShopCoinCaption.Get(coinType));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenRegion(15);
        AddNumberCell(builder, "form-control form-control-sm prize-zen", "width: 8rem", "0", Resources.TopRacesZen,
            prize.Zen, value => prize.Zen = value);
        builder.CloseRegion();

        builder.OpenElement(16, "td");
        builder.OpenElement(17, "input");
        builder.AddAttribute(18, "class", "form-control form-control-sm prize-items");
        builder.AddAttribute(19, "style", "min-width: 10rem");
        builder.AddAttribute(20, "placeholder", "14 13 0 1");
        builder.AddAttribute(21, "title", Resources.MissionsItemsHint);
        builder.AddAttribute(22, "aria-label", Resources.MissionsItems);
        // Items are bound as text on the row's MissionRewardText, not on the prize; they reach the
        // prize only when Apply parses them.
        builder.AddAttribute(23, "value", BindConverter.FormatValue(prizeRow.Items.ItemsText));
        builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this,
            (string value) => prizeRow.Items.ItemsText = value, prizeRow.Items.ItemsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "td");
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "title", Resources.PageHelpHintDelete);
        builder.AddAttribute(28, "type", "button");
        builder.AddAttribute(29, "class", "btn btn-sm btn-outline-danger");
        // Removing the row from the race's prize rows drops the prize at the next Apply, which
        // writes back only the prizes of the remaining rows.
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => row.Prizes.Remove(prizeRow)));
        builder.AddContent(31, Resources.Remove);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders a table cell with a whole number box.
    /// </summary>
    private void AddNumberCell(RenderTreeBuilder builder, string cssClass, string style, string minimum, string caption,
        int value, Action<int> setter)
    {
        // Same invariant-culture binding as the history box, for whole numbers in table cells.
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "style", style);
        builder.AddAttribute(4, "type", "number");
        builder.AddAttribute(5, "min", minimum);
        builder.AddAttribute(6, "aria-label", caption);
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the standings of the running races and the upcoming ones.
    /// </summary>
    private void BuildStandings(RenderTreeBuilder builder, TopRaceEngine engine, DateTime now)
    {
        // Running races with their current run and upcoming races with their windows, both taken
        // from the engine's stored configuration at the same moment.
        var running = engine.Running(now);
        var upcoming = engine.Upcoming(now);

        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body");
        builder.OpenElement(4, "h2");
        builder.AddAttribute(5, "class", "h5");
        builder.AddContent(6, Resources.TopRacesStandings);
        builder.CloseElement();

        // When nothing is running only this message shows, but upcoming races are still listed
        // below.
        if (running.Count == 0)
        {
            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "text-muted");
            builder.AddAttribute(9, "id", "top-races-none-running");
            builder.AddContent(10, Resources.TopRacesNoneRunning);
            builder.CloseElement();
        }

        foreach ((var race, var run) in running)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "mb-3 top-race-standings");
            builder.AddAttribute(13, "data-race", race.Id);
            builder.OpenElement(14, "h3");
            builder.AddAttribute(15, "class", "h6");
            // The title comes from Title, which picks the Vietnamese text only on a Vietnamese UI
            // and when it is not blank.
            builder.AddContent(16, Title(race.TitleEn, race.TitleViOrEn));
            builder.AddContent(17, " ");
            builder.OpenElement(18, "small");
            builder.AddAttribute(19, "class", "text-muted");
            builder.AddContent(20, KindCaption(race.Kind));
            builder.AddContent(21, " · ");
            // The end of the current run in the race time zone.
            builder.AddContent(22, string.Format(Resources.TopRacesEnds, Sydney(run.EndUtc, engine)));
            builder.CloseElement();
            builder.CloseElement();

            // One table per class index from TableClasses; an index below 0 gets no class caption
            // and is never skipped for being empty.
            foreach (var classIndex in TopRaceEngine.TableClasses(race))
            {
                // The top ten of that table.
                var standings = engine.Standings(race, run, classIndex, 10);

                // Classes without anybody are left out of a race per class.
                if (standings.Count == 0 && classIndex >= 0 && race.Scope == TopRaceScope.PerClass)
                    continue;

                // A class heading is added only for an index of 0 or above, cast to the class enum
                // for its caption.
                if (classIndex >= 0)
                {
                    builder.OpenElement(23, "div");
                    builder.AddAttribute(24, "class", "small fw-semibold");
                    builder.AddContent(25, ClassCaption((TopRaceClass)classIndex));
                    builder.CloseElement();
                }

                // Reached for empty tables that are not per-class classes, such as the whole-race
                // table or a single-class race, which still show that nobody has scored.
                if (standings.Count == 0)
                {
                    builder.OpenElement(26, "p");
                    builder.AddAttribute(27, "class", "text-muted small mb-1");
                    builder.AddContent(28, Resources.TopRacesNobodyYet);
                    builder.CloseElement();
                    continue;
                }

                builder.OpenElement(29, "table");
                builder.AddAttribute(30, "class", "table table-sm");
                builder.AddAttribute(31, "style", "max-width: 32rem");
                builder.OpenElement(32, "thead");
                builder.OpenElement(33, "tr");
                builder.AddMarkupContent(34, "<th>#</th>");
                builder.OpenElement(35, "th");
                builder.AddContent(36, Resources.TopRacesName);
                builder.CloseElement();
                builder.OpenElement(37, "th");
                builder.AddContent(38, Resources.TopRacesValue);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(39, "tbody");
                foreach (var standing in standings)
                {
                    builder.OpenElement(40, "tr");
                    builder.OpenElement(41, "td");
                    // The rank comes from the engine, so tied entries show whatever ranks it
                    // assigns.
                    builder.AddContent(42, standing.Rank);
                    builder.CloseElement();
                    builder.OpenElement(43, "td");
                    builder.AddContent(44, standing.Entry.Name);
                    builder.CloseElement();
                    builder.OpenElement(45, "td");
                    // Values are grouped per the current culture.
                    builder.AddContent(46, standing.Entry.Value.ToString("N0"));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // The upcoming list is left out entirely when nothing is scheduled.
        if (upcoming.Count > 0)
        {
            builder.OpenElement(47, "h3");
            builder.AddAttribute(48, "class", "h6 mt-3");
            builder.AddContent(49, Resources.TopRacesUpcoming);
            builder.CloseElement();
            builder.OpenElement(50, "ul");
            builder.AddAttribute(51, "id", "top-races-upcoming");
            foreach ((var race, var window) in upcoming)
            {
                builder.OpenElement(52, "li");
                builder.AddContent(53, Title(race.TitleEn, race.TitleViOrEn));
                builder.AddContent(54, ": ");
                builder.AddContent(55, Sydney(window.StartUtc, engine));
                builder.AddContent(56, " – ");
                builder.AddContent(57, Sydney(window.EndUtc, engine));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the finished races with their tables and prizes.
    /// </summary>
    private void BuildHistory(RenderTreeBuilder builder, TopRaceEngine engine, DateTime now)
    {
        // int.MaxValue puts no limit from this page on how many finished races are shown.
        var history = engine.History(now, int.MaxValue);

        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body");
        builder.OpenElement(4, "h2");
        builder.AddAttribute(5, "class", "h5");
        builder.AddContent(6, Resources.TopRacesHistory);
        builder.CloseElement();

        // When there is no history only this message shows.
        if (history.Count == 0)
        {
            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "text-muted");
            builder.AddAttribute(9, "id", "top-races-no-history");
            builder.AddContent(10, Resources.TopRacesNoHistory);
            builder.CloseElement();
        }

        foreach (var result in history)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "mb-3 top-race-result");
            builder.AddAttribute(13, "data-race", result.RaceId);
            builder.OpenElement(14, "h3");
            builder.AddAttribute(15, "class", "h6");
            // History titles come from the stored result, so they show the titles the race had
            // when it was run, not the current ones.
            builder.AddContent(16, Title(result.TitleEn, result.TitleVi));
            builder.AddContent(17, " ");
            builder.OpenElement(18, "small");
            builder.AddAttribute(19, "class", "text-muted");
            // Start and end of the finished run, formatted in the engine's zone.
            builder.AddContent(20, Sydney(result.StartUtc, engine));
            builder.AddContent(21, " – ");
            builder.AddContent(22, Sydney(result.EndUtc, engine));
            builder.AddContent(23, " · ");
            // Shows whether the prizes of this result are recorded as paid.
            builder.AddContent(24, result.Paid ? Resources.TopRacesPaid : Resources.TopRacesNotPaid);
            builder.CloseElement();
            builder.CloseElement();

            // A finished race with no tables shows that nobody took part.
            if (result.Tables.Count == 0)
            {
                builder.OpenElement(25, "p");
                builder.AddAttribute(26, "class", "text-muted small mb-1");
                builder.AddContent(27, Resources.TopRacesNobody);
                builder.CloseElement();
            }

            foreach (var table in result.Tables)
            {
                // As in the standings, a class heading is shown only for an index of 0 or above.
                if (table.Class >= 0)
                {
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", "small fw-semibold");
                    builder.AddContent(30, ClassCaption((TopRaceClass)table.Class));
                    builder.CloseElement();
                }

                builder.OpenElement(31, "table");
                builder.AddAttribute(32, "class", "table table-sm");
                builder.AddAttribute(33, "style", "max-width: 40rem");
                builder.OpenElement(34, "thead");
                builder.OpenElement(35, "tr");
                builder.AddMarkupContent(36, "<th>#</th>");
                builder.OpenElement(37, "th");
                builder.AddContent(38, Resources.TopRacesName);
                builder.CloseElement();
                builder.OpenElement(39, "th");
                builder.AddContent(40, Resources.TopRacesValue);
                builder.CloseElement();
                builder.OpenElement(41, "th");
                builder.AddContent(42, Resources.TopRacesPrize);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(43, "tbody");
                // At most ten lines per table are shown, whatever the result holds.
                foreach (var line in table.Lines.Take(10))
                {
                    builder.OpenElement(44, "tr");
                    builder.OpenElement(45, "td");
                    builder.AddContent(46, line.Rank);
                    builder.CloseElement();
                    builder.OpenElement(47, "td");
                    builder.AddContent(48, line.Name);
                    builder.CloseElement();
                    builder.OpenElement(49, "td");
                    builder.AddContent(50, line.Value.ToString("N0"));
                    builder.CloseElement();
                    builder.OpenElement(51, "td");
                    // PrizeText shows "-" for lines without a prize.
                    builder.AddContent(52, PrizeText(line));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// A race being edited, with its prizes in rank order.
    /// </summary>
    private sealed class RaceRow
    {
        /// <summary>
        /// The definition is kept as the same object, so edits to its fields reach the
        /// configuration at once. The prize rows form a separate list, sorted by RankFrom, so
        /// adding or removing prizes changes only the row until Apply writes them back.
        /// </summary>
        public RaceRow(TopRaceDefinition race)
        {
            Race = race;
            Prizes = race.Prizes.OrderBy(p => p.RankFrom).Select(p => new PrizeRow(p)).ToList();
        }

        public TopRaceDefinition Race { get; }

        public List<PrizeRow> Prizes { get; }
    }

    /// <summary>
    /// A prize being edited, with its items as text.
    /// </summary>
    private sealed class PrizeRow
    {
        /// <summary>
        /// Wraps a prize together with an editable text form of its items. FormatItems turns the
        /// prize's items into the text that TryParseItems reads back on save, so a prize left
        /// unedited round-trips.
        /// </summary>
        public PrizeRow(TopRacePrize prize)
        {
            Prize = prize;
            Items = new MissionRewardText { ItemsText = MissionConfigurationText.FormatItems(prize.Items) };
        }

        public TopRacePrize Prize { get; }

        public MissionRewardText Items { get; }
    }
}
