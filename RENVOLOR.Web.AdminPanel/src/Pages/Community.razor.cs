/*
 * Renders an authorized admin page where the community plug-in's stored configuration is edited
 * and its live state (pending Zalo claims, event entries, highlights) is reviewed. LoadAsync reads
 * the stored settings, deep-copies them through JSON, wraps each event in an EventRow with raw
 * winners and items text, keeps the drop lists as raw text, and opens a CommunityEngine over the
 * copy and its store file. BuildRenderTree binds inputs straight to that copy and those rows, so
 * nothing is parsed until Save. SaveAsync runs Apply to normalize and validate, writes the
 * configuration and the active flag through PluginWriteOperations in preview-then-confirm steps,
 * then reloads. Claim decisions and highlight removals skip Save and go straight to the engine's
 * store through SaveStore.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
///     Represents the page that manages the community plug-in.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/community")]
public class Community : ComponentBase
{
    /// <summary>
    /// The form's event rows in display order. Each wraps a definition object of the loaded copy
    /// plus its raw text, and on save Apply writes them back as the configuration's event list in
    /// this same order.
    /// </summary>
    private readonly List<EventRow> _events = [];
    /// <summary>
    /// Messages from the last Apply call, listed at the top of the form. LoadAsync and SaveAsync
    /// clear it, and SaveAsync persists nothing while it holds any entry.
    /// </summary>
    private readonly List<string> _errors = [];

    /// <summary>
    /// The editable deep copy of the stored configuration, never the stored object. It is null
    /// before the first load, when the plug-in is not installed, and when the first load failed;
    /// the render shows the not-installed notice in all of these cases once loading is over.
    /// </summary>
    private CommunityConfiguration? _configuration;
    /// <summary>
    /// Raw drop-item text, joined with "; " at load. Apply only parses it on save, so text the
    /// parser would reject survives re-renders until it is corrected.
    /// </summary>
    private string _dropItemsText = string.Empty;
    /// <summary>
    /// Raw map-number text, joined with ", " at load and parsed by Apply on save, like the drop
    /// items.
    /// </summary>
    private string _dropMapsText = string.Empty;
    /// <summary>
    /// Engine built by LoadAsync over the configuration copy and the store named by its file name.
    /// It supplies time conversion, Zalo claims, event entries and highlights. The sections that
    /// need it are skipped while it is null.
    /// </summary>
    private CommunityEngine? _engine;
    /// <summary>
    /// State of the active switch. It is kept apart from the configuration because activity is
    /// stored separately; SaveAsync compares it with the stored value and calls SetActiveAsync only
    /// when the two differ.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts true, so any render before OnInitializedAsync has finished loading shows only the
    /// loading text instead of an empty form.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True while SaveAsync is writing. It disables both the Save and the Reload buttons, so a
    /// second click cannot start an overlapping save or reload the form mid-save.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Counter for EventRow keys that is never reset, not even by LoadAsync. Every row created
    /// during the page's life therefore gets a distinct key, even across reloads.
    /// </summary>
    private int _nextKey;

    /// <summary>
    ///     Gets or sets the provider used to access the persistence layer.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the operations over the plug-ins.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the service used to display toast messages.
    /// </summary>
    [Inject]
    private IToastService ToastService { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the logger used by the page.
    /// </summary>
    [Inject]
    private ILogger<Community> Logger { get; set; } = null!;

    /// <summary>
    /// Compares the two-letter ISO code of the current UI culture with "vi". It only chooses which
    /// highlight text is shown; any other culture gets the English text.
    /// </summary>
    private bool IsVietnamese => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>
    ///     Applies the values of the form onto <paramref name="configuration" />, replacing its
    ///     event list, and validates them.
    /// </summary>
    /// <param name="configuration">The configuration to be updated.</param>
    /// <param name="events">The parsed event definitions, together with their raw fields.</param>
    /// <param name="dropItems">The drop-table items, separated by semicolons.</param>
    /// <param name="dropMaps">The maps dropping them, separated by commas.</param>
    /// <returns>The validation errors; empty if the values are valid.</returns>
    internal static List<string> Apply(
        CommunityConfiguration configuration,
        IReadOnlyList<(CommunityEventDefinition Event, string Winners, string Items)> events,
        string dropItems,
        string dropMaps)
    {
        // Errors are collected rather than thrown, so a single save reports every problem in the
        // form at once.
        List<string> errors = [];
        // This engine is used here only for its ToUtc conversion of the start and end texts. It is
        // built over the configuration being edited, with a store constructed from null.
        CommunityEngine engine = new(configuration, new CommunityStore(null));
        // Ids are compared ignoring case, so "Event1" and "event1" count as duplicates. Only ids
        // that pass the format check are added to this set.
        HashSet<string> ids = new(StringComparer.OrdinalIgnoreCase);
        // Codes are compared ordinally after CommunityEngine.NormalizeCode, so two inputs that
        // normalize to the same text clash.
        HashSet<string> codes = new(StringComparer.Ordinal);

        // Each tuple carries a definition that is edited in place, plus the raw winners and items
        // text of its row. Winners are split on commas, semicolons and line feeds, then trimmed,
        // and blanks are dropped. Repeats are removed ignoring case, keeping the first spelling.
        // For example, "Ann; bob\nann" becomes "Ann" and "bob", and a trailing carriage return
        // from pasted lines is trimmed away.
        foreach ((CommunityEventDefinition definition, string winners, string items) in events)
        {
            // The trimmed id is written back, so the saved id has no surrounding spaces. The error
            // messages show "?" when the id is blank.
            definition.Id = definition.Id.Trim();
            string id = definition.Id.Length == 0 ? "?" : definition.Id;

            // Accepts 1 to 40 ASCII letters, digits, underscores or hyphens, so a blank id fails.
            // For example, "spring-2" passes and "spring 2" fails on its space. The duplicate
            // check runs only for ids that pass, so two equally malformed ids produce only the
            // format error.
            if (!Regex.IsMatch(definition.Id, @"^[A-Za-z0-9_-]{1,40}$"))
                errors.Add(string.Format(Resources.CommunityErrorId, id));
            else if (!ids.Add(definition.Id))
                errors.Add(string.Format(Resources.CommunityErrorDuplicateId, id));

            // The trimmed texts are written back. A blank start or end means no bound on that side
            // and is never an error.
            definition.Start = definition.Start.Trim();
            definition.End = definition.End.Trim();
            DateTime? start = engine.ToUtc(definition.Start);
            DateTime? end = engine.ToUtc(definition.End);

            // Flags three cases: a non-blank start that ToUtc cannot convert, a non-blank end that
            // it cannot convert, or both present with the end not after the start. Since && binds
            // tighter than ||, the last test applies only when both values exist. An end equal to
            // the start is rejected.
            if ((definition.Start.Length > 0 && start is null)
                || (definition.End.Length > 0 && end is null)
                || start.HasValue && end.HasValue && end <= start)
            {
                errors.Add(string.Format(Resources.CommunityErrorDates, id));
            }

            // The code is trimmed and written back before normalization, so the stored code never
            // has surrounding spaces.
            definition.Code = definition.Code.Trim();
            string normalized = CommunityEngine.NormalizeCode(definition.Code);

            // A non-blank code that normalizes to nothing is invalid. Only enabled events with a
            // non-empty normalized code reserve it. A disabled event may therefore share a code
            // with an enabled one without an error, and events without a code never clash.
            if (definition.Code.Length > 0 && normalized.Length == 0)
                errors.Add(string.Format(Resources.CommunityErrorCode, id));
            else if (normalized.Length > 0 && definition.Enabled && !codes.Add(normalized))
                errors.Add(string.Format(Resources.CommunityErrorDuplicateCode, id));

            // the winners may be pasted from anywhere.
            definition.Winners = (winners ?? string.Empty).Split([',', ';', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // On success the parsed list replaces the reward items. On failure the definition
            // keeps its previous item list, and an error naming the event is added.
            if (MissionConfigurationText.TryParseItems(items, out List<MissionItemReward> rewardItems))
                definition.Reward.Items = rewardItems;
            else
                errors.Add(string.Format(Resources.MissionsErrorItems, id));

            // Negative coins and zen are raised to zero; no upper limit is applied here.
            definition.Reward.Coins = Math.Max(0, definition.Reward.Coins);
            definition.Reward.Zen = Math.Max(0, definition.Reward.Zen);
        }

        // Rebuilds the event list from the rows in form order, so removed rows drop out and added
        // rows join. The entries are the same definition objects edited above. This happens even
        // when errors were found: SaveAsync then persists nothing, but the in-memory copy already
        // holds these changes.
        configuration.Events = events.Select(e => e.Event).ToList();

        // The drop table.
        List<string> dropItemList = [];

        // Drop items are separated only by semicolons. Entries are trimmed, and blank entries are
        // skipped.
        foreach (string entry in (dropItems ?? string.Empty).Split([';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // CommunityEngine.ParseItem yields a group and number pair for an accepted entry,
            // which is stored as "group number" with invariant digits. For example, "14 13; 14 14"
            // is stored as two entries if both parse. Rejected entries are left out and produce an
            // error quoting the entry.
            if (CommunityEngine.ParseItem(entry) is (int group, int number))
                dropItemList.Add(string.Create(CultureInfo.InvariantCulture, $"{group} {number}"));
            else
                errors.Add(string.Format(Resources.CommunityErrorDropItem, entry));
        }

        // The list is replaced even when some entries were rejected, so only the accepted entries
        // remain in the copy.
        configuration.Drops.Items = dropItemList;
        List<short> maps = [];

        // Map numbers may be separated by commas, semicolons or spaces, and empty pieces are
        // dropped. "0, 7" splits into "0", "" and "7", which leaves "0" and "7".
        foreach (string value in (dropMaps ?? string.Empty).Split([',', ';', ' '], StringSplitOptions.RemoveEmptyEntries))
        {
            // NumberStyles.None accepts plain digits only, so "-1", "+7", "7.0" and any value
            // above 32767 fail and are reported with their text.
            if (short.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out short number))
                maps.Add(number);
            else
                errors.Add(string.Format(Resources.CommunityErrorMap, value));
        }

        // Repeated maps are dropped, keeping the order in which they first appear: "7, 0, 7" is
        // stored as 7 and 0.
        configuration.Drops.Maps = [.. maps.Distinct()];
        // Typed values can exceed the browser's min and max, so the level is clamped here to 0
        // through 15. A typed 20 is stored as 15.
        configuration.Drops.MinimumLevel = Math.Clamp(configuration.Drops.MinimumLevel, 0, 15);

        // Negative coin amounts for the two one-time rewards are raised to zero.
        configuration.Discord.Coins = Math.Max(0, configuration.Discord.Coins);
        configuration.Zalo.Coins = Math.Max(0, configuration.Zalo.Coins);
        // The ladder ranks are kept between 1 and 10, the highlights shown between 1 and 100, and
        // the drop cooldown between 0 and 3600 seconds. For example, 0 ranks becomes 1 and a
        // 5000-second cooldown becomes 3600.
        configuration.LadderRanksPosted = Math.Clamp(configuration.LadderRanksPosted, 1, 10);
        configuration.HighlightsShown = Math.Clamp(configuration.HighlightsShown, 1, 100);
        configuration.DropCooldownSeconds = Math.Clamp(configuration.DropCooldownSeconds, 0, 3600);

        // An empty list means the values are valid. Either way, the configuration has already been
        // normalized and updated.
        return errors;
    }

    /// <summary>
    ///     Gets the display caption of a post kind.
    /// </summary>
    /// <param name="kind">The kind.</param>
    /// <returns>The caption.</returns>
    internal static string KindCaption(CommunityPostKind kind) => kind switch
    {
        CommunityPostKind.RareDrop => Resources.CommunityKindRareDrop,
        CommunityPostKind.WorldBossKill => Resources.CommunityKindWorldBoss,
        CommunityPostKind.GuildLevelUp => Resources.CommunityKindGuildLevel,
        CommunityPostKind.GuildLadderWinner => Resources.CommunityKindGuildLadder,
        CommunityPostKind.TopRaceStarted => Resources.CommunityKindTopRaceStarted,
        CommunityPostKind.TopRaceWinner => Resources.CommunityKindTopRaceWinner,
        _ => Resources.CommunityKindCastleSiege,
    };

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Loads first so that the render following initialization already has data; while the load
        // is pending, _isLoading keeps the page on its loading text.
        await LoadAsync()
            .ConfigureAwait(true);
        await base.OnInitializedAsync()
            .ConfigureAwait(true);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that rise with the source position, because Blazor's
        // diffing matches frames by them. Inside loops, each iteration reuses the same numbers on
        // purpose. Gaps are harmless, but numbers must not be computed at run time.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, Resources.CommunityPage);
        }));
        builder.CloseComponent();

        // The breadcrumb is marked as first from the root and uses the page caption.
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Resources.CommunityPage);
        builder.CloseComponent();

        builder.OpenElement(9, "h1");
        builder.AddContent(10, Resources.CommunityPage);
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextCommunity);
        builder.CloseComponent();

        builder.OpenElement(15, "p");
        builder.AddAttribute(16, "class", "text-muted");
        builder.AddContent(17, Resources.CommunityPageDescription);
        builder.CloseElement();

        // While loading, only the title, breadcrumb, heading, help and description are rendered;
        // the early return skips the whole form.
        if (_isLoading)
        {
            builder.OpenElement(18, "p");
            builder.AddContent(19, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Copied to a local variable so that every binder lambda built in this render writes into
        // the same configuration object, even if a later load replaces _configuration.
        CommunityConfiguration? configuration = _configuration;

        // A null configuration after loading is shown as not installed. That covers both the
        // not-installed result of LoadAsync and a first load that threw before assigning a copy.
        if (configuration is null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "alert alert-warning");
            builder.AddAttribute(22, "role", "status");
            builder.AddContent(23, Resources.CommunityNotInstalled);
            builder.CloseElement();
            return;
        }

        // The errors of the last save are listed above the form, which still renders so that the
        // values can be corrected.
        if (_errors.Count > 0)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "alert alert-danger");
            builder.AddAttribute(26, "role", "alert");
            builder.AddAttribute(27, "id", "community-errors");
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

        // General settings.
        builder.OpenElement(32, "section");
        builder.AddAttribute(33, "class", "card mb-3");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "card-body");
        builder.OpenElement(36, "h2");
        builder.AddAttribute(37, "class", "h5");
        builder.AddContent(38, Resources.CommunityGeneral);
        builder.CloseElement();

        // The switch edits _isActive rather than the configuration, because activity is stored and
        // changed through a separate call.
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "form-check form-switch mb-2");
        builder.OpenElement(42, "input");
        builder.AddAttribute(43, "class", "form-check-input");
        builder.AddAttribute(44, "type", "checkbox");
        builder.AddAttribute(45, "id", "community-active");
        // The binder and SetUpdatesAttributeName form Blazor's two-way binding pattern: the value
        // is written back on the change event, and the renderer knows which attribute that binder
        // keeps in sync.
        builder.AddAttribute(46, "checked", BindConverter.FormatValue(_isActive));
        builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, value => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(49, "label");
        builder.AddAttribute(50, "class", "form-check-label");
        builder.AddAttribute(51, "for", "community-active");
        builder.AddContent(52, Resources.CommunityActive);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "row g-2");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-sm-3");
        builder.OpenElement(58, "label");
        builder.AddAttribute(59, "class", "form-label");
        builder.AddAttribute(60, "for", "community-zone");
        builder.AddContent(61, Resources.GuildsTimeZone);
        builder.CloseElement();
        builder.OpenElement(63, "input");
        builder.AddAttribute(64, "class", "form-control");
        builder.AddAttribute(65, "id", "community-zone");
        // Time zone and file name are bound straight to the copy. The engine was opened at load
        // with the old file name, so a new name only takes effect after a save reloads the page.
        builder.AddAttribute(66, "value", BindConverter.FormatValue(configuration.TimeZone));
        builder.AddAttribute(67, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.TimeZone = value, configuration.TimeZone));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "col-sm-5");
        builder.OpenElement(71, "label");
        builder.AddAttribute(72, "class", "form-label");
        builder.AddAttribute(73, "for", "community-file");
        builder.AddContent(74, Resources.GuildsFile);
        builder.CloseElement();
        builder.OpenElement(76, "input");
        builder.AddAttribute(77, "class", "form-control");
        builder.AddAttribute(78, "id", "community-file");
        builder.AddAttribute(79, "value", BindConverter.FormatValue(configuration.FileName));
        builder.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.FileName = value, configuration.FileName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Hint shown under the general settings.
        builder.OpenElement(82, "p");
        builder.AddAttribute(83, "class", "form-text mb-0");
        builder.AddContent(84, Resources.CommunityLinksHint);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // One-time rewards and the claims waiting for a decision.
        builder.OpenElement(85, "section");
        builder.AddAttribute(86, "class", "card mb-3");
        builder.OpenElement(87, "div");
        builder.AddAttribute(88, "class", "card-body");
        builder.OpenElement(89, "h2");
        builder.AddAttribute(90, "class", "h5");
        builder.AddContent(91, Resources.CommunityOneTime);
        builder.CloseElement();
        builder.OpenElement(93, "p");
        builder.AddAttribute(94, "class", "form-text");
        builder.AddContent(95, Resources.CommunityOneTimeHint);
        builder.CloseElement();

        // One-time rewards table; its rows come from the reward list built below.
        builder.OpenElement(97, "table");
        builder.AddAttribute(98, "class", "table table-sm align-middle");
        builder.AddAttribute(99, "id", "community-rewards");
        builder.AddAttribute(100, "style", "max-width: 44rem");
        builder.OpenElement(101, "thead");
        builder.OpenElement(102, "tr");
        builder.OpenElement(103, "th");
        builder.AddContent(104, Resources.MissionsOn);
        builder.CloseElement();
        builder.OpenElement(106, "th");
        builder.AddContent(107, Resources.CommunityReward);
        builder.CloseElement();
        builder.OpenElement(109, "th");
        builder.AddContent(110, Resources.CommunityCoins);
        builder.CloseElement();
        builder.OpenElement(112, "th");
        builder.AddContent(113, Resources.CashShopCoinType);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(115, "tbody");

        (string Key, string Caption, CommunityCoinReward Reward)[] rewards =
        [
            ("discord", Resources.CommunityDiscordReward, configuration.Discord),
            ("zalo", Resources.CommunityZaloReward, configuration.Zalo),
        ];

        // The Discord and Zalo rewards share one row layout; the key goes into data-reward to tell
        // the rows apart in the markup.
        foreach ((string key, string caption, CommunityCoinReward reward) in rewards)
        {
            builder.OpenElement(116, "tr");
            builder.AddAttribute(117, "data-reward", key);

            builder.OpenElement(118, "td");
            builder.OpenElement(119, "input");
            builder.AddAttribute(120, "class", "form-check-input reward-on");
            builder.AddAttribute(121, "type", "checkbox");
            builder.AddAttribute(122, "aria-label", Resources.MissionsOn);
            builder.AddAttribute(123, "checked", BindConverter.FormatValue(reward.Enabled));
            builder.AddAttribute(124, "onchange", EventCallback.Factory.CreateBinder(this, value => reward.Enabled = value, reward.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(126, "td");
            builder.AddContent(127, caption);
            builder.CloseElement();

            builder.OpenElement(129, "td");
            builder.OpenElement(130, "input");
            builder.AddAttribute(131, "class", "form-control form-control-sm reward-coins");
            builder.AddAttribute(132, "style", "width: 7rem");
            builder.AddAttribute(133, "type", "number");
            builder.AddAttribute(134, "min", "0");
            builder.AddAttribute(135, "aria-label", Resources.CommunityCoins);
            // The number is formatted and parsed with the invariant culture. A negative typed
            // value is accepted by the binder and raised to zero by Apply on save.
            builder.AddAttribute(136, "value", BindConverter.FormatValue(reward.Coins, CultureInfo.InvariantCulture));
            builder.AddAttribute(137, "onchange", EventCallback.Factory.CreateBinder(this, value => reward.Coins = value, reward.Coins, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(139, "td");
            builder.OpenElement(140, "select");
            builder.AddAttribute(141, "class", "form-select form-select-sm reward-coin-type");
            builder.AddAttribute(142, "style", "width: auto");
            builder.AddAttribute(143, "aria-label", Resources.CashShopCoinType);
            builder.AddAttribute(144, "value", BindConverter.FormatValue(reward.CoinType));
            builder.AddAttribute(145, "onchange", EventCallback.Factory.CreateBinder<CashShopCoinType>(this, value => reward.CoinType = value, reward.CoinType));
            builder.SetUpdatesAttributeName("value");

            // Enum.GetValues returns one entry per name, so names sharing a value would repeat;
            // Distinct keeps one option per underlying value.
            foreach (CashShopCoinType coinType in Enum.GetValues<CashShopCoinType>().Distinct())
            {
                builder.OpenElement(146, "option");
                // The option value is the enum value's text, which the enum binder on the select
                // parses back.
                builder.AddAttribute(147, "value", coinType);
                builder.AddContent(148, CashShopCoinCaption.Get(coinType));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(150, "h3");
        builder.AddAttribute(151, "class", "h6 mt-3");
        builder.AddContent(152, Resources.CommunityZaloClaims);
        builder.CloseElement();
        builder.OpenElement(154, "p");
        builder.AddAttribute(155, "class", "form-text");
        builder.AddContent(156, Resources.CommunityZaloClaimsHint);
        builder.CloseElement();

        // Claims need the engine; without it, only the heading and hint of this part appear.
        if (_engine is { } claimsEngine)
        {
            // Pending claims are read again at each render, so an approval or rejection shows up
            // on the next render without a reload.
            IReadOnlyList<CommunityAccountState> pending = claimsEngine.PendingZalo();

            if (pending.Count == 0)
            {
                builder.OpenElement(157, "p");
                builder.AddAttribute(158, "class", "text-muted");
                builder.AddAttribute(159, "id", "community-zalo-empty");
                builder.AddContent(160, Resources.CommunityNoZaloClaims);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(161, "table");
                builder.AddAttribute(162, "class", "table table-sm align-middle");
                builder.AddAttribute(163, "id", "community-zalo");
                builder.AddAttribute(164, "style", "max-width: 60rem");
                builder.OpenElement(165, "thead");
                builder.OpenElement(166, "tr");
                builder.OpenElement(167, "th");
                builder.AddContent(168, Resources.CommunityLogin);
                builder.CloseElement();
                builder.OpenElement(169, "th");
                builder.AddContent(170, Resources.CommunityCharacter);
                builder.CloseElement();
                builder.OpenElement(171, "th");
                builder.AddContent(172, Resources.CommunityZaloName);
                builder.CloseElement();
                builder.OpenElement(173, "th");
                builder.AddContent(174, Resources.CommunityCode);
                builder.CloseElement();
                builder.OpenElement(175, "th");
                builder.AddContent(176, Resources.CommunityRequested);
                builder.CloseElement();
                builder.AddMarkupContent(177, "<th></th>");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(179, "tbody");

                // One row per pending claim, keyed in the markup by login.
                foreach (CommunityAccountState claim in pending)
                {
                    builder.OpenElement(180, "tr");
                    builder.AddAttribute(181, "data-login", claim.Login);
                    builder.OpenElement(182, "td");
                    builder.AddContent(183, claim.Login);
                    builder.CloseElement();
                    builder.OpenElement(185, "td");
                    builder.AddContent(186, claim.ZaloCharacter);
                    builder.CloseElement();
                    builder.OpenElement(188, "td");
                    builder.AddContent(189, claim.ZaloName);
                    builder.CloseElement();
                    builder.OpenElement(191, "td");
                    builder.OpenElement(192, "code");
                    builder.AddContent(193, claim.ZaloCode);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(195, "td");
                    // Request times go through Local, which shows "-" when the time or the engine
                    // is missing.
                    builder.AddContent(196, Local(claim.ZaloRequestedAtUtc));
                    builder.CloseElement();
                    builder.OpenElement(198, "td");
                    builder.AddAttribute(199, "class", "text-nowrap");
                    builder.OpenElement(200, "button");
                    builder.AddAttribute(201, "title", Resources.PageHelpHintSignIn);
                    builder.AddAttribute(202, "type", "button");
                    builder.AddAttribute(203, "class", "btn btn-sm btn-success zalo-approve");
                    // The lambda captures this iteration's claim, so each button decides for its
                    // own login. Approve passes true and reject passes false.
                    builder.AddAttribute(204, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DecideZalo(claim.Login, true)));
                    builder.AddContent(205, Resources.CommunityApprove);
                    builder.CloseElement();
                    builder.OpenElement(207, "button");
                    builder.AddAttribute(208, "title", Resources.PageHelpHintSignIn);
                    builder.AddAttribute(209, "type", "button");
                    builder.AddAttribute(210, "class", "btn btn-sm btn-outline-danger zalo-reject");
                    builder.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DecideZalo(claim.Login, false)));
                    builder.AddContent(212, Resources.CommunityReject);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Passes 10 as the count of decided claims to list; the list is omitted when the
            // engine returns none.
            IReadOnlyList<CommunityAccountState> decided = claimsEngine.DecidedZalo(10);

            if (decided.Count > 0)
            {
                builder.OpenElement(213, "ul");
                builder.AddAttribute(214, "class", "small");
                builder.AddAttribute(215, "id", "community-zalo-decided");

                foreach (CommunityAccountState state in decided)
                {
                    builder.OpenElement(216, "li");
                    builder.AddContent(217, Local(state.ZaloDecidedAtUtc));
                    builder.AddContent(218, ": ");
                    builder.AddContent(219, state.Login);
                    builder.AddContent(220, " (");
                    builder.AddContent(221, state.ZaloName);
                    builder.AddContent(222, ") — ");
                    // An approved claim reads as paid once a paid time is set, and as waiting
                    // before that; any other status reads as rejected.
                    builder.AddContent(223, state.ZaloStatus == ZaloClaimStatus.Approved
                        ? state.ZaloPaidAtUtc.HasValue
                            ? Resources.CommunityApprovedPaid
                            : Resources.CommunityApprovedWaiting
                        : Resources.CommunityRejected);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

        // Closes the card body and the section of the one-time rewards.
        builder.CloseElement();
        builder.CloseElement();

        // The events.
        builder.OpenElement(224, "section");
        builder.AddAttribute(225, "class", "card mb-3");
        builder.OpenElement(226, "div");
        builder.AddAttribute(227, "class", "card-body");
        builder.OpenElement(228, "h2");
        builder.AddAttribute(229, "class", "h5");
        builder.AddContent(230, Resources.CommunityEvents);
        builder.CloseElement();
        builder.OpenElement(232, "p");
        builder.AddAttribute(233, "class", "form-text");
        builder.AddContent(234, Resources.CommunityEventsHint);
        builder.CloseElement();

        // One fieldset per form row, in _events order.
        foreach (EventRow row in _events)
        {
            CommunityEventDefinition definition = row.Definition;

            builder.OpenElement(235, "fieldset");
            builder.AddAttribute(236, "class", "border rounded p-2 mb-2 community-event");
            // data-event carries the id as typed. Element ids below use row.Key instead, because
            // ids may be blank or duplicated while being edited, which would break the pairing of
            // labels and inputs.
            builder.AddAttribute(237, "data-event", definition.Id);
            builder.OpenElement(238, "div");
            builder.AddAttribute(239, "class", "row g-2");

            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "col-sm-2");
            builder.OpenElement(242, "label");
            builder.AddAttribute(243, "class", "form-label small");
            builder.AddContent(244, Resources.CommunityEventId);
            builder.CloseElement();
            builder.OpenElement(246, "input");
            builder.AddAttribute(247, "class", "form-control form-control-sm event-id");
            builder.AddAttribute(248, "value", BindConverter.FormatValue(definition.Id));
            builder.AddAttribute(249, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Id = value, definition.Id));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(251, "div");
            builder.AddAttribute(252, "class", "col-sm-1 d-flex align-items-end");
            builder.OpenElement(253, "div");
            builder.AddAttribute(254, "class", "form-check");
            builder.OpenElement(255, "input");
            builder.AddAttribute(256, "class", "form-check-input event-on");
            builder.AddAttribute(257, "type", "checkbox");
            // The checkbox and its label share an id built from the row key, which is unique for
            // the page's life.
            builder.AddAttribute(258, "id", $"event-on-{row.Key}");
            builder.AddAttribute(259, "checked", BindConverter.FormatValue(definition.Enabled));
            builder.AddAttribute(260, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Enabled = value, definition.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(262, "label");
            builder.AddAttribute(263, "class", "form-check-label small");
            builder.AddAttribute(264, "for", $"event-on-{row.Key}");
            builder.AddContent(265, Resources.MissionsOn);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(267, "div");
            builder.AddAttribute(268, "class", "col-sm-3");
            builder.OpenElement(269, "label");
            builder.AddAttribute(270, "class", "form-label small");
            builder.AddContent(271, Resources.CommunityTitleEn);
            builder.CloseElement();
            builder.OpenElement(273, "input");
            builder.AddAttribute(274, "class", "form-control form-control-sm event-title-en");
            builder.AddAttribute(275, "value", BindConverter.FormatValue(definition.TitleEn));
            builder.AddAttribute(276, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.TitleEn = value, definition.TitleEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(278, "div");
            builder.AddAttribute(279, "class", "col-sm-3");
            builder.OpenElement(280, "label");
            builder.AddAttribute(281, "class", "form-label small");
            builder.AddContent(282, Resources.CommunityTitleVi);
            builder.CloseElement();
            builder.OpenElement(284, "input");
            builder.AddAttribute(285, "class", "form-control form-control-sm event-title-vi");
            builder.AddAttribute(286, "value", BindConverter.FormatValue(definition.TitleVi));
            builder.AddAttribute(287, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.TitleVi = value, definition.TitleVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(289, "div");
            builder.AddAttribute(290, "class", "col-sm-3 d-flex align-items-end");
            builder.OpenElement(291, "div");
            builder.AddAttribute(292, "class", "form-check");
            builder.OpenElement(293, "input");
            builder.AddAttribute(294, "class", "form-check-input event-website");
            builder.AddAttribute(295, "type", "checkbox");
            builder.AddAttribute(296, "id", $"event-web-{row.Key}");
            builder.AddAttribute(297, "checked", BindConverter.FormatValue(definition.ShowOnWebsite));
            builder.AddAttribute(298, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.ShowOnWebsite = value, definition.ShowOnWebsite));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(300, "label");
            builder.AddAttribute(301, "class", "form-check-label small");
            builder.AddAttribute(302, "for", $"event-web-{row.Key}");
            builder.AddContent(303, Resources.CommunityShowOnWebsite);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(305, "div");
            builder.AddAttribute(306, "class", "col-sm-6");
            builder.OpenElement(307, "label");
            builder.AddAttribute(308, "class", "form-label small");
            builder.AddContent(309, Resources.CommunityDescriptionEn);
            builder.CloseElement();
            builder.OpenElement(311, "textarea");
            builder.AddAttribute(312, "class", "form-control form-control-sm event-description-en");
            builder.AddAttribute(313, "rows", "2");
            builder.AddAttribute(314, "value", BindConverter.FormatValue(definition.DescriptionEn));
            builder.AddAttribute(315, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.DescriptionEn = value, definition.DescriptionEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(317, "div");
            builder.AddAttribute(318, "class", "col-sm-6");
            builder.OpenElement(319, "label");
            builder.AddAttribute(320, "class", "form-label small");
            builder.AddContent(321, Resources.CommunityDescriptionVi);
            builder.CloseElement();
            builder.OpenElement(323, "textarea");
            builder.AddAttribute(324, "class", "form-control form-control-sm event-description-vi");
            builder.AddAttribute(325, "rows", "2");
            builder.AddAttribute(326, "value", BindConverter.FormatValue(definition.DescriptionVi));
            builder.AddAttribute(327, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.DescriptionVi = value, definition.DescriptionVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(329, "div");
            builder.AddAttribute(330, "class", "col-sm-3");
            builder.OpenElement(331, "label");
            builder.AddAttribute(332, "class", "form-label small");
            builder.AddContent(333, Resources.CommunityStart);
            builder.CloseElement();
            builder.OpenElement(335, "input");
            builder.AddAttribute(336, "class", "form-control form-control-sm event-start");
            builder.AddAttribute(337, "placeholder", "2026-11-20 18:00");
            builder.AddAttribute(338, "value", BindConverter.FormatValue(definition.Start));
            builder.AddAttribute(339, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Start = value, definition.Start));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(341, "div");
            builder.AddAttribute(342, "class", "col-sm-3");
            builder.OpenElement(343, "label");
            builder.AddAttribute(344, "class", "form-label small");
            builder.AddContent(345, Resources.CommunityEnd);
            builder.CloseElement();
            builder.OpenElement(347, "input");
            builder.AddAttribute(348, "class", "form-control form-control-sm event-end");
            builder.AddAttribute(349, "placeholder", "2026-11-27 23:59");
            builder.AddAttribute(350, "value", BindConverter.FormatValue(definition.End));
            builder.AddAttribute(351, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.End = value, definition.End));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(353, "div");
            builder.AddAttribute(354, "class", "col-sm-3");
            builder.OpenElement(355, "label");
            builder.AddAttribute(356, "class", "form-label small");
            builder.AddContent(357, Resources.CommunityCode);
            builder.CloseElement();
            builder.OpenElement(359, "input");
            builder.AddAttribute(360, "class", "form-control form-control-sm event-code");
            builder.AddAttribute(361, "value", BindConverter.FormatValue(definition.Code));
            builder.AddAttribute(362, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Code = value, definition.Code));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(364, "div");
            builder.AddAttribute(365, "class", "col-sm-3");
            builder.OpenElement(366, "label");
            builder.AddAttribute(367, "class", "form-label small");
            builder.AddContent(368, Resources.CommunityWinners);
            builder.CloseElement();
            builder.OpenElement(370, "input");
            builder.AddAttribute(371, "class", "form-control form-control-sm event-winners");
            builder.AddAttribute(372, "placeholder", "Ann, Bob");
            // Bound to the row's raw winners text, not to the definition's list; Apply splits it
            // on save.
            builder.AddAttribute(373, "value", BindConverter.FormatValue(row.WinnersText));
            builder.AddAttribute(374, "onchange", EventCallback.Factory.CreateBinder(this, value => row.WinnersText = value, row.WinnersText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(376, "div");
            builder.AddAttribute(377, "class", "col-sm-2");
            builder.OpenElement(378, "label");
            builder.AddAttribute(379, "class", "form-label small");
            builder.AddContent(380, Resources.CommunityCoins);
            builder.CloseElement();
            builder.OpenElement(382, "input");
            builder.AddAttribute(383, "class", "form-control form-control-sm event-coins");
            builder.AddAttribute(384, "type", "number");
            builder.AddAttribute(385, "min", "0");
            builder.AddAttribute(386, "value", BindConverter.FormatValue(definition.Reward.Coins, CultureInfo.InvariantCulture));
            // Negative amounts typed here are raised to zero by Apply on save.
            builder.AddAttribute(387, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Reward.Coins = value, definition.Reward.Coins, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(389, "div");
            builder.AddAttribute(390, "class", "col-sm-2");
            builder.OpenElement(391, "label");
            builder.AddAttribute(392, "class", "form-label small");
            builder.AddContent(393, Resources.CashShopCoinType);
            builder.CloseElement();
            builder.OpenElement(395, "select");
            builder.AddAttribute(396, "class", "form-select form-select-sm event-coin-type");
            builder.AddAttribute(397, "value", BindConverter.FormatValue(definition.Reward.CoinType));
            builder.AddAttribute(398, "onchange", EventCallback.Factory.CreateBinder<CashShopCoinType>(this, value => definition.Reward.CoinType = value, definition.Reward.CoinType));
            builder.SetUpdatesAttributeName("value");

            // Same option list as the one-time rewards: one option per distinct coin-type value.
            foreach (CashShopCoinType coinType in Enum.GetValues<CashShopCoinType>().Distinct())
            {
                builder.OpenElement(399, "option");
                builder.AddAttribute(400, "value", coinType);
                builder.AddContent(401, CashShopCoinCaption.Get(coinType));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(403, "div");
            builder.AddAttribute(404, "class", "col-sm-2");
            builder.OpenElement(405, "label");
            builder.AddAttribute(406, "class", "form-label small");
            builder.AddContent(407, Resources.CommunityZen);
            builder.CloseElement();
            builder.OpenElement(409, "input");
            builder.AddAttribute(410, "class", "form-control form-control-sm event-zen");
            builder.AddAttribute(411, "type", "number");
            builder.AddAttribute(412, "min", "0");
            builder.AddAttribute(413, "value", BindConverter.FormatValue(definition.Reward.Zen, CultureInfo.InvariantCulture));
            builder.AddAttribute(414, "onchange", EventCallback.Factory.CreateBinder(this, value => definition.Reward.Zen = value, definition.Reward.Zen, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(416, "div");
            builder.AddAttribute(417, "class", "col-sm-4");
            builder.OpenElement(418, "label");
            builder.AddAttribute(419, "class", "form-label small");
            builder.AddContent(420, Resources.MissionsItems);
            builder.CloseElement();
            builder.OpenElement(422, "input");
            builder.AddAttribute(423, "class", "form-control form-control-sm event-items");
            builder.AddAttribute(424, "placeholder", "14 13 0 1");
            builder.AddAttribute(425, "title", Resources.MissionsItemsHint);
            // Raw reward-item text, parsed by MissionConfigurationText.TryParseItems on save; a
            // parse failure keeps the old items and shows an error.
            builder.AddAttribute(426, "value", BindConverter.FormatValue(row.ItemsText));
            builder.AddAttribute(427, "onchange", EventCallback.Factory.CreateBinder(this, value => row.ItemsText = value, row.ItemsText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(429, "div");
            builder.AddAttribute(430, "class", "col-sm-2 d-flex align-items-end");
            builder.OpenElement(431, "button");
            builder.AddAttribute(432, "title", Resources.PageHelpHintDelete);
            builder.AddAttribute(433, "type", "button");
            builder.AddAttribute(434, "class", "btn btn-sm btn-outline-danger");
            // Removing only drops the row from the form. It is persisted on the next save, and
            // stored entries for that id stay in the store.
            builder.AddAttribute(435, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveEvent(row)));
            builder.AddContent(436, Resources.Remove);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The status line needs the engine and a non-blank id. EntriesOf receives the id as
            // currently typed, so renaming an event in the form shows the entries of the new name.
            if (_engine is { } eventEngine && !string.IsNullOrWhiteSpace(definition.Id))
            {
                IReadOnlyList<CommunityEventEntry> entries = eventEngine.EntriesOf(definition.Id);

                builder.OpenElement(437, "p");
                builder.AddAttribute(438, "class", "form-text mb-0 event-status");
                builder.AddContent(439, PhaseCaption(eventEngine, definition));
                builder.AddContent(440, " · ");
                // The first number counts entries not marked as winners, the second those marked
                // as winners.
                builder.AddContent(441, string.Format(Resources.CommunityEntries,
                    entries.Count(x => !x.Winner),
                    entries.Count(x => x.Winner)));

                if (entries.Count > 0)
                {
                    builder.OpenElement(442, "span");
                    builder.AddContent(443, " — ");
                    // Only the character names of the first 20 entries are listed, winners
                    // included.
                    builder.AddContent(444, string.Join(", ", entries.Take(20).Select(x => x.Character)));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(445, "button");
        builder.AddAttribute(446, "title", Resources.PageHelpHintCreate);
        builder.AddAttribute(447, "type", "button");
        builder.AddAttribute(448, "class", "btn btn-outline-primary btn-sm");
        builder.AddAttribute(449, "id", "community-add-event");
        // AddEvent appends a row with a fresh id; nothing is stored until Save.
        builder.AddAttribute(450, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddEvent));
        builder.AddContent(451, Resources.CommunityAddEvent);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The posts and the rare drops.
        builder.OpenElement(452, "section");
        builder.AddAttribute(453, "class", "card mb-3");
        builder.OpenElement(454, "div");
        builder.AddAttribute(455, "class", "card-body");
        builder.OpenElement(456, "h2");
        builder.AddAttribute(457, "class", "h5");
        builder.AddContent(458, Resources.CommunityPosts);
        builder.CloseElement();
        builder.OpenElement(460, "p");
        builder.AddAttribute(461, "class", "form-text");
        builder.AddContent(462, Resources.CommunityPostsHint);
        builder.CloseElement();

        builder.OpenElement(464, "div");
        builder.AddAttribute(465, "class", "table-responsive");
        builder.OpenElement(466, "table");
        builder.AddAttribute(467, "class", "table table-sm align-middle");
        builder.AddAttribute(468, "id", "community-posts");
        builder.OpenElement(469, "thead");
        builder.OpenElement(470, "tr");
        builder.OpenElement(471, "th");
        builder.AddContent(472, Resources.MissionsOn);
        builder.CloseElement();
        builder.OpenElement(474, "th");
        builder.AddContent(475, Resources.CommunityKind);
        builder.CloseElement();
        builder.AddMarkupContent(477, "<th>Discord</th>");
        builder.OpenElement(478, "th");
        builder.AddContent(479, Resources.CommunityWebsite);
        builder.CloseElement();
        builder.OpenElement(481, "th");
        builder.AddContent(482, Resources.CommunityTextEn);
        builder.CloseElement();
        builder.OpenElement(484, "th");
        builder.AddContent(485, Resources.CommunityTextVi);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(487, "tbody");

        // Builds a row for every CommunityPostKind value. configuration.Post(kind) supplies the
        // setting object that the row's inputs edit.
        foreach (CommunityPostKind kind in Enum.GetValues<CommunityPostKind>())
        {
            CommunityPostSetting post = configuration.Post(kind);

            builder.OpenElement(488, "tr");
            // data-kind renders the kind's enum name.
            builder.AddAttribute(489, "data-kind", kind);

            builder.OpenElement(490, "td");
            builder.OpenElement(491, "input");
            builder.AddAttribute(492, "class", "form-check-input post-on");
            builder.AddAttribute(493, "type", "checkbox");
            builder.AddAttribute(494, "aria-label", Resources.MissionsOn);
            builder.AddAttribute(495, "checked", BindConverter.FormatValue(post.Enabled));
            builder.AddAttribute(496, "onchange", EventCallback.Factory.CreateBinder(this, value => post.Enabled = value, post.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(498, "td");
            builder.AddContent(499, KindCaption(kind));
            builder.CloseElement();

            builder.OpenElement(501, "td");
            builder.OpenElement(502, "input");
            builder.AddAttribute(503, "class", "form-check-input post-discord");
            builder.AddAttribute(504, "type", "checkbox");
            builder.AddAttribute(505, "aria-label", "Discord");
            builder.AddAttribute(506, "checked", BindConverter.FormatValue(post.ToDiscord));
            builder.AddAttribute(507, "onchange", EventCallback.Factory.CreateBinder(this, value => post.ToDiscord = value, post.ToDiscord));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(509, "td");
            builder.OpenElement(510, "input");
            builder.AddAttribute(511, "class", "form-check-input post-website");
            builder.AddAttribute(512, "type", "checkbox");
            builder.AddAttribute(513, "aria-label", Resources.CommunityWebsite);
            builder.AddAttribute(514, "checked", BindConverter.FormatValue(post.ToWebsite));
            builder.AddAttribute(515, "onchange", EventCallback.Factory.CreateBinder(this, value => post.ToWebsite = value, post.ToWebsite));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(517, "td");
            builder.OpenElement(518, "input");
            builder.AddAttribute(519, "class", "form-control form-control-sm post-text-en");
            builder.AddAttribute(520, "style", "min-width: 16rem");
            builder.AddAttribute(521, "aria-label", Resources.CommunityTextEn);
            builder.AddAttribute(522, "value", BindConverter.FormatValue(post.TextEn));
            builder.AddAttribute(523, "onchange", EventCallback.Factory.CreateBinder(this, value => post.TextEn = value, post.TextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(525, "td");
            builder.OpenElement(526, "input");
            builder.AddAttribute(527, "class", "form-control form-control-sm post-text-vi");
            builder.AddAttribute(528, "style", "min-width: 16rem");
            builder.AddAttribute(529, "aria-label", Resources.CommunityTextVi);
            builder.AddAttribute(530, "value", BindConverter.FormatValue(post.TextVi));
            builder.AddAttribute(531, "onchange", EventCallback.Factory.CreateBinder(this, value => post.TextVi = value, post.TextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(533, "p");
        builder.AddAttribute(534, "class", "form-text");
        // Text describing the placeholders usable in the post texts.
        builder.AddContent(535, Resources.CommunityPlaceholders);
        builder.CloseElement();

        builder.OpenElement(537, "h3");
        builder.AddAttribute(538, "class", "h6 mt-3");
        builder.AddContent(539, Resources.CommunityRareDrops);
        builder.CloseElement();

        builder.OpenElement(541, "div");
        builder.AddAttribute(542, "class", "row g-2 align-items-end");
        builder.OpenElement(543, "div");
        builder.AddAttribute(544, "class", "col-sm-2");
        builder.OpenElement(545, "div");
        builder.AddAttribute(546, "class", "form-check");
        builder.OpenElement(547, "input");
        builder.AddAttribute(548, "class", "form-check-input");
        builder.AddAttribute(549, "type", "checkbox");
        builder.AddAttribute(550, "id", "community-drops-excellent");
        // The Excellent and Ancient switches are bound directly to the drop settings of the copy.
        builder.AddAttribute(551, "checked", BindConverter.FormatValue(configuration.Drops.Excellent));
        builder.AddAttribute(552, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Drops.Excellent = value, configuration.Drops.Excellent));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(554, "label");
        builder.AddAttribute(555, "class", "form-check-label");
        builder.AddAttribute(556, "for", "community-drops-excellent");
        builder.AddContent(557, Resources.CommunityExcellent);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(559, "div");
        builder.AddAttribute(560, "class", "form-check");
        builder.OpenElement(561, "input");
        builder.AddAttribute(562, "class", "form-check-input");
        builder.AddAttribute(563, "type", "checkbox");
        builder.AddAttribute(564, "id", "community-drops-ancient");
        builder.AddAttribute(565, "checked", BindConverter.FormatValue(configuration.Drops.Ancient));
        builder.AddAttribute(566, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Drops.Ancient = value, configuration.Drops.Ancient));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(568, "label");
        builder.AddAttribute(569, "class", "form-check-label");
        builder.AddAttribute(570, "for", "community-drops-ancient");
        builder.AddContent(571, Resources.CommunityAncient);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(573, "div");
        builder.AddAttribute(574, "class", "col-sm-2");
        builder.OpenElement(575, "label");
        builder.AddAttribute(576, "class", "form-label");
        builder.AddAttribute(577, "for", "community-drops-level");
        builder.AddContent(578, Resources.CommunityMinimumLevel);
        builder.CloseElement();
        builder.OpenElement(580, "input");
        builder.AddAttribute(581, "class", "form-control");
        builder.AddAttribute(582, "type", "number");
        builder.AddAttribute(583, "min", "0");
        builder.AddAttribute(584, "max", "15");
        builder.AddAttribute(585, "id", "community-drops-level");
        // The browser limits this input to 0 through 15, and Apply applies the same range on save.
        builder.AddAttribute(586, "value", BindConverter.FormatValue(configuration.Drops.MinimumLevel, CultureInfo.InvariantCulture));
        builder.AddAttribute(587, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.Drops.MinimumLevel = value, configuration.Drops.MinimumLevel, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(589, "div");
        builder.AddAttribute(590, "class", "col-sm-4");
        builder.OpenElement(591, "label");
        builder.AddAttribute(592, "class", "form-label");
        builder.AddAttribute(593, "for", "community-drops-items");
        builder.AddContent(594, Resources.CommunityDropItems);
        builder.CloseElement();
        builder.OpenElement(596, "input");
        builder.AddAttribute(597, "class", "form-control");
        builder.AddAttribute(598, "id", "community-drops-items");
        builder.AddAttribute(599, "placeholder", "14 13; 14 14");
        // Raw drop-item text; Apply parses it on save and keeps only the accepted entries.
        builder.AddAttribute(600, "value", BindConverter.FormatValue(_dropItemsText));
        builder.AddAttribute(601, "onchange", EventCallback.Factory.CreateBinder(this, value => _dropItemsText = value, _dropItemsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(603, "div");
        builder.AddAttribute(604, "class", "col-sm-2");
        builder.OpenElement(605, "label");
        builder.AddAttribute(606, "class", "form-label");
        builder.AddAttribute(607, "for", "community-drops-maps");
        builder.AddContent(608, Resources.CommunityDropMaps);
        builder.CloseElement();
        builder.OpenElement(610, "input");
        builder.AddAttribute(611, "class", "form-control");
        builder.AddAttribute(612, "id", "community-drops-maps");
        builder.AddAttribute(613, "placeholder", "0, 7");
        // Raw map text; Apply parses it on save into distinct map numbers.
        builder.AddAttribute(614, "value", BindConverter.FormatValue(_dropMapsText));
        builder.AddAttribute(615, "onchange", EventCallback.Factory.CreateBinder(this, value => _dropMapsText = value, _dropMapsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(617, "div");
        builder.AddAttribute(618, "class", "col-sm-2");
        builder.OpenElement(619, "label");
        builder.AddAttribute(620, "class", "form-label");
        builder.AddAttribute(621, "for", "community-drops-cooldown");
        builder.AddContent(622, Resources.CommunityDropCooldown);
        builder.CloseElement();
        builder.OpenElement(624, "input");
        builder.AddAttribute(625, "class", "form-control");
        builder.AddAttribute(626, "type", "number");
        // Only a minimum is set in the browser; Apply caps the cooldown at 3600 seconds.
        builder.AddAttribute(627, "min", "0");
        builder.AddAttribute(628, "id", "community-drops-cooldown");
        builder.AddAttribute(629, "value", BindConverter.FormatValue(configuration.DropCooldownSeconds, CultureInfo.InvariantCulture));
        builder.AddAttribute(630, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.DropCooldownSeconds = value, configuration.DropCooldownSeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(632, "p");
        builder.AddAttribute(633, "class", "form-text");
        builder.AddContent(634, Resources.CommunityDropsHint);
        builder.CloseElement();

        builder.OpenElement(636, "div");
        builder.AddAttribute(637, "class", "row g-2");
        builder.OpenElement(638, "div");
        builder.AddAttribute(639, "class", "col-sm-3");
        builder.OpenElement(640, "label");
        builder.AddAttribute(641, "class", "form-label");
        builder.AddAttribute(642, "for", "community-ladder-ranks");
        builder.AddContent(643, Resources.CommunityLadderRanks);
        builder.CloseElement();
        builder.OpenElement(645, "input");
        builder.AddAttribute(646, "class", "form-control");
        builder.AddAttribute(647, "type", "number");
        builder.AddAttribute(648, "min", "1");
        builder.AddAttribute(649, "max", "10");
        builder.AddAttribute(650, "id", "community-ladder-ranks");
        // The browser limits this input to 1 through 10, and Apply enforces the same range.
        builder.AddAttribute(651, "value", BindConverter.FormatValue(configuration.LadderRanksPosted, CultureInfo.InvariantCulture));
        builder.AddAttribute(652, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.LadderRanksPosted = value, configuration.LadderRanksPosted, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(654, "div");
        builder.AddAttribute(655, "class", "col-sm-3");
        builder.OpenElement(656, "label");
        builder.AddAttribute(657, "class", "form-label");
        builder.AddAttribute(658, "for", "community-highlights-shown");
        builder.AddContent(659, Resources.CommunityHighlightsShown);
        builder.CloseElement();
        builder.OpenElement(661, "input");
        builder.AddAttribute(662, "class", "form-control");
        builder.AddAttribute(663, "type", "number");
        builder.AddAttribute(664, "min", "1");
        builder.AddAttribute(665, "max", "100");
        builder.AddAttribute(666, "id", "community-highlights-shown");
        // The browser limits this input to 1 through 100, and Apply enforces the same range.
        builder.AddAttribute(667, "value", BindConverter.FormatValue(configuration.HighlightsShown, CultureInfo.InvariantCulture));
        builder.AddAttribute(668, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.HighlightsShown = value, configuration.HighlightsShown, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The actions.
        builder.OpenElement(669, "div");
        builder.AddAttribute(670, "class", "d-flex gap-2 mb-4");
        builder.OpenElement(671, "button");
        builder.AddAttribute(672, "title", Resources.PageHelpHintSave);
        builder.AddAttribute(673, "type", "button");
        builder.AddAttribute(674, "class", "btn btn-primary");
        builder.AddAttribute(675, "id", "community-save");
        // Disabled while a save is running, so only one save runs at a time.
        builder.AddAttribute(676, "disabled", _isSaving);
        builder.AddAttribute(677, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(678, Resources.Save);
        builder.CloseElement();
        builder.OpenElement(680, "button");
        builder.AddAttribute(681, "title", Resources.PageHelpHintRefresh);
        builder.AddAttribute(682, "type", "button");
        builder.AddAttribute(683, "class", "btn btn-outline-secondary");
        builder.AddAttribute(684, "disabled", _isSaving);
        // Reload reruns LoadAsync, which discards unsaved edits and listed errors and reopens the
        // engine.
        builder.AddAttribute(685, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddContent(686, Resources.GuildsReload);
        builder.CloseElement();
        builder.CloseElement();

        // The highlights.
        if (_engine is { } highlightsEngine)
        {
            // Passes 30 as the count of highlights to show; the whole section needs the engine.
            IReadOnlyList<CommunityHighlight> highlights = highlightsEngine.Highlights(30);

            builder.OpenElement(687, "section");
            builder.AddAttribute(688, "class", "card mb-3");
            builder.OpenElement(689, "div");
            builder.AddAttribute(690, "class", "card-body");
            builder.OpenElement(691, "h2");
            builder.AddAttribute(692, "class", "h5");
            builder.AddContent(693, Resources.CommunityHighlights);
            builder.CloseElement();

            if (highlights.Count == 0)
            {
                builder.OpenElement(694, "p");
                builder.AddAttribute(695, "class", "text-muted");
                builder.AddAttribute(696, "id", "community-highlights-empty");
                builder.AddContent(697, Resources.CommunityNoHighlights);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(698, "ul");
                builder.AddAttribute(699, "id", "community-highlights");

                foreach (CommunityHighlight highlight in highlights)
                {
                    builder.OpenElement(700, "li");
                    // Each entry shows the local time, the kind caption and the text in the page's
                    // language.
                    builder.AddContent(701, Local(highlight.AtUtc));
                    builder.AddContent(702, " · ");
                    builder.AddContent(703, KindCaption(highlight.Kind));
                    builder.AddContent(704, ": ");
                    // The Vietnamese text is shown under a "vi" UI culture and the English text
                    // otherwise.
                    builder.AddContent(705, IsVietnamese ? highlight.TextVi : highlight.TextEn);
                    builder.OpenElement(707, "button");
                    builder.AddAttribute(708, "title", Resources.PageHelpHintDelete);
                    builder.AddAttribute(709, "type", "button");
                    builder.AddAttribute(710, "class", "btn btn-link btn-sm text-danger p-0 ms-1 highlight-remove");
                    // Removal acts on the store at once, apart from Save; the captured highlight
                    // identifies the entry.
                    builder.AddAttribute(711, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveHighlight(highlight)));
                    builder.AddContent(712, Resources.Remove);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Converts a UTC time through the engine and formats it with the current UI culture, for
    /// example as a weekday, day, month, year and 24-hour time. It returns "-" when the time is
    /// null or no engine is loaded.
    /// </summary>
    private string Local(DateTime? utc) => utc is { } moment
        ? _engine?.ToLocal(moment).ToString("ddd d MMM yyyy HH:mm", CultureInfo.CurrentUICulture) ?? "-"
        : "-";

    /// <summary>
    /// Asks the engine for the event's phase at the current UTC time. Upcoming and Ended have their
    /// own captions; every other phase is shown as open.
    /// </summary>
    private string PhaseCaption(CommunityEngine engine, CommunityEventDefinition definition)
        => engine.Phase(definition, DateTime.UtcNow) switch
        {
            CommunityEventPhase.Upcoming => Resources.CommunityPhaseUpcoming,
            CommunityEventPhase.Ended => Resources.CommunityPhaseEnded,
            _ => Resources.CommunityPhaseOpen,
        };

    private async Task LoadAsync()
    {
        // Sets the loading flag and clears the old errors first, so a reload never shows messages
        // from an earlier save.
        _isLoading = true;
        _errors.Clear();

        try
        {
            (bool installed, bool isActive, CommunityConfiguration? configuration)
                = await PlugInSettings.ReadStoredAsync<CommunityConfiguration>(PersistenceContextProvider, typeof(CommunityPlugIn))
                    .ConfigureAwait(true);

            // When the plug-in is not installed, the configuration is set to null and the method
            // returns; the finally block still clears the loading flag.
            if (!installed)
            {
                _configuration = null;
                return;
            }

            // The stored activity becomes the switch's starting value and is compared against it
            // again on save.
            _isActive = isActive;
            // A fresh copy, so that cancelling does not alter the persisted configuration.
            CommunityConfiguration copy = configuration ?? new CommunityConfiguration();
            // The JSON round trip builds a separate object graph for the form. A missing
            // configuration starts from defaults, and so does a null result from deserialization.
            copy = JsonSerializer.Deserialize<CommunityConfiguration>(JsonSerializer.Serialize(copy)) ?? new CommunityConfiguration();
            _configuration = copy;

            // The rows are rebuilt from the copy, with keys taken from the ever-rising counter.
            _events.Clear();
            _events.AddRange(copy.Events.Select(e => new EventRow(e, _nextKey++)));
            // The drop lists are turned back into the raw text that Apply parses on save.
            _dropItemsText = string.Join("; ", copy.Drops.Items);
            _dropMapsText = string.Join(", ", copy.Drops.Maps);

            // The engine is opened over the copy and the store file named at load time, so render,
            // claims and highlights all read that store.
            _engine = new CommunityEngine(copy, CommunityStore.Open(copy.FileName));
        }
        catch (Exception exception)
        {
            // On failure the earlier state is kept, the error is logged, and a toast shows the
            // exception message.
            Logger.LogError(exception, "Error loading the community configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void AddEvent()
    {
        // The number starts at the row count plus one and goes up until no row on the form, no
        // loaded event and no stored entry uses that id, compared without regard to case as in
        // Apply. For example, with rows "event1" and "event3", "event3" is taken and "event4" is
        // chosen. Removed rows still count while their loaded event or stored entries remain.
        int number = _events.Count + 1;
        string id = $"event{number}";

        // The id is the permanent key of the claims; it must never repeat.
        while (_events.Any(e => string.Equals(e.Definition.Id, id, StringComparison.OrdinalIgnoreCase))
            || _configuration?.Events.Any(e => string.Equals(e.Id, id, StringComparison.OrdinalIgnoreCase)) == true
            || _engine?.EntriesOf(id).Count > 0)
            id = $"event{++number}";

        // Today's date at midnight in the engine's local time, or through HostSettings when no
        // engine is loaded. The new event starts at that midnight and ends at midnight seven days
        // later, both written as "yyyy-MM-dd HH:mm" in the invariant culture.
        DateTime today = (_engine?.ToLocal(DateTime.UtcNow) ?? HostSettings.ConvertFromUtc(DateTime.UtcNow)).Date;
        // The new row gets default English and Vietnamese titles and the next row key; it stays in
        // the form until saved or removed.
        _events.Add(new EventRow(
            new CommunityEventDefinition
            {
                Id = id,
                TitleEn = "Community event",
                TitleVi = "Sự kiện cộng đồng",
                Start = today.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                End = today.AddDays(7)
                    .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
            },
            _nextKey++));
    }

    /// <summary>
    /// Removes the row object itself; the definition leaves the configuration only when Apply
    /// rebuilds the event list on save.
    /// </summary>
    private void RemoveEvent(EventRow row)
        => _events.Remove(row);

    private void DecideZalo(string login, bool approve)
    {
        // A claim decision is written to the store at once, apart from Save, so it needs the
        // engine loaded with the page.
        CommunityEngine? engine = _engine;

        if (engine is null)
            return;

        // Only when the engine reports a change is the store saved, the decision logged and a
        // success toast shown; otherwise the click has no visible effect.
        if (engine.DecideZalo(login, approve, DateTime.UtcNow))
        {
            SaveStore(engine);
            Logger.LogInformation("The Zalo claim of {Login} was {Decision}.", login, approve ? "approved" : "rejected");
            ToastService.ShowSuccess(approve
                ? string.Format(Resources.CommunityZaloApproved, login)
                : string.Format(Resources.CommunityZaloRejected, login));
        }
    }

    private void RemoveHighlight(CommunityHighlight highlight)
    {
        CommunityEngine? engine = _engine;

        // The highlight is identified by its UTC time together with its English text; the store is
        // saved only when the engine removed an entry.
        if (engine is not null && engine.RemoveHighlight(highlight.AtUtc, highlight.TextEn))
            SaveStore(engine);
    }

    private void SaveStore(CommunityEngine engine)
    {
        // Holds the store's own lock while saving, so the write does not interleave with other
        // code that takes the same lock.
        lock (engine.Store.Lock)
            engine.Store.SaveIfChanged();
    }

    private async Task SaveAsync()
    {
        // Without a loaded configuration there is nothing to save.
        if (_configuration is null)
            return;

        _errors.Clear();
        // Apply normalizes the copy and returns its errors. The rows are passed as definitions
        // with their raw winners and items text.
        _errors.AddRange(Apply(_configuration,
            _events.Select(r => (r.Definition, r.WinnersText, r.ItemsText)).ToList(),
            _dropItemsText,
            _dropMapsText));

        // With any error, nothing is persisted; the messages render above the form while the
        // edited values stay in place.
        if (_errors.Count > 0)
            return;

        _isSaving = true;

        try
        {
            // PlugInConfiguration turns the configuration into its custom JSON, and "{}" is sent
            // when that comes back null.
            PlugInConfiguration pluginConfiguration = new();
            pluginConfiguration.SetConfiguration(_configuration);

            string json = pluginConfiguration.CustomConfiguration ?? "{}";
            // The plug-in type's GUID identifies the plug-in for the write operations.
            Guid pluginId = typeof(CommunityPlugIn).GUID;

            // The first call, with false, is a preview. If its result carries a confirmationToken,
            // the same call is repeated with true and that token to commit; without a token, no
            // second call is made.
            JsonObject preview = await PluginOperations
                .ReplaceFromPanelAsync(pluginId, _configuration, json, false)
                .ConfigureAwait(true);

            if (preview["confirmationToken"]?.GetValue<string?>() is string token)
                await PluginOperations.ReplaceFromPanelAsync(pluginId, _configuration, json, true, token)
                    .ConfigureAwait(true);

            (_, bool currentlyActive, _) = await PlugInSettings
                .ReadStoredAsync<CommunityConfiguration>(PersistenceContextProvider, typeof(CommunityPlugIn))
                .ConfigureAwait(true);

            // The stored activity is read after the configuration write, and the activation call
            // is only made when it differs from the switch.
            if (currentlyActive != _isActive)
            {
                // The activation change uses the same preview-then-confirm pair, keyed by its own
                // token.
                JsonObject activePreview = await PluginOperations.SetActiveAsync(pluginId, _isActive, false)
                    .ConfigureAwait(true);

                if (activePreview["confirmationToken"]?.GetValue<string?>() is { } activeToken)
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, true, activeToken)
                        .ConfigureAwait(true);
            }

            // Logs the number of saved events and the active flag, then confirms with a toast.
            Logger.LogInformation("Saved the community configuration: {Events} events, active: {Active}.",
                _configuration.Events.Count, _isActive);
            ToastService.ShowSuccess(Resources.CommunitySaved);

            // Reloading shows exactly what was stored and reopens the engine, which picks up a
            // changed file name.
            await LoadAsync()
                .ConfigureAwait(true);
        }
        catch (AdminOperationException exception)
        {
            // AdminOperationException messages are shown as they are, without logging; any other
            // exception is logged and shown inside the generic message.
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving the community configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            // Re-enables the Save and Reload buttons whether the save succeeded or failed.
            _isSaving = false;
        }
    }

    /// <summary>
    ///     An event of the form, together with the raw text of its winners and items.
    /// </summary>
    private sealed class EventRow
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EventRow" /> class.
        /// </summary>
        /// <param name="definition">The event definition.</param>
        /// <param name="key">The key which identifies the row on the page.</param>
        public EventRow(CommunityEventDefinition definition, int key)
        {
            // The definition is kept by reference, so the row's inputs edit the very object that
            // Apply later writes into the configuration.
            Definition = definition;
            Key = key;
            // Winners are joined with ", ", a separator that Apply's split accepts again on save.
            WinnersText = string.Join(", ", definition.Winners);
            // The items are shown in MissionConfigurationText's text form, which TryParseItems
            // reads back on save.
            ItemsText = MissionConfigurationText.FormatItems(definition.Reward.Items);
        }

        /// <summary>
        ///     Gets the event definition.
        /// </summary>
        public CommunityEventDefinition Definition { get; }

        /// <summary>
        ///     Gets the key which identifies the row on the page.
        /// </summary>
        public int Key { get; }

        /// <summary>
        ///     Gets or sets the winners, as entered.
        /// </summary>
        public string WinnersText { get; set; }

        /// <summary>
        ///     Gets or sets the reward items, as entered.
        /// </summary>
        public string ItemsText { get; set; }
    }
}
