/*
 * Renders an authorized admin page for the activity log plug-in, where operators edit its stored
 * configuration and search its recorded entries. On initialization, optional query-string values
 * seed the account and item filters, then LoadAsync reads the stored configuration, copies it and
 * runs ApplyFilter. ApplyFilter opens the store named by the configuration and fills _entries
 * through BuildQuery. The render tree binds its inputs straight to the filter fields and to the
 * copied configuration. Search and Clear re-query, and Save sends the edited configuration through
 * a two-step confirmation call before reloading.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Настройки и фильтры лога активности игроков.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/activity-log")]
public class ActivityLog : ComponentBase
{
    /// <summary>
    /// Editable copy of the stored configuration, made in LoadAsync; it stays null until a load
    /// succeeds, and while it is null the page renders no settings, filters or results.
    /// </summary>
    private ActivityLogConfiguration? _configuration;
    /// <summary>
    /// Rows shown in the results table, replaced wholesale by each ApplyFilter call; it starts
    /// empty so the record count and table render before the first query.
    /// </summary>
    private IReadOnlyList<ActivityLogEntry> _entries = [];
    /// <summary>
    /// The filter fields hold raw user text. Empty means no restriction; BuildQuery turns the kind
    /// and PvP strings into enums and ApplyFilter parses the date texts.
    /// </summary>
    private string _accountFilter = string.Empty;
    private string _pairAccountFilter = string.Empty;
    private string _characterFilter = string.Empty;
    private string _itemFilter = string.Empty;
    private string _kindFilter = string.Empty;
    private string _pvpFilter = string.Empty;
    /// <summary>
    /// Date/time bounds as typed, read as local times that HostSettings converts to UTC; text that
    /// does not parse becomes no bound.
    /// </summary>
    private string _fromSydneyText = string.Empty;
    private string _toSydneyText = string.Empty;
    /// <summary>
    /// Starts true, so the first render shows the loading text instead of the settings until
    /// LoadAsync has finished.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Set during SaveAsync and bound to the Save button's disabled attribute, so a save cannot be
    /// started again while one is running.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Optional ?account= value, used only at initialization to prefill the account filter.
    /// </summary>
    [SupplyParameterFromQuery(Name = "account")]
    public string? QueryAccount { get; set; }

    /// <summary>
    /// Optional ?item= value, used only at initialization to prefill the item filter.
    /// </summary>
    [SupplyParameterFromQuery(Name = "item")]
    public string? QueryItem { get; set; }
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<ActivityLog> Logger { get; set; } = default!;

    /// <summary>
    /// Copies trimmed query values into the filters before the first load, so the initial result
    /// list already uses them. Whitespace-only values are ignored and leave the filters empty.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (!string.IsNullOrWhiteSpace(QueryAccount))
            _accountFilter = QueryAccount.Trim();
        if (!string.IsNullOrWhiteSpace(QueryItem))
            _itemFilter = QueryItem.Trim();

        await LoadAsync();
    }

    /// <summary>
    /// Chooses the Vietnamese text when the current UI culture's two-letter language code is "vi",
    /// compared without case, and the English text for every other culture.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <summary>
    /// Converts a stored UTC timestamp with HostSettings.ConvertFromUtc and formats it with the
    /// invariant culture, so every row shows the same yyyy-MM-dd HH:mm:ss shape whatever the UI
    /// language.
    /// </summary>
    private static string SydneyTime(DateTime utc) =>
        HostSettings.ConvertFromUtc(utc).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// Maps an activity kind to its display label. The Muun kinds build a resource key from the
    /// enum name, so MuunEvolution looks up "ActivityLogKindMuunEvolution". Any kind not listed
    /// falls back to its enum name.
    /// </summary>
    private static string KindLabel(ActivityKind kind) =>
        kind switch
        {
            ActivityKind.Trade => L("Trade", "Giao dịch"),
            ActivityKind.Drop => L("Drop", "Rớt đồ"),
            ActivityKind.Pickup => L("Pickup", "Nhặt đồ"),
            ActivityKind.ChaosMix => L("Chaos mix", "Xoay Chaos"),
            ActivityKind.VendorBought => L("NPC buy", "Mua NPC"),
            ActivityKind.VendorSold => L("NPC sell", "Bán NPC"),
            ActivityKind.PersonalShop => L("Personal store", "Cửa hàng cá nhân"),
            ActivityKind.ItemMarket => L("Item market", "Chợ đồ"),
            ActivityKind.VipActivity => Resources.VipActivityAdministration,
            ActivityKind.MuunEvolution or ActivityKind.MuunMixBeforeExpense or ActivityKind.MuunMixFailure or ActivityKind.MuunMixSuccess or ActivityKind.MuunRankChange =>
                ActivityLabel($"ActivityLogKind{kind}"),
            _ => kind.ToString()
        };

    /// <summary>
    /// Display label for a PvP mode, used both in the filter dropdown and in the badge on each row;
    /// a value not listed falls back to its enum name.
    /// </summary>
    internal static string PvpModeLabel(ActivityPvpMode mode) =>
        mode switch
        {
            ActivityPvpMode.Field => L("Field PK", "PK ngoài bãi"),
            ActivityPvpMode.Duel => L("Duel", "Đấu tay đôi"),
            ActivityPvpMode.Arena => L("Arena", "Đấu trường"),
            ActivityPvpMode.Siege => L("Castle Siege", "Công thành"),
            ActivityPvpMode.MiniGame => L("Mini-game", "Sự kiện mini-game"),
            ActivityPvpMode.GuildWar => L("Guild war", "Chiến tranh bang hội"),
            _ => mode.ToString()
        };

    /// <summary>
    /// Internal and static, so it can be called without a component. The text filters are passed
    /// through unchanged, and the dates are already in UTC.
    /// </summary>
    internal static ActivityLogQuery BuildQuery(
        string account,
        string pairAccount,
        string character,
        string item,
        string kind,
        string pvpMode,
        DateTime? fromUtc,
        DateTime? toUtc)
    {
        // Text that does not parse as an enum name leaves Kind or PvpMode null, which means no
        // type filter, so the empty "All" option is treated as unfiltered. Enum.TryParse also
        // accepts numeric strings; for the PvP mode, IsDefined turns a number with no named member
        // into null. Results are capped at 250 rows per query.
        return new ActivityLogQuery
        {
            Account = account,
            PairAccount = pairAccount,
            Character = character,
            Item = item,
            Kind = Enum.TryParse<ActivityKind>(kind, out var parsedKind) ? parsedKind : null,
            PvpMode = Enum.TryParse<ActivityPvpMode>(pvpMode, out var parsedPvp) && Enum.IsDefined(parsedPvp) ? parsedPvp : null,
            FromUtc = fromUtc,
            ToUtc = toUtc,
            MaxResults = 250
        };
    }

    /// <summary>
    /// Looks up a localized resource string for the current UI culture and returns the key itself
    /// when the resource is missing, so a missing translation shows its key instead of nothing.
    /// </summary>
    private static string ActivityLabel(string key) =>
        Resources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;

    /// <summary>
    /// Builds the actor text for a table cell: "-" when both parts are empty, "acc (char)" when
    /// both exist, and otherwise whichever one is present.
    /// </summary>
    private static string FormatActor(string account, string character)
    {
        if (string.IsNullOrEmpty(account) && string.IsNullOrEmpty(character))
            return "-";
        if (!string.IsNullOrEmpty(account))
        {
            return string.IsNullOrEmpty(character) ? account : $"{account} ({character})";
        }

        return character;
    }

    /// <summary>
    /// Parses a local date/time typed in the filter box into UTC. It returns null for blank or
    /// unparseable text, so bad input quietly removes that bound instead of raising an error.
    /// </summary>
    private static DateTime? ParseSydneyInput(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;

        // Accepted shapes are full seconds, minutes, the HTML datetime-local "T" form, and a bare
        // date. ApplyFilter relies on a bare date being exactly 10 characters.
        string[] formats = ["yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm", "yyyy-MM-dd"];
        if (!DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var local))
            return null;

        // The parsed value is marked Unspecified so HostSettings.ConvertToUtc treats it as a
        // wall-clock time to convert rather than as an already-zoned value.
        return HostSettings.ConvertToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified));
    }

    /// <summary>
    /// Reloads the configuration and re-runs the current filter. Any failure is logged and shown as
    /// a toast, and the loading flag is cleared in every case so the page stops showing the loading
    /// text.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // Only the third tuple element, the stored configuration object, is used; a missing
            // stored value falls back to a default configuration.
            var (_, _, raw) = await PlugInSettings.ReadStoredAsync<ActivityLogConfiguration>(
                PersistenceContextProvider,
                typeof(ActivityLogPlugIn),
                CancellationToken.None);

            var cfg = raw ?? new ActivityLogConfiguration();
            // The JSON round trip yields a separate object graph, so the checkbox and number
            // bindings edit a copy rather than the object returned by ReadStoredAsync. Changes
            // only take effect after SaveAsync.
            _configuration = JsonSerializer.Deserialize<ActivityLogConfiguration>(
                JsonSerializer.Serialize(cfg)) ?? new ActivityLogConfiguration();

            // Runs the query with whatever filters are already set, including the prefilled
            // query-string values on first load and the current filters after a save.
            ApplyFilter();
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error loading Activity Log settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Runs a synchronous store query with the current filter fields. It does nothing until a
    /// configuration is loaded, because the store file name comes from that configuration.
    /// </summary>
    private void ApplyFilter()
    {
        var cfg = _configuration;
        if (cfg is null)
            return;

        var from = ParseSydneyInput(_fromSydneyText);
        var to = ParseSydneyInput(_toSydneyText);

        // A date-only To value, which is 10 characters, is widened to the last second of that day,
        // so the whole day is included. For example, a bare date becomes that date at 23:59:59,
        // moved by the same UTC offset.
        if (to is not null && _toSydneyText.Trim().Length == 10)
            to = to.Value.AddDays(1).AddSeconds(-1);

        // The store is opened by the configured file name on every search, so a file name changed
        // by a save is used after the reload.
        var store = ActivityLogStore.Open(cfg.FileName);
        _entries = store.Query(BuildQuery(
            _accountFilter,
            _pairAccountFilter,
            _characterFilter,
            _itemFilter,
            _kindFilter,
            _pvpFilter,
            from,
            to));
    }

    /// <summary>
    /// Resets every filter, including the date texts, and re-queries at once, so Clear shows the
    /// unfiltered list (still capped at 250 rows) without a separate Search.
    /// </summary>
    private void ClearFilter()
    {
        _accountFilter = string.Empty;
        _pairAccountFilter = string.Empty;
        _characterFilter = string.Empty;
        _itemFilter = string.Empty;
        _kindFilter = string.Empty;
        _pvpFilter = string.Empty;
        _fromSydneyText = string.Empty;
        _toSydneyText = string.Empty;
        ApplyFilter();
    }

    /// <summary>
    /// Saves the edited configuration copy. Save is ignored while no configuration is loaded.
    /// </summary>
    private async Task SaveAsync()
    {
        var cfg = _configuration;
        if (cfg is null)
            return;

        _isSaving = true;
        try
        {
            // The configuration is wrapped in a PlugInConfiguration to get its serialized custom
            // JSON; "{}" is sent when the wrapper produces none.
            var wrapper = new PlugInConfiguration();
            wrapper.SetConfiguration(cfg);
            var customJson = wrapper.CustomConfiguration ?? "{}";
            // The plug-in is identified to the write operation by the GUID of the
            // ActivityLogPlugIn type.
            var assemblyId = typeof(ActivityLogPlugIn).GUID;
            // Two-step write: the first call passes false and no token. If the returned body
            // carries a confirmationToken, the same payload is sent again with true and that
            // token. When no token comes back, only the first call is made.
            var body = await PluginOperations.ReplaceFromPanelAsync(assemblyId, cfg, customJson, false, null, CancellationToken.None);
            var token = body["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await PluginOperations.ReplaceFromPanelAsync(assemblyId, cfg, customJson, true, token, CancellationToken.None);

            // The success toast and reload follow either path once no exception was thrown; the
            // reload replaces the edited copy with a fresh copy of the stored configuration.
            ToastService.ShowSuccess(L("Saved activity log settings.", "Đã lưu cài đặt nhật ký."));
            await LoadAsync();
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving Activity Log settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Builds the page by hand: title, breadcrumb, heading and help always render. The settings,
    /// filters and results render only after loading has finished and a configuration exists, so a
    /// failed load leaves just the header, help and the error toast.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var title = L("Player activity log", "Nhật ký hoạt động");

        // The page title component receives a child fragment that prefixes the product name to the
        // localized title.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(2, "RENVOLOR: ");
            content.AddContent(3, title);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", title);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, title);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n");

        // The help component gets a resource text plus the bullet list drawn by RenderHelpList as
        // its child content.
        builder.OpenComponent<PageHelp>(15);
        builder.AddComponentParameter(16, "Text", Resources.PageHelpTextActivityLog);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderHelpList);
        builder.CloseComponent();

        // While loading, rendering stops after the loading paragraph, so the forms are never bound
        // to a configuration that is not ready.
        if (_isLoading)
        {
            builder.OpenElement(18, "p");
            builder.AddContent(19, Resources.Loading);
            builder.CloseElement();
            return;
        }

        var cfg = _configuration;
        if (cfg is null)
            return;

        // Each section helper opens its own region, so they are given distinct outer sequence
        // numbers and can number their contents from zero.
        RenderSettings(builder, 20, cfg);
        RenderFilters(builder, 21);
        RenderResults(builder, 22);
    }

    /// <summary>
    /// Static bullet list describing the filters, the valuable-only default for drops and pickups,
    /// and archiving by retention days; it reads no component state.
    /// </summary>
    private static void RenderHelpList(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mb-0 mt-1");
        builder.OpenElement(2, "li");
        builder.AddContent(3, L("Filter by account login (or two accounts: exactly the entries between them, both ways), character name, item name or GUID, activity type, PvP mode, and Sydney date/time range.", "Lọc theo tên tài khoản (hoặc hai tài khoản: đúng các dòng giữa hai tài khoản đó, cả hai chiều), nhân vật, tên hoặc mã GUID vật phẩm, loại hoạt động, chế độ PvP và khoảng thời gian giờ Sydney."));
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n");
        builder.OpenElement(5, "li");
        builder.AddContent(6, L("Drops and pickups log valuable items (Excellent, Ancient, Socket, Jewels, Wings, boxes, or upgraded items >= Min Level) unless you disable the valuable-only filter.", "Rớt và nhặt đồ mặc định chỉ ghi đồ giá trị (Hoàn hảo, Thần, Khảm, Ngọc, Cánh, Hộp hoặc đồ cộng cao) để tránh đầy nhật ký."));
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n");
        builder.OpenElement(8, "li");
        builder.AddContent(9, L("Rows older than Retention Days are archived automatically into renvolor.archived_feature_state.", "Các dòng cũ hơn số ngày lưu trữ sẽ tự động chuyển sang bảng lưu trữ renvolor.archived_feature_state."));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Settings card. Its inputs write straight into the passed configuration copy, and nothing is
    /// persisted until the Save button runs SaveAsync.
    /// </summary>
    private void RenderSettings(RenderTreeBuilder builder, int sequence, ActivityLogConfiguration cfg)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "al-settings");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row g-2 align-items-end");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-md-2");
        // Each column's inputs are drawn by a helper that opens its own region, so the helpers'
        // inner sequence numbers never clash with this method's.
        AddCheckbox(
            builder,
            9,
            "al-enabled",
            L("Enable recording activity entries", "Bật ghi nhật ký hoạt động"),
            L("Enabled", "Bật nhật ký"),
            cfg.Enabled,
            value => cfg.Enabled = value);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-md-3");
        AddCheckbox(
            builder,
            13,
            "al-valuable",
            L("Skip common trash drops and pickups", "Bỏ qua rớt/nhặt đồ thường để tiết kiệm dung lượng"),
            L("Valuable drops/pickups only", "Chỉ ghi rớt/nhặt đồ giá trị"),
            cfg.OnlyValuableDropsAndPickups,
            value => cfg.OnlyValuableDropsAndPickups = value);
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-md-2");
        // The min and max attributes limit the browser spinner to 1 to 15. The binder itself does
        // not enforce the range, so a typed value outside it can still reach the configuration.
        AddNumberInput(
            builder,
            17,
            "al-min-level",
            L("Minimum upgrade level considered valuable (+7 default)", "Cấp cộng tối thiểu coi là đồ giá trị (mặc định +7)"),
            L("Min level", "Cấp tối thiểu"),
            "1",
            "15",
            cfg.MinValuableDropLevel,
            value => cfg.MinValuableDropLevel = value);
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col-md-2");
        // Retention input, offered in the 1 to 3650 day range through the same browser-side min
        // and max attributes.
        AddNumberInput(
            builder,
            21,
            "al-retention",
            L("Days before log entries move to archive", "Số ngày giữ trước khi chuyển lưu trữ"),
            L("Retention (days)", "Lưu trữ (ngày)"),
            "1",
            "3650",
            cfg.RetentionDays,
            value => cfg.RetentionDays = value);
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-md-3 d-flex gap-2");
        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "type", "button");
        builder.AddAttribute(27, "class", "btn btn-sm btn-primary");
        builder.AddAttribute(28, "id", "al-save");
        // The button is disabled while SaveAsync runs, which prevents overlapping two-step writes.
        builder.AddAttribute(29, "disabled", _isSaving);
        builder.AddAttribute(30, "title", L("Save activity log settings", "Lưu cài đặt nhật ký"));
        // The callback is tied to this component, so the page re-renders after SaveAsync completes
        // and the toast, flag and reloaded data become visible.
        builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(32, Resources.Save);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Filters card. The text inputs and selects bind to the filter fields on change, but no query
    /// runs until Search or Clear is pressed.
    /// </summary>
    private void RenderFilters(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "al-filters");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row g-2 align-items-end");

        // Account filter; its title says it matches either the primary or the partner account of
        // an entry.
        AddTextFilter(
            builder,
            7,
            "al-account",
            L("Match primary or partner account login", "Tìm tài khoản chính hoặc đối tác"),
            L("Account", "Tài khoản"),
            L("Account login...", "Tên tài khoản..."),
            _accountFilter,
            value => _accountFilter = value);
        builder.AddMarkupContent(8, "\n");

        // Second account; its help text says that, combined with Account, it narrows to entries
        // between exactly those two accounts in either direction.
        AddTextFilter(
            builder,
            9,
            "al-pair-account",
            L("With Account: only entries between exactly these two accounts, in both directions", "Cùng ô Tài khoản: chỉ các dòng giữa đúng hai tài khoản này, cả hai chiều"),
            L("Second account", "Tài khoản thứ hai"),
            L("Exact login...", "Tên chính xác..."),
            _pairAccountFilter,
            value => _pairAccountFilter = value);
        builder.AddMarkupContent(10, "\n");

        AddTextFilter(
            builder,
            11,
            "al-character",
            L("Match primary or partner character name", "Tìm nhân vật chính hoặc đối tác"),
            L("Character", "Nhân vật"),
            L("Character...", "Nhân vật..."),
            _characterFilter,
            value => _characterFilter = value);
        builder.AddMarkupContent(12, "\n");

        AddTextFilter(
            builder,
            13,
            "al-item",
            L("Match item description, GUID, or details", "Tìm tên vật phẩm, GUID hoặc ghi chú"),
            L("Item / GUID", "Vật phẩm / GUID"),
            L("Item or GUID...", "Vật phẩm / mã..."),
            _itemFilter,
            value => _itemFilter = value);
        builder.AddMarkupContent(14, "\n");

        // The kind select is built inline rather than through a helper because it needs a list of
        // options instead of a single input.
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-md-2");
        builder.OpenElement(17, "label");
        builder.AddAttribute(18, "class", "form-label");
        builder.AddAttribute(19, "for", "al-kind");
        builder.AddAttribute(20, "title", L("Filter by activity category", "Lọc theo loại hoạt động"));
        builder.AddContent(21, L("Type", "Loại"));
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n");
        builder.OpenElement(23, "select");
        builder.AddAttribute(24, "class", "form-select form-select-sm");
        builder.AddAttribute(25, "id", "al-kind");
        // Value attribute, change binder and SetUpdatesAttributeName together reproduce @bind, so
        // the selected option follows _kindFilter after each render.
        builder.AddAttribute(26, "value", BindConverter.FormatValue(_kindFilter));
        builder.AddAttribute(27, "onchange", EventCallback.Factory.CreateBinder(this, value => _kindFilter = value, _kindFilter));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(28, "option");
        // The first option has an empty value, which BuildQuery cannot parse, so choosing it means
        // all types.
        builder.AddAttribute(29, "value");
        builder.AddContent(30, L("All types", "Tất cả"));
        builder.CloseElement();
        // Distinct removes duplicate enum values, so aliases sharing one number produce a single
        // option instead of repeated ones.
        foreach (var kind in Enum.GetValues<ActivityKind>().Distinct())
        {
            builder.OpenElement(31, "option");
            builder.AddAttribute(32, "value", kind.ToString());
            builder.AddContent(33, KindLabel(kind));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n");

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-md-2");
        builder.OpenElement(37, "label");
        builder.AddAttribute(38, "class", "form-label");
        builder.AddAttribute(39, "for", "al-pvp");
        builder.AddAttribute(40, "title", L("Filter player kills by PvP mode", "Lọc lượt hạ người chơi theo chế độ PvP"));
        builder.AddContent(41, L("PvP mode", "Chế độ PvP"));
        builder.CloseElement();
        builder.AddMarkupContent(42, "\n");
        builder.OpenElement(43, "select");
        builder.AddAttribute(44, "class", "form-select form-select-sm");
        builder.AddAttribute(45, "id", "al-pvp");
        builder.AddAttribute(46, "value", BindConverter.FormatValue(_pvpFilter));
        builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, value => _pvpFilter = value, _pvpFilter));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(48, "option");
        builder.AddAttribute(49, "value");
        builder.AddContent(50, L("All modes", "Tất cả chế độ"));
        builder.CloseElement();
        // Every PvP mode gets an option with its enum name as value, which is the name BuildQuery
        // parses back.
        foreach (var mode in Enum.GetValues<ActivityPvpMode>())
        {
            builder.OpenElement(51, "option");
            builder.AddAttribute(52, "value", mode.ToString());
            builder.AddContent(53, PvpModeLabel(mode));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(54, "\n");

        // From and To are plain text inputs; the placeholder only shows the expected shape, and
        // the parsing happens in ParseSydneyInput when a search runs.
        AddTextFilter(
            builder,
            55,
            "al-from",
            L("Start date/time in Sydney time (YYYY-MM-DD HH:mm)", "Từ ngày giờ Sydney (YYYY-MM-DD HH:mm)"),
            L("From (Sydney)", "Từ (Giờ Sydney)"),
            "2026-11-16 00:00",
            _fromSydneyText,
            value => _fromSydneyText = value);
        builder.AddMarkupContent(56, "\n");

        AddTextFilter(
            builder,
            57,
            "al-to",
            L("End date/time in Sydney time (YYYY-MM-DD HH:mm)", "Đến ngày giờ Sydney (YYYY-MM-DD HH:mm)"),
            L("To (Sydney)", "Đến (Giờ Sydney)"),
            "2026-11-17 23:59",
            _toSydneyText,
            value => _toSydneyText = value);

        builder.CloseElement();
        builder.AddMarkupContent(58, "\n");

        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "d-flex gap-2 mt-2 align-items-center");
        builder.OpenElement(61, "button");
        builder.AddAttribute(62, "type", "button");
        builder.AddAttribute(63, "class", "btn btn-sm btn-primary");
        builder.AddAttribute(64, "id", "al-search");
        builder.AddAttribute(65, "title", L("Run query with current filters", "Tìm kiếm theo bộ lọc"));
        // Search only re-runs ApplyFilter, so it uses the already-loaded configuration and does
        // not reload settings.
        builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFilter));
        builder.AddContent(67, L("Search", "Tìm kiếm"));
        builder.CloseElement();
        builder.AddMarkupContent(68, "\n");
        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "type", "button");
        builder.AddAttribute(71, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(72, "id", "al-clear");
        builder.AddAttribute(73, "title", L("Reset filters", "Xóa bộ lọc"));
        // Clear empties every filter and searches again straight away.
        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        builder.AddContent(75, L("Clear", "Xóa lọc"));
        builder.CloseElement();
        builder.AddMarkupContent(76, "\n");
        builder.OpenElement(77, "span");
        builder.AddAttribute(78, "class", "text-muted small ms-2");
        // The count reflects _entries from the last query, which is capped at 250 by BuildQuery,
        // so it never shows more than 250.
        builder.AddContent(79, L($"Showing {_entries.Count} record(s) — Sydney time", $"Hiển thị {_entries.Count} dòng — Giờ Sydney"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Results card: an empty-state paragraph when the last query returned nothing, otherwise a
    /// table with seven fixed columns and one row per entry.
    /// </summary>
    private void RenderResults(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card");
        builder.AddAttribute(2, "id", "al-results");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body p-0");

        if (_entries.Count == 0)
        {
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "p-3 mb-0 text-muted");
            builder.AddAttribute(7, "id", "al-empty");
            builder.AddContent(8, L("No activity log entries match the current filter.", "Không có dữ liệu nào khớp bộ lọc hiện tại."));
            builder.CloseElement();
        }
        else
        {
            // The header order must match the cell order in RenderEntryRow: time, type, actor,
            // partner, items, zen, details.
            string[] headers =
            [
                L("Time (Sydney)", "Thời gian (Sydney)"),
                L("Type", "Loại"),
                L("Account / Character", "Tài khoản / Nhân vật"),
                L("Partner / NPC", "Đối tác / NPC"),
                L("Items", "Vật phẩm"),
                L("Zen", "Zen"),
                L("Details", "Chi tiết"),
            ];

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "table-responsive");
            builder.OpenElement(11, "table");
            builder.AddAttribute(12, "class", "table table-sm table-striped mb-0");
            builder.AddAttribute(13, "id", "al-table");
            builder.OpenElement(14, "thead");
            builder.OpenElement(15, "tr");
            foreach (var header in headers)
            {
                builder.OpenElement(16, "th");
                builder.AddContent(17, header);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(18, "tbody");
            // Every row reuses sequence 19; RenderEntryRow opens its own region, so each row's
            // inner numbering starts fresh.
            foreach (var entry in _entries)
            {
                RenderEntryRow(builder, 19, entry);
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one entry as a table row. The details cell adds serials, item ids and Muun
    /// before/after lists only when the entry has them.
    /// </summary>
    private static void RenderEntryRow(RenderTreeBuilder builder, int sequence, ActivityLogEntry entry)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "tr");

        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "class", "text-nowrap");
        // The timestamp is stored in UTC and shown converted through HostSettings, matching the
        // zone the date filters are parsed in.
        builder.AddContent(3, SydneyTime(entry.TimestampUtc));
        builder.CloseElement();

        builder.OpenElement(4, "td");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "badge bg-secondary");
        builder.AddContent(7, KindLabel(entry.Kind));
        builder.CloseElement();
        // A PvP badge is added next to the kind badge only when the entry carries a PvP mode.
        if (entry.PvpMode is { } pvpMode)
        {
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "badge bg-danger ms-1 al-pvp-mode");
            builder.AddContent(10, PvpModeLabel(pvpMode));
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(11, "td");
        // The primary and partner cells both use FormatActor, so an entry without a partner shows
        // "-".
        builder.AddContent(12, FormatActor(entry.Account, entry.Character));
        builder.CloseElement();

        builder.OpenElement(13, "td");
        builder.AddContent(14, FormatActor(entry.PartnerAccount, entry.PartnerCharacter));
        builder.CloseElement();

        builder.OpenElement(15, "td");
        builder.AddContent(16, entry.ItemSummary);
        builder.CloseElement();

        builder.OpenElement(17, "td");
        builder.AddAttribute(18, "class", "text-end text-nowrap");
        // A zero zen change shows "-"; any other value uses invariant thousands grouping, so
        // -1500000 displays as "-1,500,000".
        builder.AddContent(19, entry.ZenDelta == 0 ? "-" : entry.ZenDelta.ToString("N0", CultureInfo.InvariantCulture));
        builder.CloseElement();

        builder.OpenElement(20, "td");
        builder.AddAttribute(21, "class", "small text-muted");
        // The details text always comes from VipActivityText.Format, whatever the entry's kind;
        // the extra lines below are appended in the same cell.
        builder.AddContent(22, VipActivityText.Format(entry));
        // Each optional detail line is a localized label, a space, then the raw stored string, and
        // is skipped when that string is null or empty.
        if (!string.IsNullOrEmpty(entry.ItemSerials))
        {
            builder.OpenElement(23, "div");
            builder.AddContent(24, ActivityLabel("ActivityLogSerials"));
            builder.AddContent(25, " ");
            builder.AddContent(26, entry.ItemSerials);
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(entry.ItemIds))
        {
            builder.OpenElement(27, "div");
            builder.AddContent(28, ActivityLabel("ActivityLogLegacyIds"));
            builder.AddContent(29, " ");
            builder.AddContent(30, entry.ItemIds);
            builder.CloseElement();
        }

        // Before/after item lists are shown only for MuunMixBeforeExpense entries, and only when
        // both lists are present; the pattern match also guards against nulls.
        if (entry.Kind == ActivityKind.MuunMixBeforeExpense && entry.BeforeItems is { } before && entry.AfterItems is { } after)
        {
            builder.OpenElement(31, "div");
            builder.AddContent(32, ActivityLabel("ActivityLogBefore"));
            builder.AddContent(33, " ");
            builder.AddContent(34, string.Join(", ", before.Select(item => item.Description)));
            builder.CloseElement();
            builder.OpenElement(35, "div");
            builder.AddContent(36, ActivityLabel("ActivityLogAfter"));
            builder.AddContent(37, " ");
            // An empty after-list shows an em dash instead of a blank line.
            builder.AddContent(38, after.Length == 0 ? "—" : string.Join(", ", after.Select(item => item.Description)));
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a checkbox with its label in its own region. Its change event passes the parsed bool
    /// to the setter, and the component then re-renders with the new value.
    /// </summary>
    private void AddCheckbox(RenderTreeBuilder builder, int sequence, string id, string title, string caption, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-check");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "id", id);
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        // Tells the renderer that the browser changes "checked" itself, so the rendered value is
        // kept in step with the UI state.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(8, "\n");
        builder.OpenElement(9, "label");
        builder.AddAttribute(10, "class", "form-check-label");
        builder.AddAttribute(11, "for", id);
        builder.AddAttribute(12, "title", title);
        builder.AddContent(13, caption);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labelled integer input bound through the setter. Formatting and parsing both use
    /// the invariant culture, so the value round-trips the same way in either UI language.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, string id, string title, string caption, string min, string max, int value, Action<int> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "form-label");
        builder.AddAttribute(2, "for", id);
        builder.AddAttribute(3, "title", title);
        builder.AddContent(4, caption);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\n");
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-control form-control-sm");
        builder.AddAttribute(8, "id", id);
        builder.AddAttribute(9, "type", "number");
        builder.AddAttribute(10, "min", min);
        builder.AddAttribute(11, "max", max);
        builder.AddAttribute(12, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        // Input that cannot be parsed as an int is not passed to the setter, so the bound
        // configuration value stays unchanged.
        builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labelled text input in its own column and region. The setter receives the raw text
    /// on change, and nothing is trimmed here.
    /// </summary>
    private void AddTextFilter(RenderTreeBuilder builder, int sequence, string id, string title, string caption, string placeholder, string value, Action<string> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-2");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddAttribute(5, "title", title);
        builder.AddContent(6, caption);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n");
        builder.OpenElement(8, "input");
        builder.AddAttribute(9, "class", "form-control form-control-sm");
        builder.AddAttribute(10, "id", id);
        builder.AddAttribute(11, "placeholder", placeholder);
        builder.AddAttribute(12, "value", BindConverter.FormatValue(value));
        // The binder runs on change, not on every keystroke, so the filter field updates when the
        // input loses focus or Enter is pressed.
        builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
