/*
 * Runs the admin page for the gift-code plug-in, covering its stored plug-in settings, the code
 * definitions kept in a file-backed store, batch generation with a CSV download, and the
 * redemption log. OnInitializedAsync calls LoadAsync, which reads the stored configuration and
 * keeps two separate JSON copies of it: one is bound to the settings form, and the other builds a
 * GiftCodeEngine that opens the store by file name. BuildRenderTree draws the settings, an
 * optional CSV banner, either the code editor or the two "new" buttons, the code table and the
 * log. Code edits go into a CodeDraft that wraps a copy, and SaveCode validates it against every
 * other stored code before it writes under the store's lock. Saving the settings goes through
 * PluginWriteOperations as a preview followed by a confirmed apply, and then reloads everything.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Promotional codes: settings, codes, batches, redemptions and log.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/gift-codes")]
public class GiftCodes : ComponentBase
{
    /// <summary>Most codes a single batch can create.</summary>
    internal const int MaximumBatch = 10_000;

    /// <summary>Most redemption rows the log shows at once.</summary>
    internal const int LogShown = 200;

    /// <summary>The code being created or edited, with its batch settings.</summary>
    internal sealed class CodeDraft(GiftCodeDefinition code)
    {
        /// <summary>
        /// The definition that the editor binds to. For an existing code it is a JSON copy made by
        /// Copy, so the stored instance stays unchanged until SaveCode puts this object in its
        /// place.
        /// </summary>
        public GiftCodeDefinition Code { get; } = code;

        /// <summary>
        /// Tells SaveCode whether to add or to replace the definition. It also decides whether
        /// Validate checks the batch prefix and count, and whether the editor shows the batch
        /// fields as inputs.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>True when the code is the model of a generated batch.</summary>
        public bool IsBatch { get; set; }

        /// <summary>How many codes to generate when the batch is created.</summary>
        public int Count { get; set; }

        /// <summary>
        /// Validate normalizes this value. For a new batch it must be 0 to 12 characters from A-Z,
        /// 0-9, underscore and hyphen. SaveCode uses it only when it creates a batch. Edits keep
        /// the stored prefix.
        /// </summary>
        public string Prefix { get; set; } = string.Empty;

        /// <summary>
        /// Length of each generated batch code. Validate clamps it to 4..16 for new batches, and
        /// GenerateCodes receives it. It defaults to 8.
        /// </summary>
        public int Length { get; set; } = 8;
    }

    /// <summary>
    /// Copy of the plug-in configuration that the settings form binds to. Null means the stored
    /// settings could not be read, and the page then shows only the not-installed notice.
    /// </summary>
    private GiftCodesConfiguration? _configuration;
    /// <summary>
    /// Engine built from its own configuration copy. Typing in the settings form therefore does not
    /// change the zone or file the engine uses until the settings are saved and LoadAsync rebuilds
    /// it.
    /// </summary>
    private GiftCodeEngine? _engine;
    /// <summary>
    /// A non-null draft shows the editor in place of the new-code and new-batch buttons.
    /// CancelEdit, a successful SaveCode, or deleting the code being edited sets it back to null.
    /// </summary>
    private CodeDraft? _draft;
    /// <summary>
    /// Validation and save messages that the editor lists. NewCode, Edit, CancelEdit, SaveCode and
    /// LoadAsync clear it, so old messages never carry over to another draft.
    /// </summary>
    private readonly List<string> _errors = [];
    /// <summary>
    /// Text that the log filter box binds to on every keystroke. Log trims it before matching, so a
    /// filter of only spaces shows everything.
    /// </summary>
    private string _logFilter = string.Empty;
    /// <summary>
    /// Id of the code whose delete button was clicked once. A second click on the same row deletes
    /// that code. A click on another row moves the pending confirmation to that row.
    /// </summary>
    private string? _confirmDelete;
    /// <summary>
    /// File name and data URI of the most recently prepared CSV. The download banner shows while
    /// this is set. The close button, NewCode and Edit clear it.
    /// </summary>
    private (string Name, string Href)? _csv;
    /// <summary>
    /// State of the "active" switch. SaveSettingsAsync compares it with the stored flag and changes
    /// activation only when the two differ.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts as true, so the first render, which happens before LoadAsync finishes, shows the
    /// loading text and not the not-installed notice.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Set while SaveSettingsAsync runs, and passed to the save button as its disabled state so a
    /// second save cannot start during the first.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Used by PlugInSettings.ReadStoredAsync, both when the page loads and to re-read the active
    /// flag after the settings are replaced.
    /// </summary>
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    /// <summary>
    /// Every settings write goes through this service in two calls: a preview with apply false that
    /// may return a confirmationToken, then an apply with that token.
    /// </summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<GiftCodes> Logger { get; set; } = null!;

    /// <summary>
    /// Normalizes the draft in place and returns all problems found. An empty list means SaveCode
    /// may store it. The others set holds the normalized codes of every other definition, so an
    /// edit never clashes with itself. Batch drafts skip the single-code checks and instead check
    /// prefix, count and length, but only when new. Both kinds pass through the date, reward, limit
    /// and class rules. Values that are out of range but harmless are clamped silently, and only
    /// the rest become messages.
    /// </summary>
    internal static List<string> Validate(CodeDraft draft, ISet<string> others, TimeZoneInfo zone)
    {
        var errors = new List<string>();
        var code = draft.Code;
        // A null note becomes an empty string, and surrounding spaces are removed before storing.
        code.Note = code.Note?.Trim() ?? string.Empty;
        if (draft.IsBatch)
        {
            // Normalized for existing batches as well, although SaveCode keeps the stored prefix
            // for them and ignores this value.
            draft.Prefix = GiftCodeEngine.Normalize(draft.Prefix);
            if (draft.IsNew)
            {
                // The length limit is checked after normalizing. A 13-character prefix fails, and
                // an empty prefix passes.
                if (draft.Prefix.Length > 12 || (draft.Prefix.Length > 0 && !Regex.IsMatch(draft.Prefix, "^[A-Z0-9_-]+$")))
                {
                    errors.Add(Resources.GiftCodesErrorPrefix);
                }

                // Example: a count of 0 or of 10,001 adds the count message, which is formatted
                // with MaximumBatch. A count of 10,000 passes.
                if (draft.Count < 1 || draft.Count > MaximumBatch)
                {
                    errors.Add(string.Format(CultureInfo.CurrentCulture, Resources.GiftCodesErrorCount,
                        MaximumBatch));
                }

                // Clamped rather than reported. A length of 3 becomes 4, and 20 becomes 16, so
                // GenerateCodes always receives a value from 4 to 16.
                draft.Length = Math.Clamp(draft.Length, 4, 16);
            }

            // Batch codes are forced to be non-public. The editor hides the public switch for
            // batches, so this also resets a value that a copied definition may still carry.
            code.Public = false;
        }
        else
        {
            // Normalized before the checks, so the stored code has the same form as the normalized
            // entries in others, which SaveCode builds the same way.
            code.Code = GiftCodeEngine.Normalize(code.Code);
            if (!GiftCodeEngine.IsValidCode(code.Code))
            {
                errors.Add(Resources.GiftCodesErrorCode);
            }
            else if (others.Contains(code.Code))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Resources.GiftCodesErrorDuplicate,
                    code.Code));
            }
        }

        // Each non-blank date is parsed with TopRaceEngine.ParseLocal. An unparseable value adds
        // the dates message. A parsed value is rewritten in the fixed "yyyy-MM-dd HH:mm" form, so
        // DatesText and later edits see one format. A blank field becomes an empty string, which
        // means that side is open.
        DateTime? start = null;
        DateTime? end = null;
        if (!string.IsNullOrWhiteSpace(code.Start))
        {
            start = TopRaceEngine.ParseLocal(code.Start);
            if (!start.HasValue)
            {
                errors.Add(Resources.GiftCodesErrorDates);
            }
            else
            {
                code.Start = start.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
        }
        else
        {
            code.Start = string.Empty;
        }

        if (!string.IsNullOrWhiteSpace(code.End))
        {
            end = TopRaceEngine.ParseLocal(code.End);
            if (!end.HasValue)
            {
                errors.Add(Resources.GiftCodesErrorDates);
            }
            else
            {
                code.End = end.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
        }
        else
        {
            code.End = string.Empty;
        }

        // Both times are converted from the engine zone to UTC before the comparison, so the order
        // is checked on real instants even across an offset change. The comparison is <=, so equal
        // start and end times fail. For example, start 18:00 and end 18:00 on the same day adds
        // the dates message.
        if (start.HasValue && end.HasValue && TopRaceEngine.LocalToUtc(end.Value, zone) <=
            TopRaceEngine.LocalToUtc(start.Value, zone))
        {
            errors.Add(Resources.GiftCodesErrorDates);
        }

        // Negative coin and zen amounts are raised to 0 and not reported. This happens before the
        // IsEmpty check, so a reward whose only value was negative may then count as empty.
        var reward = code.Reward;
        reward.Coins = Math.Max(0, reward.Coins);
        reward.Zen = Math.Max(0, reward.Zen);
        foreach (var item in reward.Items)
        {
            // Bounds per item: group 0-15, number 0-511, level at most 15, count 1-50, option
            // level at most 7, excellent options at most 63. These match the min and max
            // attributes of the item inputs. The browser does not enforce those attributes on the
            // bound values, so this check is what applies.
            if (item.Group is < 0 or > 15 || item.Number is < 0 or > 511 ||
                item.Level > 15 || item.Count is < 1 or > 50 ||
                item.OptionLevel > 7 ||
                item.ExcellentOptions > 63)
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, Resources.GiftCodesErrorItem,
                    item.Group, item.Number));
            }
        }

        // Rejects a reward that the model reports as empty after clamping, so a code cannot be
        // saved that grants nothing.
        if (reward.IsEmpty)
        {
            errors.Add(Resources.GiftCodesErrorReward);
        }

        // Negative limits are clamped. A value of 0 for MaxUses or MaxLevel reads as "no limit" in
        // UsesText and LimitText. MaxResets uses -1 for no limit, so its floor is -1 and not 0.
        code.MaxUses = Math.Max(0, code.MaxUses);
        code.MinLevel = Math.Max(0, code.MinLevel);
        code.MaxLevel = Math.Max(0, code.MaxLevel);
        code.MinResets = Math.Max(0, code.MinResets);
        code.MaxResets = Math.Max(-1, code.MaxResets);
        // Example: MinLevel 50 with MaxLevel 10 fails, while MaxLevel 0 with MinLevel 50 passes
        // because 0 means open-ended. MinResets 1 with MaxResets 0 fails, and MaxResets -1 passes
        // with any minimum.
        if ((code.MaxLevel > 0 && code.MaxLevel < code.MinLevel) ||
            (code.MaxResets >= 0 && code.MaxResets < code.MinResets))
        {
            errors.Add(Resources.GiftCodesErrorLimits);
        }

        // Duplicates are removed and the classes are sorted, so the stored list does not depend on
        // the order in which the checkboxes were clicked.
        code.Classes = [.. code.Classes.Distinct().OrderBy(c => c)];
        return errors;
    }

    /// <summary>
    /// Builds a data URI that carries the whole CSV as base64. The UTF-8 preamble bytes come before
    /// the rows, so the downloaded file starts with a byte order mark. The file is held in the href
    /// itself, so a large batch gives a long attribute.
    /// </summary>
    internal static string CsvHref(string csv)
    {
        byte[] bom = Encoding.UTF8.GetPreamble();
        byte[] rows = Encoding.UTF8.GetBytes(csv);
        return "data:text/csv;charset=utf-8;base64," + Convert.ToBase64String([.. bom, .. rows]);
    }

    /// <summary>
    /// Takes the class captions from the TopRaces page, so both pages show the same class names.
    /// </summary>
    internal static string ClassCaption(TopRaceClass value) => TopRaces.ClassCaption(value);

    /// <summary>
    /// The data is loaded before the base call. The render that Blazor performs before this task
    /// completes shows the loading text, because _isLoading starts as true.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadAsync().ConfigureAwait(true);
        await base.OnInitializedAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Every sequence number is a constant tied to its call site. Each Build helper opens a region,
    /// so the numbers inside it restart at 0 without clashing with the numbers here. Rendering
    /// stops early while loading and when no configuration was read. Otherwise the settings, the
    /// CSV banner, the editor or the new-code buttons, the code table and the log follow in that
    /// order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, Resources.GiftCodesPage);
        }));
        builder.CloseComponent();
        builder.OpenComponent<RENVOLOR.Web.Shared.Components.Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", Resources.GiftCodesPage);
        builder.CloseComponent();
        builder.OpenElement(7, "h1");
        builder.AddContent(8, Resources.GiftCodesPage);
        builder.CloseElement();
        builder.OpenComponent<RENVOLOR.Web.AdminPanel.Components.PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextGiftCodes);
        builder.CloseComponent();
        builder.OpenElement(11, "p");
        builder.AddAttribute(12, "class", "text-muted");
        builder.AddContent(13, Resources.GiftCodesPageDescription);
        builder.CloseElement();

        if (_isLoading)
        {
            builder.OpenElement(14, "p");
            builder.AddContent(15, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Reached when ReadStoredAsync reported failure, or when the first load threw before a
        // configuration was set.
        if (_configuration is not { } configuration)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "alert alert-warning");
            builder.AddAttribute(18, "role", "status");
            builder.AddContent(19, Resources.GiftCodesNotInstalled);
            builder.CloseElement();
            return;
        }

        BuildSettings(builder, 20, configuration);

        // Banner for the CSV that PrepareCsv prepared last. The download attribute gives the link
        // the prepared file name, and the close button clears _csv so the banner is removed.
        if (_csv is { } csv)
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "alert alert-success");
            builder.AddAttribute(23, "role", "status");
            builder.AddAttribute(24, "id", "gift-codes-csv");
            builder.OpenElement(25, "a");
            builder.AddAttribute(26, "title", Resources.PageHelpHintNavigate);
            builder.AddAttribute(27, "class", "btn btn-sm btn-success");
            builder.AddAttribute(28, "href", csv.Href);
            builder.AddAttribute(29, "download", csv.Name);
            builder.AddAttribute(30, "id", "gift-codes-csv-link");
            builder.AddContent(31, string.Format(Resources.GiftCodesDownloadCsv, csv.Name));
            builder.CloseElement();
            builder.AddMarkupContent(32, "\n");
            BuildButton(builder, 33, Resources.PageHelpHintCancel, "btn btn-sm btn-link", null,
                OnClick(() => _csv = null), Resources.Close);
            builder.CloseElement();
        }

        // Either the editor or the two create buttons is shown, never both. Starting a new code
        // discards any open draft.
        if (_draft is { } draft)
        {
            BuildEditor(builder, 34, draft);
        }
        else
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "mb-3 d-flex gap-2");
            BuildButton(builder, 37, Resources.PageHelpHintCreate, "btn btn-outline-primary", "gift-codes-new",
                OnClick(() => NewCode(false)), Resources.GiftCodesNewCode);
            builder.AddMarkupContent(38, "\n");
            BuildButton(builder, 39, Resources.PageHelpHintCreate, "btn btn-outline-primary", "gift-codes-new-batch",
                OnClick(() => NewCode(true)), Resources.GiftCodesNewBatch);
            builder.CloseElement();
        }

        BuildCodes(builder, 40);
        BuildLog(builder, 41);
    }

    /// <summary>
    /// Deep copy made by a JSON round trip, so editor bindings change only the copy. If
    /// deserialization yields null, a blank definition is returned.
    /// </summary>
    private static GiftCodeDefinition Copy(GiftCodeDefinition code) =>
        JsonSerializer.Deserialize<GiftCodeDefinition>(JsonSerializer.Serialize(code)) ?? new GiftCodeDefinition();

    /// <summary>
    /// Builds the reward cell. Example: Coins 1500, Zen 0 and one item with group 14, number 13,
    /// level 0 and count 2 give "1,500 &lt;coin caption&gt;, 14 13 x2" with current-culture
    /// grouping. Zero coins, zero zen and items with a count of 0 are left out, the level appears
    /// as "+n" only when it is above 0, and nothing at all gives "-".
    /// </summary>
    private static string RewardText(GiftCodeReward reward)
    {
        var parts = new List<string>();
        if (reward.Coins > 0)
        {
            parts.Add($"{reward.Coins:N0} {Services.CashShopCoinCaption.Get(reward.CoinType)}");
        }

        if (reward.Zen > 0)
        {
            parts.Add($"{reward.Zen:N0} zen");
        }

        foreach (var item in reward.Items.Where(i => i.Count > 0))
        {
            parts.Add($"{item.Group} {item.Number}{(item.Level > 0 ? $" +{item.Level}" : string.Empty)}" +
                      $" x{item.Count}");
        }

        return parts.Count > 0 ? string.Join(", ", parts) : "-";
    }

    /// <summary>
    /// Writes a thead row with one th per column, and a title attribute only when the title is not
    /// null. The region lets the loop reuse sequence numbers 2 to 4 for every column. When
    /// emptyLast is true, a blank header is added over the action column.
    /// </summary>
    private static void BuildHeaderRow(RenderTreeBuilder builder, int sequence, bool emptyLast,
        params (string Caption, string? Title)[] columns)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "thead");
        builder.OpenElement(1, "tr");
        foreach (var (caption, title) in columns)
        {
            builder.OpenElement(2, "th");
            builder.AddAttribute(3, "title", title);
            builder.AddContent(4, caption);
            builder.CloseElement();
        }

        if (emptyLast)
        {
            builder.AddMarkupContent(5, "<th></th>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Sydney converts a stored UTC log time into the engine clock's zone and formats it with the
    /// UI culture. SpecifyKind marks the value as UTC first, because
    /// TimeZoneInfo.ConvertTimeFromUtc rejects a value whose kind is Local. It returns an empty
    /// string when no engine exists.
    /// </summary>
    private string Sydney(DateTime utc) =>
        _engine is { } engine
            ? TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), engine.Clock.TimeZone)
                .ToString("ddd d MMM yyyy HH:mm", CultureInfo.CurrentUICulture)
            : string.Empty;

    /// <summary>
    /// Takes a snapshot list under the store lock, newest first by CreatedAtUtc, so rendering does
    /// not walk the store's own list while it may change. The rows are still the stored objects
    /// themselves, which is why SetEnabled can change them directly.
    /// </summary>
    private List<GiftCodeDefinition> Codes()
    {
        var engine = _engine;
        if (engine is null)
        {
            return [];
        }

        lock (engine.Store.Lock)
        {
            return engine.Store.Data.Codes.OrderByDescending(c => c.CreatedAtUtc).ToList();
        }
    }

    /// <summary>
    /// Matches the trimmed filter case-insensitively as a substring of the code, the login or the
    /// character name, and keeps the first LogShown matches in the order the store holds them. The
    /// filter string is captured before the lock is taken.
    /// </summary>
    private List<GiftCodeLogEntry> Log()
    {
        var engine = _engine;
        if (engine is null)
        {
            return [];
        }

        var filter = _logFilter.Trim();
        lock (engine.Store.Lock)
        {
            return engine.Store.Data.Log
                .Where(e => filter.Length == 0 ||
                            e.Code.Contains(filter, StringComparison.OrdinalIgnoreCase) ||
                            e.Login.Contains(filter, StringComparison.OrdinalIgnoreCase) ||
                            e.CharacterName.Contains(filter, StringComparison.OrdinalIgnoreCase))
                .Take(LogShown)
                .ToList();
        }
    }

    /// <summary>
    /// Example: 3 uses with MaxUses 10 gives "3 / 10", and with MaxUses 0 gives "3". Without an
    /// engine the use count is 0.
    /// </summary>
    private string UsesText(GiftCodeDefinition code)
    {
        var uses = _engine?.UsesOf(code.Id) ?? 0;
        return code.MaxUses > 0 ? $"{uses:N0} / {code.MaxUses:N0}" : $"{uses:N0}";
    }

    /// <summary>
    /// Joins the rule captions with " · ". Example: once per account, MinLevel 0, MaxLevel 80 and
    /// MaxResets -1 gives the account caption plus "&lt;level&gt; 1-80", because a minimum of 0 is
    /// shown as 1. MinResets 2 with MaxResets -1 adds "&lt;resets&gt; 2-∞". A resets part appears
    /// when MinResets is above 0 or MaxResets is 0 or more.
    /// </summary>
    private string LimitText(GiftCodeDefinition code)
    {
        var parts = new List<string>
        {
            code.Limit == GiftCodeLimit.OncePerCharacter ? Resources.GiftCodesOncePerCharacter : Resources.GiftCodesOncePerAccount
        };
        if (code.OncePerNetwork)
        {
            parts.Add(Resources.GiftCodesOncePerNetwork);
        }

        if (code.OncePerDevice)
        {
            parts.Add(Resources.GiftCodesOncePerDevice);
        }

        if (code.MinLevel > 0 || code.MaxLevel > 0)
        {
            parts.Add($"{Resources.GiftCodesLevel} {(code.MinLevel > 0 ? code.MinLevel : 1)}-" +
                      $"{(code.MaxLevel > 0 ? code.MaxLevel.ToString(CultureInfo.InvariantCulture) : "∞")}");
        }

        if (code.MinResets > 0 || code.MaxResets >= 0)
        {
            parts.Add($"{Resources.GiftCodesResets} {code.MinResets}-" +
                      $"{(code.MaxResets >= 0 ? code.MaxResets.ToString(CultureInfo.InvariantCulture) : "∞")}");
        }

        if (code.Classes.Count > 0)
        {
            parts.Add(string.Join("/", code.Classes.Select(ClassCaption)));
        }

        return string.Join(" · ", parts);
    }

    /// <summary>
    /// When both dates are empty, the "always" caption is shown. A one-sided window shows "…" on
    /// the open side, for example "… – &lt;end&gt;". The values are the fixed-format strings that
    /// Validate writes.
    /// </summary>
    private string DatesText(GiftCodeDefinition code)
    {
        if (string.IsNullOrEmpty(code.Start) && string.IsNullOrEmpty(code.End))
        {
            return Resources.GiftCodesAlways;
        }

        return (code.Start.Length > 0 ? code.Start : "…") + " – " +
               (code.End.Length > 0 ? code.End : "…");
    }

    /// <summary>
    /// Reads the stored settings for GiftCodesPlugIn. If the read fails, _configuration is set to
    /// null so the page shows the not-installed notice. On success it stores the active flag and
    /// builds two independent JSON copies, a null configuration becoming defaults. The form copy is
    /// kept, and the engine copy opens the store from its FileName. An exception is logged and
    /// shown as a toast, and the fields keep whatever they held before. In every case _isLoading is
    /// reset.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _errors.Clear();
        try
        {
            var (readSuccess, isActive, configuration) = await PlugInSettings.ReadStoredAsync<GiftCodesConfiguration>(
                PersistenceContextProvider, typeof(GiftCodesPlugIn)).ConfigureAwait(true);
            if (!readSuccess)
            {
                _configuration = null;
                return;
            }

            _isActive = isActive;
            var configurationCopy = configuration ?? new GiftCodesConfiguration();
            configurationCopy = JsonSerializer.Deserialize<GiftCodesConfiguration>(
                JsonSerializer.Serialize(configurationCopy)) ?? new GiftCodesConfiguration();
            _configuration = configurationCopy;
            var engineCopy = JsonSerializer.Deserialize<GiftCodesConfiguration>(
                JsonSerializer.Serialize(configurationCopy)) ?? new GiftCodesConfiguration();
            _engine = new GiftCodeEngine(engineCopy, GiftCodeStore.Open(engineCopy.FileName));
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading the gift codes configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Clamps the numeric settings first, so the clamped values are what gets stored and what the
    /// form shows afterwards. Example: WrongTriesLimit 0 becomes 1, and LogKept 5 becomes 10. It
    /// then replaces the stored configuration, syncs the active flag if it changed, and reloads the
    /// page.
    /// </summary>
    private async Task SaveSettingsAsync()
    {
        if (_configuration is not { } configuration)
        {
            return;
        }

        configuration.WrongTriesLimit = Math.Clamp(configuration.WrongTriesLimit, 1, 1000);
        configuration.WrongTriesWindowMinutes = Math.Clamp(configuration.WrongTriesWindowMinutes, 1, 10_080);
        configuration.LogKept = Math.Clamp(configuration.LogKept, 10, 100_000);

        _isSaving = true;
        try
        {
            // The configuration is wrapped in a PlugInConfiguration to obtain its
            // CustomConfiguration JSON. When that is null, "{}" is sent.
            var container = new PlugInConfiguration();
            container.SetConfiguration(configuration);
            string customJson = container.CustomConfiguration ?? "{}";
            var pluginId = typeof(GiftCodesPlugIn).GUID;
            var preview = await PluginOperations.ReplaceFromPanelAsync(
                                pluginId,
                                configuration,
                                customJson,
                                apply: false).ConfigureAwait(true);
            // The preview result carries an optional confirmationToken. The apply call runs only
            // when a token is present, and it passes that token back.
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(
                    pluginId,
                    configuration,
                    customJson,
                    apply: true,
                    confirmationToken: token).ConfigureAwait(true);
            }

            // The active flag is re-read from storage after the replace, and activation is changed
            // only when the stored state differs from the switch. It uses the same
            // preview-then-apply steps with its own token.
            var (_, activeNow, _) = await PlugInSettings.ReadStoredAsync<GiftCodesConfiguration>(
                PersistenceContextProvider, typeof(GiftCodesPlugIn)).ConfigureAwait(true);
            if (activeNow != _isActive)
            {
                var activePreview = await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: false)
                    .ConfigureAwait(true);
                var activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: true,
                        confirmationToken: activeToken).ConfigureAwait(true);
                }
            }

            Logger.LogInformation("Saved the gift codes settings, active: {Active}.", _isActive);
            ToastService.ShowSuccess(Resources.GiftCodesSaved);
            // Reloading brings the form back in line with storage and rebuilds the engine, so a
            // changed file name or time zone takes effect here.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Messages from AdminOperationException are shown as they are and not logged. Other
            // exceptions are logged and shown with the generic unexpected-error text.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving the gift codes settings.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Opens a fresh draft. A single code starts as "GIFT" plus one generated 6-character code.
    /// That code is generated with an empty exclusion set, so whether it is unique is checked later
    /// by Validate when saving. A batch starts with an empty Code, a fixed default prefix, 50 codes
    /// and length 8. The default reward of 100 coins lets a new draft pass the empty-reward check.
    /// </summary>
    private void NewCode(bool batch)
    {
        _errors.Clear();
        _csv = null;
        _draft = new CodeDraft(new GiftCodeDefinition
        {
            Code = batch ? string.Empty : "GIFT" + GiftCodeEngine.GenerateCodes(string.Empty, 1, 6, new HashSet<string>())[0],
            Reward = new GiftCodeReward { Coins = 100 },
            Limit = GiftCodeLimit.OncePerAccount
        })
        {
            IsNew = true,
            IsBatch = batch,
            Prefix = batch ? "RENVOLOR" : string.Empty,
            Count = batch ? 50 : 1,
            Length = 8
        };
    }

    /// <summary>
    /// Opens an editor on a copy of the stored code. Prefix and Count are taken from the stored
    /// batch for display only. SaveCode keeps the stored BatchCodes and BatchPrefix for existing
    /// codes, so a batch's codes cannot be changed here.
    /// </summary>
    private void Edit(GiftCodeDefinition code)
    {
        _errors.Clear();
        _csv = null;
        _draft = new CodeDraft(Copy(code))
        {
            IsNew = false,
            IsBatch = code.IsBatch,
            Prefix = code.BatchPrefix,
            Count = code.BatchCodes.Count
        };
    }

    /// <summary>
    /// Drops the draft copy. The store is never touched, so any unsaved edits are lost.
    /// </summary>
    private void CancelEdit()
    {
        _draft = null;
        _errors.Clear();
    }

    /// <summary>
    /// The class is removed first and then added back when on, so repeated change events never
    /// leave it in the list twice.
    /// </summary>
    private void ToggleClass(TopRaceClass value, bool on)
    {
        if (_draft is not { } draft)
        {
            return;
        }

        draft.Code.Classes.Remove(value);
        if (on)
        {
            draft.Code.Classes.Add(value);
        }
    }

    /// <summary>
    /// Saves the open draft. It gathers the codes of every other definition under the lock, with
    /// single codes normalized and batch codes added as stored, compared ordinally. It validates
    /// against that set. It then takes the lock again to add or replace the definition, marks the
    /// codes as changed and saves. On success the editor closes, and a newly created batch gets its
    /// CSV prepared. InvalidOperationException messages are shown in the editor's error list.
    /// </summary>
    private void SaveCode()
    {
        if (_draft is not { } draft || _engine is not { } engine)
        {
            return;
        }

        _errors.Clear();
        var store = engine.Store;
        // This set also serves as the exclusion set when a new batch is generated, so generated
        // codes avoid every code that existed when the snapshot was taken.
        var others = new HashSet<string>(StringComparer.Ordinal);
        lock (store.Lock)
        {
            foreach (var other in store.Data.Codes.Where(c => c.Id != draft.Code.Id))
            {
                if (!other.IsBatch)
                {
                    others.Add(GiftCodeEngine.Normalize(other.Code));
                }

                others.UnionWith(other.BatchCodes);
            }
        }

        _errors.AddRange(Validate(draft, others, engine.Clock.TimeZone));
        if (_errors.Count > 0)
        {
            return;
        }

        var code = draft.Code;
        try
        {
            lock (store.Lock)
            {
                if (draft.IsNew)
                {
                    // Id and creation time are set only for new codes. Edits keep both values from
                    // the copy, so the code keeps its place in the newest-first list.
                    code.Id = GiftCodeEngine.NewId();
                    code.CreatedAtUtc = DateTime.UtcNow;
                    if (draft.IsBatch)
                    {
                        // A batch model stores an empty Code. Its redeemable codes live in
                        // BatchCodes, and BatchPrefix records the prefix for display and file
                        // names.
                        code.Code = string.Empty;
                        code.BatchPrefix = draft.Prefix;
                        code.BatchCodes = GiftCodeEngine.GenerateCodes(draft.Prefix, draft.Count, draft.Length, others);
                    }

                    store.Data.Codes.Add(code);
                }
                else
                {
                    var index = store.Data.Codes.FindIndex(c => c.Id == code.Id);
                    if (index < 0)
                    {
                        // The code was removed from the store after the editor opened. The draft
                        // stays open so the message can be shown.
                        _errors.Add(Resources.GiftCodesErrorGone);
                        return;
                    }

                    // Stored batch data replaces whatever the copy holds, so editing a batch never
                    // regenerates or drops its codes.
                    code.BatchCodes = store.Data.Codes[index].BatchCodes;
                    code.BatchPrefix = store.Data.Codes[index].BatchPrefix;
                    store.Data.Codes[index] = code;
                }

                // SetEnabled and Delete use the same two steps, and all of them run inside the
                // lock, so no other writer can change the data between the change and the save.
                store.CodesChanged();
                store.SaveIfChanged();
            }

            Logger.LogInformation("Saved the gift code {Id} ({Code}).", code.Id, code.DisplayCode);
            ToastService.ShowSuccess(string.Format(CultureInfo.CurrentCulture, Resources.GiftCodesCodeSaved,
                code.DisplayCode));
            _draft = null;
            // The local draft keeps the flags after _draft is cleared. Only a newly created batch
            // opens the CSV banner by itself.
            if (draft.IsNew && draft.IsBatch)
            {
                PrepareCsv(code);
            }
        }
        catch (InvalidOperationException ex)
        {
            _errors.Add(ex.Message);
        }
    }

    /// <summary>
    /// The row object comes from Codes() and is the stored instance itself, so the flag is changed
    /// in place under the lock and then saved. When no engine exists, nothing happens.
    /// </summary>
    private void SetEnabled(GiftCodeDefinition code, bool enabled)
    {
        if (_engine is not { } engine)
        {
            return;
        }

        lock (engine.Store.Lock)
        {
            code.Enabled = enabled;
            engine.Store.CodesChanged();
            engine.Store.SaveIfChanged();
        }

        Logger.LogInformation("Gift code {Id} switched {State}.", code.Id, enabled ? "on" : "off");
    }

    /// <summary>
    /// Uses two clicks. Example: clicking delete on A sets _confirmDelete to A and the button turns
    /// red. Clicking delete on B moves the confirmation to B. Clicking B again deletes B. The
    /// editor closes if it held the deleted code.
    /// </summary>
    private void Delete(GiftCodeDefinition code)
    {
        if (_confirmDelete != code.Id)
        {
            _confirmDelete = code.Id;
            return;
        }

        _confirmDelete = null;
        if (_engine is not { } engine)
        {
            return;
        }

        lock (engine.Store.Lock)
        {
            engine.Store.Data.Codes.RemoveAll(c => c.Id == code.Id);
            engine.Store.CodesChanged();
            engine.Store.SaveIfChanged();
        }

        Logger.LogInformation("Deleted the gift code {Id} ({Code}).", code.Id, code.DisplayCode);
        if (_draft?.Code.Id == code.Id)
        {
            _draft = null;
        }
    }

    private void PrepareCsv(GiftCodeDefinition code)
    {
        // Without an engine there is nothing to export, and the banner stays as it is.
        if (_engine is not { } engine)
        {
            return;
        }

        // Example: a batch with prefix RENVOLOR and Id x gives gift-codes-renvolor-x.csv, and a
        // single code GIFTAB12CD gives gift-codes-giftab12cd.csv. An empty prefix leaves a double
        // hyphen.
        var name = "gift-codes-" +
                   (code.IsBatch ? code.BatchPrefix + "-" + code.Id : code.Code).ToLowerInvariant() + ".csv";
        // Setting _csv shows the download banner. BatchCsv receives the definition whether it is a
        // batch or a single code.
        _csv = (name, CsvHref(engine.BatchCsv(code)));
    }

    /// <summary>
    /// EventCallback.Factory with this as receiver makes Blazor re-render the page after the
    /// handler runs, so a click that changes state shows up at once.
    /// </summary>
    private EventCallback<MouseEventArgs> OnClick(Action action) =>
        EventCallback.Factory.Create<MouseEventArgs>(this, action);

    /// <summary>
    /// Overload for async handlers such as SaveSettingsAsync. The callback awaits the task before
    /// it re-renders.
    /// </summary>
    private EventCallback<MouseEventArgs> OnClick(Func<Task> action) =>
        EventCallback.Factory.Create<MouseEventArgs>(this, action);

    /// <summary>
    /// The settings card. Its fields bind straight to the _configuration copy and the active switch
    /// binds to _isActive. Nothing is stored until the save button runs SaveSettingsAsync. The min
    /// and max attributes show the same ranges that SaveSettingsAsync clamps to.
    /// </summary>
    private void BuildSettings(RenderTreeBuilder builder, int sequence, GiftCodesConfiguration configuration)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "gift-codes-settings");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, Resources.GiftCodesSettings);
        builder.CloseElement();
        BuildSwitch(builder, 8, "form-check form-switch mb-2", "gift-codes-active", _isActive,
            value => _isActive = value, Resources.GiftCodesActive);
        BuildSwitch(builder, 9, "form-check form-switch mb-2", "gift-codes-website", configuration.AllowWebsite,
            value => configuration.AllowWebsite = value, Resources.GiftCodesAllowWebsite);
        BuildSwitch(builder, 10, "form-check form-switch mb-2", "gift-codes-public", configuration.ShowPublicCodes,
            value => configuration.ShowPublicCodes = value, Resources.GiftCodesShowPublic);
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "row g-2");
        BuildNumberField(builder, 13, "col-sm-2", "gift-codes-tries", Resources.GiftCodesWrongTries,
            configuration.WrongTriesLimit, value => configuration.WrongTriesLimit = value, "1", "1000");
        BuildNumberField(builder, 14, "col-sm-2", "gift-codes-window", Resources.GiftCodesWrongTriesWindow,
            configuration.WrongTriesWindowMinutes, value => configuration.WrongTriesWindowMinutes = value, "1", "10080");
        BuildNumberField(builder, 15, "col-sm-2", "gift-codes-log", Resources.GiftCodesLogKept,
            configuration.LogKept, value => configuration.LogKept = value, "10", "100000");
        BuildTextField(builder, 16, "col-sm-2", "gift-codes-zone", Resources.TopRacesTimeZone,
            configuration.TimeZone, value => configuration.TimeZone = value);
        BuildTextField(builder, 17, "col-sm-4", "gift-codes-file", Resources.GiftCodesFile,
            configuration.FileName, value => configuration.FileName = value);
        builder.CloseElement();
        builder.OpenElement(18, "p");
        builder.AddAttribute(19, "class", "form-text");
        builder.AddContent(20, Resources.GiftCodesSettingsHint);
        builder.CloseElement();
        BuildButton(builder, 21, Resources.PageHelpHintSave, "btn btn-primary", "gift-codes-save-settings",
            OnClick(SaveSettingsAsync), Resources.Save, _isSaving);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The editor card for the current draft. The first row depends on the kind of draft: a single
    /// code gets an editable code field, a new batch gets prefix, count and length inputs, and an
    /// existing batch shows its DisplayCode read-only. Every input binds directly into draft.Code,
    /// which is a copy, so nothing reaches the store until SaveCode. The reward items, rules and
    /// class checkboxes follow, then the save and cancel buttons.
    /// </summary>
    private void BuildEditor(RenderTreeBuilder builder, int sequence, CodeDraft draft)
    {
        var code = draft.Code;
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3 border-primary");
        builder.AddAttribute(2, "id", "gift-code-editor");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, draft.IsNew
            ? (draft.IsBatch ? Resources.GiftCodesNewBatch : Resources.GiftCodesNewCode)
            : string.Format(Resources.GiftCodesEditCode, code.DisplayCode));
        builder.CloseElement();

        // Lists the messages left by the last SaveCode attempt. The list is empty right after
        // NewCode or Edit.
        if (_errors.Count > 0)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "alert alert-danger");
            builder.AddAttribute(10, "role", "alert");
            builder.AddAttribute(11, "id", "gift-codes-errors");
            builder.OpenElement(12, "ul");
            builder.AddAttribute(13, "class", "mb-0");
            foreach (var error in _errors)
            {
                builder.OpenElement(14, "li");
                builder.AddContent(15, error);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "row g-2");
        if (!draft.IsBatch)
        {
            BuildTextField(builder, 18, "col-sm-3", "gift-code-text", Resources.GiftCodesCode,
                code.Code, value => code.Code = value, maxLength: "32");
        }
        else if (draft.IsNew)
        {
            BuildTextField(builder, 19, "col-sm-2", "gift-code-prefix", Resources.GiftCodesPrefix,
                draft.Prefix, value => draft.Prefix = value, maxLength: "12");
            BuildNumberField(builder, 20, "col-sm-2", "gift-code-count", Resources.GiftCodesBatchCount,
                draft.Count, value => draft.Count = value, "1", MaximumBatch.ToString(CultureInfo.InvariantCulture));
            BuildNumberField(builder, 21, "col-sm-2", "gift-code-length", Resources.GiftCodesBatchLength,
                draft.Length, value => draft.Length = value, "4", "16");
        }
        else
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col-sm-3");
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "form-label d-block");
            builder.AddContent(26, Resources.GiftCodesCode);
            builder.CloseElement();
            builder.OpenElement(27, "span");
            builder.AddContent(28, code.DisplayCode);
            builder.CloseElement();
            builder.CloseElement();
        }

        BuildTextField(builder, 29, "col-sm-5", "gift-code-note", Resources.GiftCodesNote,
            code.Note, value => code.Note = value, maxLength: "120");
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "d-flex flex-wrap gap-3 mt-2");
        BuildSwitch(builder, 32, "form-check form-switch", "gift-code-enabled", code.Enabled,
            value => code.Enabled = value, Resources.MissionsOn);
        // The public switch is offered only for single codes, matching Validate, which forces
        // batches to non-public.
        if (!draft.IsBatch)
        {
            BuildSwitch(builder, 33, "form-check form-switch", "gift-code-public", code.Public,
                value => code.Public = value, Resources.GiftCodesPublic);
        }

        builder.CloseElement();

        builder.OpenElement(34, "h3");
        builder.AddAttribute(35, "class", "h6 mt-3");
        builder.AddContent(36, Resources.GiftCodesReward);
        builder.CloseElement();
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "row g-2");
        BuildNumberField(builder, 39, "col-sm-2", "gift-code-coins", Resources.TopRacesCoins,
            code.Reward.Coins, value => code.Reward.Coins = value, "0");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-sm-3");
        builder.OpenElement(42, "label");
        builder.AddAttribute(43, "class", "form-label");
        builder.AddAttribute(44, "for", "gift-code-coin-type");
        builder.AddContent(45, Resources.CashShopCoinType);
        builder.CloseElement();
        builder.OpenElement(46, "select");
        builder.AddAttribute(47, "class", "form-select");
        builder.AddAttribute(48, "id", "gift-code-coin-type");
        // The select binds to the coin type enum. FormatValue writes the current value,
        // CreateBinder parses the chosen option back, and SetUpdatesAttributeName keeps the value
        // attribute in sync with what the user picked.
        builder.AddAttribute(49, "value", BindConverter.FormatValue<CashShopCoinType>(code.Reward.CoinType));
        builder.AddAttribute(50, "onchange", EventCallback.Factory.CreateBinder<CashShopCoinType>(
            this, value => code.Reward.CoinType = value, code.Reward.CoinType));
        builder.SetUpdatesAttributeName("value");
        // Option values are enum names, which CreateBinder parses back. Distinct drops the
        // repeated entries that Enum.GetValues returns when two names share one value.
        foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
        {
            builder.OpenElement(51, "option");
            builder.AddAttribute(52, "value", coinType.ToString());
            builder.AddContent(53, Services.CashShopCoinCaption.Get(coinType));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        BuildNumberField(builder, 54, "col-sm-2", "gift-code-zen", Resources.TopRacesZen,
            code.Reward.Zen, value => code.Reward.Zen = value, "0");
        builder.CloseElement();

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "table-responsive mt-2");
        builder.OpenElement(57, "table");
        builder.AddAttribute(58, "class", "table table-sm align-middle");
        builder.AddAttribute(59, "id", "gift-code-items");
        BuildHeaderRow(builder, 60, true,
            (Resources.GiftCodesItemGroup, null),
            (Resources.GiftCodesItemNumber, null),
            (Resources.GiftCodesItemLevel, null),
            (Resources.GiftCodesItemCount, null),
            (Resources.GiftCodesItemDurability, null),
            (Resources.GiftCodesItemSkill, null),
            (Resources.GiftCodesItemLuck, null),
            (Resources.GiftCodesItemOption, null),
            (Resources.GiftCodesItemExcellent, null));
        builder.OpenElement(61, "tbody");
        // One row per reward item. Every input binds to that item object, and the remove button
        // takes that same object out of the list by reference.
        foreach (var item in code.Reward.Items)
        {
            builder.OpenElement(62, "tr");
            builder.AddAttribute(63, "class", "gift-code-item");
            BuildItemNumber(builder, 64, "item-group", "4.5rem", "0", "15", Resources.GiftCodesItemGroup,
                item.Group, value => item.Group = value);
            BuildItemNumber(builder, 65, "item-number", "5rem", "0", "511", Resources.GiftCodesItemNumber,
                item.Number, value => item.Number = value);
            BuildItemNumber(builder, 66, "item-level", "4.5rem", "0", "15", Resources.GiftCodesItemLevel,
                item.Level, value => item.Level = value);
            BuildItemNumber(builder, 67, "item-count", "4.5rem", "1", "50", Resources.GiftCodesItemCount,
                item.Count, value => item.Count = value);
            BuildItemNumber(builder, 68, "item-durability", "4.5rem", "0", "255", Resources.GiftCodesItemDurability,
                item.Durability, value => item.Durability = value);
            BuildItemCheck(builder, 69, "item-skill", Resources.GiftCodesItemSkill,
                item.Skill, value => item.Skill = value);
            BuildItemCheck(builder, 70, "item-luck", Resources.GiftCodesItemLuck,
                item.Luck, value => item.Luck = value);
            BuildItemNumber(builder, 71, "item-option", "4.5rem", "0", "7", Resources.GiftCodesItemOption,
                item.OptionLevel, value => item.OptionLevel = value);
            BuildItemNumber(builder, 72, "item-excellent", "4.5rem", "0", "63", Resources.GiftCodesItemExcellent,
                item.ExcellentOptions, value => item.ExcellentOptions = value);
            builder.OpenElement(73, "td");
            BuildButton(builder, 74, Resources.PageHelpHintDelete, "btn btn-sm btn-outline-danger item-remove", null,
                OnClick(() => code.Reward.Items.Remove(item)), Resources.Remove);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Adds an item row with fixed default values and a count of 1, so a new row passes the
        // count check without further input.
        BuildButton(builder, 75, Resources.PageHelpHintCreate, "btn btn-outline-primary btn-sm", "gift-code-add-item",
            OnClick(() => code.Reward.Items.Add(new GiftCodeItem { Group = 14, Number = 13, Count = 1 })),
            Resources.GiftCodesAddItem);
        builder.OpenElement(76, "p");
        builder.AddAttribute(77, "class", "form-text");
        builder.AddContent(78, Resources.GiftCodesItemsHint);
        builder.CloseElement();

        builder.OpenElement(79, "h3");
        builder.AddAttribute(80, "class", "h6 mt-3");
        builder.AddContent(81, Resources.GiftCodesRules);
        builder.CloseElement();
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "row g-2");
        BuildNumberField(builder, 84, "col-sm-2", "gift-code-uses", Resources.GiftCodesMaxUses,
            code.MaxUses, value => code.MaxUses = value, "0");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "col-sm-3");
        builder.OpenElement(87, "label");
        builder.AddAttribute(88, "class", "form-label");
        builder.AddAttribute(89, "for", "gift-code-limit");
        builder.AddContent(90, Resources.GiftCodesLimit);
        builder.CloseElement();
        builder.OpenElement(91, "select");
        builder.AddAttribute(92, "class", "form-select");
        builder.AddAttribute(93, "id", "gift-code-limit");
        builder.AddAttribute(94, "value", BindConverter.FormatValue<GiftCodeLimit>(code.Limit));
        // Only two limit options exist. The value round-trips through the enum name like the coin
        // type select.
        builder.AddAttribute(95, "onchange", EventCallback.Factory.CreateBinder<GiftCodeLimit>(
            this, value => code.Limit = value, code.Limit));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(96, "option");
        builder.AddAttribute(97, "value", GiftCodeLimit.OncePerAccount.ToString());
        builder.AddContent(98, Resources.GiftCodesOncePerAccount);
        builder.CloseElement();
        builder.OpenElement(99, "option");
        builder.AddAttribute(100, "value", GiftCodeLimit.OncePerCharacter.ToString());
        builder.AddContent(101, Resources.GiftCodesOncePerCharacter);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Free text that Validate parses and rewrites into the fixed format. The placeholders show
        // the expected shape.
        BuildTextField(builder, 102, "col-sm-3", "gift-code-start", Resources.GiftCodesStart,
            code.Start, value => code.Start = value, placeholder: "2026-12-24 18:00");
        BuildTextField(builder, 103, "col-sm-3", "gift-code-end", Resources.GiftCodesEnd,
            code.End, value => code.End = value, placeholder: "2027-01-01 00:00");
        builder.CloseElement();

        BuildSwitch(builder, 104, "form-check form-switch mt-2", "gift-code-network", code.OncePerNetwork,
            value => code.OncePerNetwork = value, Resources.GiftCodesOncePerNetwork, Resources.GiftCodesNetworkHint);
        BuildSwitch(builder, 105, "form-check form-switch mt-2", "gift-code-device", code.OncePerDevice,
            value => code.OncePerDevice = value, Resources.GiftCodesOncePerDevice, Resources.GiftCodesDeviceHint);

        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "row g-2 mt-1");
        BuildNumberField(builder, 108, "col-sm-2", "gift-code-min-level", Resources.GiftCodesMinLevel,
            code.MinLevel, value => code.MinLevel = value, "0");
        BuildNumberField(builder, 109, "col-sm-2", "gift-code-max-level", Resources.GiftCodesMaxLevel,
            code.MaxLevel, value => code.MaxLevel = value, "0");
        BuildNumberField(builder, 110, "col-sm-2", "gift-code-min-resets", Resources.GiftCodesMinResets,
            code.MinResets, value => code.MinResets = value, "0");
        // The minimum of -1 allows the "no limit" value that Validate and LimitText treat as
        // open-ended.
        BuildNumberField(builder, 111, "col-sm-2", "gift-code-max-resets", Resources.GiftCodesMaxResets,
            code.MaxResets, value => code.MaxResets = value, "-1");
        builder.CloseElement();
        builder.OpenElement(112, "p");
        builder.AddAttribute(113, "class", "form-text");
        builder.AddContent(114, Resources.GiftCodesRulesHint);
        builder.CloseElement();

        builder.OpenElement(115, "div");
        builder.AddAttribute(116, "class", "d-flex flex-wrap gap-3");
        builder.AddAttribute(117, "id", "gift-code-classes");
        builder.OpenElement(118, "span");
        builder.AddContent(119, Resources.GiftCodesClasses);
        builder.CloseElement();
        // One checkbox per class value, with an id built from the integer value so each label's
        // "for" points at its own box. The change event passes a bool that goes to ToggleClass.
        foreach (var raceClass in Enum.GetValues<TopRaceClass>())
        {
            var classId = "gift-code-class-" + ((int)raceClass).ToString(CultureInfo.InvariantCulture);
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "form-check");
            builder.OpenElement(122, "input");
            builder.AddAttribute(123, "class", "form-check-input gift-code-class");
            builder.AddAttribute(124, "type", "checkbox");
            builder.AddAttribute(125, "id", classId);
            builder.AddAttribute(126, "data-class", raceClass.ToString());
            builder.AddAttribute(127, "checked", code.Classes.Contains(raceClass));
            builder.AddAttribute(128, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(
                this, e => ToggleClass(raceClass, e.Value is bool on && on)));
            builder.CloseElement();
            builder.AddMarkupContent(129, "\n");
            builder.OpenElement(130, "label");
            builder.AddAttribute(131, "class", "form-check-label");
            builder.AddAttribute(132, "for", classId);
            builder.AddContent(133, ClassCaption(raceClass));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "mt-3 d-flex gap-2");
        BuildButton(builder, 136, Resources.PageHelpHintSave, "btn btn-primary", "gift-code-save",
            OnClick(SaveCode), draft.IsNew && draft.IsBatch ? Resources.GiftCodesMakeBatch : Resources.Save);
        builder.AddMarkupContent(137, "\n");
        BuildButton(builder, 138, Resources.PageHelpHintCancel, "btn btn-outline-secondary", "gift-code-cancel",
            OnClick(CancelEdit), Resources.Cancel);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The code table, built from a Codes() snapshot taken at render time. Each row carries
    /// data-code, which holds the prefix for batches and the code for single codes, plus data-id.
    /// The networks and devices columns come from IdentityUsesOf. The enabled checkbox writes
    /// straight to the store through SetEnabled. The delete button switches style and caption while
    /// its row awaits confirmation.
    /// </summary>
    private void BuildCodes(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "mb-3");
        builder.OpenElement(2, "h2");
        builder.AddAttribute(3, "class", "h5");
        builder.AddContent(4, Resources.GiftCodesCodes);
        builder.CloseElement();
        var codes = Codes();
        if (codes.Count == 0)
        {
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "text-muted");
            builder.AddAttribute(7, "id", "gift-codes-none");
            builder.AddContent(8, Resources.GiftCodesNone);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "table-responsive");
            builder.OpenElement(11, "table");
            builder.AddAttribute(12, "class", "table table-sm align-middle");
            builder.AddAttribute(13, "id", "gift-codes-list");
            BuildHeaderRow(builder, 14, true,
                (Resources.GiftCodesCode, null),
                (Resources.GiftCodesNote, null),
                (Resources.GiftCodesReward, null),
                (Resources.GiftCodesUses, null),
                (Resources.GiftCodesNetworks, Resources.GiftCodesIdentityCountHint),
                (Resources.GiftCodesDevices, Resources.GiftCodesIdentityCountHint),
                (Resources.GiftCodesRules, null),
                (Resources.GiftCodesDates, null),
                (Resources.MissionsOn, null));
            builder.OpenElement(15, "tbody");
            foreach (var row in codes)
            {
                builder.OpenElement(16, "tr");
                builder.AddAttribute(17, "class", "gift-code-row");
                builder.AddAttribute(18, "data-code", row.IsBatch ? row.BatchPrefix : row.Code);
                builder.AddAttribute(19, "data-id", row.Id);
                builder.OpenElement(20, "td");
                builder.OpenElement(21, "code");
                builder.AddContent(22, row.DisplayCode);
                builder.CloseElement();
                if (row.Public)
                {
                    builder.OpenElement(23, "span");
                    builder.AddAttribute(24, "class", "badge bg-info ms-1");
                    builder.AddContent(25, Resources.GiftCodesPublic);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.OpenElement(26, "td");
                builder.AddContent(27, row.Note);
                builder.CloseElement();
                builder.OpenElement(28, "td");
                builder.AddContent(29, RewardText(row.Reward));
                builder.CloseElement();
                builder.OpenElement(30, "td");
                builder.AddAttribute(31, "class", "gift-code-uses");
                builder.AddContent(32, UsesText(row));
                builder.CloseElement();
                builder.OpenElement(33, "td");
                builder.AddAttribute(34, "class", "gift-code-networks");
                // IdentityUsesOf returns a pair in the same order as the headers: the first item
                // fills the networks column and the second fills the devices column.
                builder.AddContent(35, _engine?.IdentityUsesOf(row.Id).Item1 ?? 0);
                builder.CloseElement();
                builder.OpenElement(36, "td");
                builder.AddAttribute(37, "class", "gift-code-devices");
                builder.AddContent(38, _engine?.IdentityUsesOf(row.Id).Item2 ?? 0);
                builder.CloseElement();
                builder.OpenElement(39, "td");
                builder.AddContent(40, LimitText(row));
                builder.CloseElement();
                builder.OpenElement(41, "td");
                builder.AddContent(42, DatesText(row));
                builder.CloseElement();
                builder.OpenElement(43, "td");
                builder.OpenElement(44, "input");
                builder.AddAttribute(45, "class", "form-check-input gift-code-enabled");
                builder.AddAttribute(46, "type", "checkbox");
                builder.AddAttribute(47, "checked", row.Enabled);
                builder.AddAttribute(48, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(
                    this, e => SetEnabled(row, e.Value is bool enabled && enabled)));
                builder.AddAttribute(49, "aria-label", Resources.MissionsOn);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(50, "td");
                builder.AddAttribute(51, "class", "text-nowrap");
                BuildButton(builder, 52, Resources.PageHelpHintEdit, "btn btn-sm btn-outline-primary gift-code-edit", null,
                    OnClick(() => Edit(row)), Resources.Edit);
                builder.AddMarkupContent(53, "\n");
                BuildButton(builder, 54, Resources.PageHelpHintDownload, "btn btn-sm btn-outline-secondary gift-code-csv", null,
                    OnClick(() => PrepareCsv(row)), "CSV");
                builder.AddMarkupContent(55, "\n");
                var confirming = _confirmDelete == row.Id;
                BuildButton(builder, 56, Resources.PageHelpHintDelete,
                    "btn btn-sm " + (confirming ? "btn-danger" : "btn-outline-danger") + " gift-code-delete", null,
                    OnClick(() => Delete(row)), confirming ? Resources.GiftCodesReallyDelete : Resources.Delete);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The log section. The filter box uses oninput, so every keystroke changes _logFilter,
    /// re-renders and filters the entries again. A "none" message appears when nothing matches.
    /// </summary>
    private void BuildLog(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "mb-3");
        builder.OpenElement(2, "h2");
        builder.AddAttribute(3, "class", "h5");
        builder.AddContent(4, Resources.GiftCodesLog);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "form-control mb-2");
        builder.AddAttribute(7, "style", "max-width: 20rem");
        builder.AddAttribute(8, "id", "gift-codes-log-filter");
        builder.AddAttribute(9, "placeholder", Resources.GiftCodesLogFilter);
        builder.AddAttribute(10, "value", BindConverter.FormatValue(_logFilter));
        builder.AddAttribute(11, "oninput", EventCallback.Factory.CreateBinder(
            this, value => _logFilter = value, _logFilter));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        var entries = Log();
        if (entries.Count == 0)
        {
            builder.OpenElement(12, "p");
            builder.AddAttribute(13, "class", "text-muted");
            builder.AddAttribute(14, "id", "gift-codes-no-log");
            builder.AddContent(15, Resources.GiftCodesNoLog);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "table-responsive");
            builder.OpenElement(18, "table");
            builder.AddAttribute(19, "class", "table table-sm");
            builder.AddAttribute(20, "id", "gift-codes-log");
            BuildHeaderRow(builder, 21, false,
                (Resources.GiftCodesWhen, null),
                (Resources.GiftCodesCode, null),
                (Resources.GiftCodesAccount, null),
                (Resources.GiftCodesCharacter, null),
                (Resources.GiftCodesSource, null));
            builder.OpenElement(22, "tbody");
            foreach (var entry in entries)
            {
                builder.OpenElement(23, "tr");
                builder.AddAttribute(24, "class", "gift-code-log-row");
                builder.OpenElement(25, "td");
                // Times are shown in the engine's zone through Sydney.
                builder.AddContent(26, Sydney(entry.AtUtc));
                builder.CloseElement();
                builder.OpenElement(27, "td");
                builder.OpenElement(28, "code");
                builder.AddContent(29, entry.Code);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(30, "td");
                builder.AddContent(31, entry.Login);
                builder.CloseElement();
                builder.OpenElement(32, "td");
                builder.AddContent(33, entry.CharacterName);
                builder.CloseElement();
                builder.OpenElement(34, "td");
                // Only the exact source "website" gets the website caption. Any other value is
                // shown as a game redemption.
                builder.AddContent(35, entry.Source == "website" ? Resources.GiftCodesSourceWebsite : Resources.GiftCodesSourceGame);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A labelled checkbox with two-way binding. The value is written through BindConverter, the
    /// setter is called by CreateBinder on change, and SetUpdatesAttributeName("checked") keeps the
    /// checked state in sync. A null title is left out of the markup.
    /// </summary>
    private void BuildSwitch(RenderTreeBuilder builder, int sequence, string cssClass, string id, bool value,
        Action<bool> setter, string caption, string? title = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "id", id);
        builder.AddAttribute(6, "title", title);
        builder.AddAttribute(7, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(9, "\n");
        builder.OpenElement(10, "label");
        builder.AddAttribute(11, "class", "form-check-label");
        builder.AddAttribute(12, "for", id);
        builder.AddAttribute(13, "title", title);
        builder.AddContent(14, caption);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A labelled number input. Both formatting and parsing use the invariant culture, so the value
    /// does not depend on the user's number format. It binds on change, so the value is applied
    /// when the field loses focus or on enter. The min and max attributes only guide the browser,
    /// and a null max is left out.
    /// </summary>
    private void BuildNumberField(RenderTreeBuilder builder, int sequence, string columnClass, string id,
        string caption, int value, Action<int> setter, string min, string? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddContent(5, caption);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "type", "number");
        builder.AddAttribute(9, "min", min);
        builder.AddAttribute(10, "max", max);
        builder.AddAttribute(11, "id", id);
        builder.AddAttribute(12, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A labelled text input bound on change. A null maxlength or placeholder is left out of the
    /// markup.
    /// </summary>
    private void BuildTextField(RenderTreeBuilder builder, int sequence, string columnClass, string id,
        string caption, string value, Action<string> setter, string? maxLength = null, string? placeholder = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddContent(5, caption);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "id", id);
        builder.AddAttribute(9, "maxlength", maxLength);
        builder.AddAttribute(10, "placeholder", placeholder);
        builder.AddAttribute(11, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A number cell for an item row. It is generic so any item field type that BindConverter can
    /// format and parse shares one layout. It has an aria-label in place of a visible label, and
    /// uses invariant-culture binding as BuildNumberField does.
    /// </summary>
    private void BuildItemNumber<T>(RenderTreeBuilder builder, int sequence, string cssClass, string width,
        string min, string max, string caption, T value, Action<T> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "class", "form-control form-control-sm " + cssClass);
        builder.AddAttribute(3, "style", "width: " + width);
        builder.AddAttribute(4, "type", "number");
        builder.AddAttribute(5, "min", min);
        builder.AddAttribute(6, "max", max);
        builder.AddAttribute(7, "aria-label", caption);
        builder.AddAttribute(8, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A checkbox cell for a boolean item field, with the same binding as BuildSwitch but no label.
    /// </summary>
    private void BuildItemCheck(RenderTreeBuilder builder, int sequence, string cssClass, string caption,
        bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "class", "form-check-input " + cssClass);
        builder.AddAttribute(3, "type", "checkbox");
        builder.AddAttribute(4, "aria-label", caption);
        builder.AddAttribute(5, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Buttons are type "button", so clicking one never submits a form. A null id is left out, and
    /// a false disabled value leaves the attribute off.
    /// </summary>
    private static void BuildButton(RenderTreeBuilder builder, int sequence, string title, string cssClass,
        string? id, EventCallback<MouseEventArgs> onClick, string caption, bool disabled = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "title", title);
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", cssClass);
        builder.AddAttribute(4, "id", id);
        builder.AddAttribute(5, "disabled", disabled);
        builder.AddAttribute(6, "onclick", onClick);
        builder.AddContent(7, caption);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
