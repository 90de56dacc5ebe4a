/*
 * Provides an admin page that imports data from an older game server, either from a local
 * configuration folder, from an MSSQL database, or both, and undoes earlier imports. The form
 * controls write straight into one shared `LegacyImportOptions` instance. The dry-run handler
 * fills `_preview` from `LegacyServerImportEngine`, and the apply button stays disabled until
 * `_preview` exists. Apply and undo both work on backup snapshots kept in a folder under the host
 * save path, and the backup list is reloaded after each one. Every visible string goes through
 * `L`, so the language toggle only changes which text is rendered, and `_isBusy` disables the
 * action buttons while a handler is awaiting.
 */
using RENVOLOR.GameLogic.ServerImporter;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Both attributes apply, so a user must be signed in and must also meet the named administrator
/// policy before the route is reachable.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/import-server")]
public class ImportServer : ComponentBase
{
    /// <summary>
    /// IANA zone ids paired with display labels. Both time-zone selects list them in this order,
    /// after their own empty option. The id is what gets stored in `_options`, and the label is
    /// only shown to the user.
    /// </summary>
    private static readonly (string Id, string Label)[] TimeZoneChoices =
    [
        ("Asia/Ho_Chi_Minh", "Việt Nam (UTC+7)"),
        ("Asia/Bangkok", "Thailand (UTC+7)"),
        ("Asia/Singapore", "Singapore / Malaysia (UTC+8)"),
        ("Asia/Manila", "Philippines (UTC+8)"),
        ("Asia/Shanghai", "China (UTC+8)"),
        ("Asia/Seoul", "Korea (UTC+9)"),
        ("Asia/Tokyo", "Japan (UTC+9)"),
        ("Australia/Perth", "Perth (UTC+8)"),
        ("Australia/Brisbane", "Brisbane (UTC+10)"),
        ("Australia/Sydney", "Sydney / Melbourne (UTC+10/+11)"),
        ("Pacific/Auckland", "New Zealand (UTC+12/+13)"),
        ("Etc/UTC", "UTC"),
        ("Europe/London", "London (UTC+0/+1)"),
        ("Europe/Berlin", "Central Europe (UTC+1/+2)"),
        ("Europe/Moscow", "Moscow (UTC+3)"),
        ("America/Sao_Paulo", "Brazil (UTC-3)"),
        ("America/New_York", "US East (UTC-5/-4)"),
        ("America/Los_Angeles", "US West (UTC-8/-7)"),
    ];

    /// <summary>
    /// Readonly because this one instance is the bind target for every input and is handed to the
    /// engine as is. Apply reads whatever the inputs hold when it is clicked, not a copy taken at
    /// preview time.
    /// </summary>
    private readonly LegacyImportOptions _options = new();
    /// <summary>
    /// Replaced wholesale by `RefreshBackups` on start-up and after each apply or undo. It is never
    /// edited in place.
    /// </summary>
    private List<LegacyImportBackupSnapshot> _backups = [];
    /// <summary>
    /// Stays null until a dry run succeeds. A later failed dry run keeps the previous preview,
    /// because the field is only assigned after the engine call returns.
    /// </summary>
    private LegacyImportPreview? _preview;
    /// <summary>
    /// Starts from the UI culture and afterwards changes only through the language buttons. The
    /// only thing it controls is which string `L` returns.
    /// </summary>
    private bool _isVi;
    /// <summary>
    /// True while any of the three async handlers is awaiting. Each handler resets it in `finally`,
    /// so a thrown error cannot leave the buttons disabled.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Worked out once in `OnInitialized` and reused for listing, writing and undoing backups.
    /// </summary>
    private string _backupDirectory = string.Empty;
    /// <summary>
    /// Shown as an alert only when it is not null or whitespace. Each handler clears it first, so
    /// the alert shows just the latest outcome.
    /// </summary>
    private string? _statusMessage;
    private bool _statusIsError;

    /// <summary>
    /// Every handler asks this source for the owner configuration with `Guid.Empty`. Apply and undo
    /// also take their writable context from it.
    /// </summary>
    [Inject] private IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> DataSource { get; set; } = null!;
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private IHostSettingsService HostSettingsService { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<ImportServer> Logger { get; set; } = null!;

    protected override void OnInitialized()
    {
        // Compares only the two-letter language code, so cultures such as vi-VN start the page in
        // Vietnamese and every other culture starts it in English.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        var savePath = HostSettingsService.Load().SavePath;
        // A blank save path falls back to "../save". `GetFullPath` resolves a relative path
        // against the process's current directory, so "../save" becomes the sibling folder "save"
        // plus "import-backups", while a save path of D:\data gives D:\data\import-backups.
        _backupDirectory = Path.GetFullPath(Path.Combine(string.IsNullOrWhiteSpace(savePath) ? "../save" : savePath, "import-backups"));
        RefreshBackups();
    }

    /// <summary>
    /// Sequence numbers here are fixed per call site so the diff can match frames between renders.
    /// Each section helper runs inside its own region, which lets it restart its numbering at 0
    /// without clashing. The page order is title, header, source form, status alert, preview, then
    /// backups.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // `PageTitle` receives its text as a child-content fragment, so the lambda writes the
        // localized title into the fragment's own builder.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, L("Import from Another Server", "Nhập Dữ Liệu Từ Máy Chủ Khác"))));
        builder.CloseComponent();

        builder.OpenRegion(3);
        RenderHeader(builder);
        builder.CloseRegion();

        builder.OpenRegion(4);
        RenderSourceCard(builder);
        builder.CloseRegion();

        if (!string.IsNullOrWhiteSpace(_statusMessage))
        {
            builder.OpenElement(5, "div");
            // The error flag picks only the colour class. The same alert element is used for both
            // failure and success messages.
            builder.AddAttribute(6, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " py-2 mb-3");
            builder.AddContent(7, _statusMessage);
            builder.CloseElement();
        }

        // The preview card only appears once a dry run has produced a result, and it keeps showing
        // that result after an apply.
        if (_preview is not null)
        {
            builder.OpenRegion(8);
            RenderPreview(builder, _preview);
            builder.CloseRegion();
        }

        builder.OpenRegion(9);
        RenderBackups(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the heading row: the page title, the help popover, and a two-button language toggle
    /// whose highlighted button follows `_isVi`.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(4, "h3");
        builder.AddAttribute(5, "class", "mb-0");
        builder.AddContent(6, L("Import from Another Server", "Nhập Dữ Liệu Từ Máy Chủ Khác"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(7);
        builder.AddComponentParameter(8, "Text", Resources.PageHelpTextImportServer);
        // The method group is cast to `RenderFragment` so that `PageHelp` renders the help bullet
        // list as its child content.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderHelpItems);
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "btn-group btn-group-sm");
        builder.AddAttribute(12, "role", "group");
        builder.AddAttribute(13, "aria-label", L("Language", "Ngôn ngữ"));

        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "type", "button");
        builder.AddAttribute(16, "class", "btn " + (!_isVi ? "btn-primary" : "btn-outline-secondary"));
        // An event callback bound to this component makes Blazor re-render the page after
        // `SetLanguage` runs, so every `L` call picks up the new language.
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddAttribute(18, "title", Resources.PageHelpHintLanguageEn);
        builder.AddContent(19, "English");
        builder.CloseElement();

        builder.OpenElement(20, "button");
        builder.AddAttribute(21, "type", "button");
        builder.AddAttribute(22, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddAttribute(24, "title", Resources.PageHelpHintLanguageVi);
        builder.AddContent(25, "Tiếng Việt");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Help bullets shown inside `PageHelp`. Like every other string they are chosen by `L` on each
    /// render, so they switch language together with the rest of the page.
    /// </summary>
    private void RenderHelpItems(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mb-0 mt-1");
        builder.OpenElement(2, "li");
        builder.AddContent(3, L("Point this local-only tool at an extracted Season 6 or Season 9 server configuration folder on the host machine and optionally a local MSSQL connection string.", "Trỏ công cụ nội bộ này tới thư mục cấu hình máy chủ Season 6 hoặc Season 9 trên máy chủ này và tùy chọn chuỗi kết nối MSSQL cục bộ."));
        builder.CloseElement();
        builder.OpenElement(4, "li");
        builder.AddContent(5, L("Always run Dry-Run Preview first: the importer detects the version automatically, counts mappable entries, and lists Season 9-only or unmapped items that will be skipped.", "Luôn chạy Xem Trước Thử (Dry-Run) trước: trình nhập tự nhận diện phiên bản, đếm số mục tương thích và liệt kê các mục chỉ có ở Season 9 hoặc không khớp để bỏ qua."));
        builder.CloseElement();
        builder.OpenElement(6, "li");
        builder.AddContent(7, L("Applying an import writes an atomic pre-import backup snapshot first under your local save folder. Use Undo Import at any time to restore prior rates, shops, plugin configs, and remove imported records.", "Khi áp dụng, hệ thống luôn sao lưu trạng thái trước khi nhập vào thư mục save. Có thể nhấn Hoàn Tác Nhập bất kỳ lúc nào để khôi phục dữ liệu cũ."));
        builder.CloseElement();
        builder.OpenElement(8, "li");
        builder.AddContent(9, L("Security: Account passwords from legacy databases are NEVER read or stored in plaintext. Accounts are created with a BCrypt-hashed random reset token or a BCrypt hash of your temporary migration passphrase.", "Bảo mật: Mật khẩu cũ KHÔNG BAO GIỜ được đọc hoặc lưu dạng rõ. Tài khoản mới luôn dùng mã băm BCrypt (token đặt lại ngẫu nhiên hoặc mật khẩu tạm thời)."));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the input card. Sequences 9 to 24 are the region ids passed to the input helpers. The
    /// password-migration block is added only when database import is ticked. The two buttons run
    /// the dry run and the apply, and apply stays disabled until a preview exists.
    /// </summary>
    private void RenderSourceCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header");
        builder.AddContent(4, L("1. Source Paths & Import Scope (Local Only)", "1. Nguồn Dữ Liệu & Phạm Vi Nhập (Chỉ Nội Bộ)"));
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row g-3");

        // The folder path is stored as typed. Trimming happens only in the dry run's existence
        // check.
        RenderTextInput(
            builder,
            9,
            L("Absolute path on this machine containing the server Data / XML / INI config folders.", "Đường dẫn tuyệt đối trên máy chủ này chứa các thư mục cấu hình Data / XML / INI."),
            L("Local Server Config Folder", "Thư Mục Cấu Hình Máy Chủ"),
            "C:\\MuServer",
            _options.FolderPath,
            value => _options.FolderPath = value);

        RenderTextInput(
            builder,
            10,
            L("Optional local MSSQL connection string (only needed if importing accounts, characters, inventories, vaults, and guilds).", "Chuỗi kết nối MSSQL cục bộ tùy chọn (chỉ cần nếu nhập tài khoản, nhân vật, túi đồ, rương và guild)."),
            L("Optional Local MSSQL Connection String", "Chuỗi Kết Nối MSSQL (Tùy Chọn)"),
            "Server=localhost;Database=GameDb;Trusted_Connection=True;",
            _options.MssqlConnectionString,
            value => _options.MssqlConnectionString = value);

        // Source and target zone selects share one helper and differ only in their element id,
        // texts, and the `_options` property each one writes.
        RenderTimeZoneSelect(
            builder,
            11,
            "impSourceZone",
            L("The time zone the old server ran in. Happy hours and event start times in its files are converted to RENVOLOR's time zone.", "Múi giờ máy chủ cũ đã chạy. Giờ vàng và giờ sự kiện trong file sẽ được đổi sang múi giờ của RENVOLOR."),
            L("Time zone of the server files", "Múi giờ của file máy chủ"),
            L("Same as RENVOLOR (no conversion)", "Giống RENVOLOR (không đổi giờ)"),
            _options.SourceTimeZone,
            value => _options.SourceTimeZone = value);

        RenderTimeZoneSelect(
            builder,
            12,
            "impTargetZone",
            L("The time zone RENVOLOR's events and happy hours run in.", "Múi giờ các sự kiện và giờ vàng của RENVOLOR chạy theo."),
            L("RENVOLOR time zone", "Múi giờ của RENVOLOR"),
            L("Default (Sydney)", "Mặc định (Sydney)"),
            _options.TargetTimeZone,
            value => _options.TargetTimeZone = value);

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-12");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "d-flex flex-wrap gap-3");

        // Each checkbox writes one boolean import flag on `_options`. The ids "impRates" and so on
        // must be unique because each label's `for` attribute points at them.
        RenderCheckbox(builder, 17, "impRates", _options.ImportRates, value => _options.ImportRates = value,
            L("Import normal/master EXP and base drop rates.", "Nhập tỉ lệ EXP thường/master và tỉ lệ rơi cơ bản."),
            L("Rates (EXP/Drop/Zen)", "Tỉ Lệ (EXP/Drop/Zen)"));
        RenderCheckbox(builder, 18, "impDrops", _options.ImportDropLists, value => _options.ImportDropLists = value,
            L("Import monster/global DropManager item groups.", "Nhập danh sách rơi đồ theo quái/toàn máy chủ."),
            L("Item Drop Lists", "Danh Sách Rơi Đồ"));
        RenderCheckbox(builder, 19, "impShops", _options.ImportShops, value => _options.ImportShops = value,
            L("Import NPC merchant inventories matching existing RENVOLOR NPCs and items.", "Nhập vật phẩm cửa hàng NPC khớp NPC và vật phẩm trong RENVOLOR."),
            L("NPC Shops", "Cửa Hàng NPC"));
        RenderCheckbox(builder, 20, "impEvents", _options.ImportEventSchedules, value => _options.ImportEventSchedules = value,
            L("Import event timetable entries and map bonus windows (Season 6 compatible events).", "Nhập lịch sự kiện và giờ vàng theo map tương thích Season 6."),
            L("Event Schedules", "Lịch Sự Kiện"));
        RenderCheckbox(builder, 21, "impChaos", _options.ImportChaosMixRates, value => _options.ImportChaosMixRates = value,
            L("Import +10 to +15 Chaos Machine rates and Luck bonus.", "Nhập tỉ lệ ép đồ Chaos +10 đến +15 và cộng thêm Luck."),
            L("Chaos Mix Rates", "Tỉ Lệ Máy Ép Chaos"));
        RenderCheckbox(builder, 22, "impSpawns", _options.ImportMonsterSpawns, value => _options.ImportMonsterSpawns = value,
            L("Import NPC, point, and area spawns from MonsterSetBase text files.", "Nhập bãi quái và NPC từ tệp MonsterSetBase."),
            L("Monster Spawns", "Bãi Quái & NPC"));
        RenderCheckbox(builder, 23, "impStats", _options.ImportMonsterStats, value => _options.ImportMonsterStats = value,
            L("Import the monsters' life, damage, defense, rates, ranges, speeds and respawn times from MonsterList.xml where they differ.", "Nhập máu, sát thương, phòng thủ, tỉ lệ, tầm, tốc độ và thời gian hồi sinh của quái từ MonsterList.xml khi khác RENVOLOR."),
            L("Monster Stats", "Chỉ Số Quái"));
        RenderCheckbox(builder, 24, "impDb", _options.ImportDatabaseEntities, value => _options.ImportDatabaseEntities = value,
            L("Import Accounts, Characters, Inventories, Vaults, and Guilds from the MSSQL connection string above.", "Nhập Tài khoản, Nhân vật, Túi đồ, Rương và Guild từ chuỗi MSSQL ở trên."),
            L("MSSQL Accounts / Chars / Guilds", "CSDL Tài Khoản / Nhân Vật / Guild"));

        builder.CloseElement();
        builder.CloseElement();

        // Ticking the database checkbox re-renders the card, which adds or removes this region.
        // The password mode and passphrase stay in `_options` either way.
        if (_options.ImportDatabaseEntities)
        {
            builder.OpenRegion(25);
            RenderPasswordMigration(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "mt-3 d-flex flex-wrap gap-2");

        builder.OpenElement(28, "button");
        builder.AddAttribute(29, "type", "button");
        builder.AddAttribute(30, "class", "btn btn-outline-primary btn-sm");
        // Disabled while any handler is running, so a second dry run cannot start on top of one
        // that is still in progress.
        builder.AddAttribute(31, "disabled", _isBusy);
        builder.AddAttribute(32, "title", L("Inspect source files and optional database without saving any changes.", "Quét dữ liệu nguồn và CSDL (nếu có) nhưng chưa lưu thay đổi nào."));
        // `RunDryRunAsync` is passed as a task-returning delegate. Blazor renders once when it
        // first awaits, which shows the busy state, and again when it finishes.
        builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunDryRunAsync));
        builder.AddContent(34, L("Run Dry-Run Preview", "Chạy Xem Trước (Dry-Run)"));
        builder.CloseElement();

        builder.OpenElement(35, "button");
        builder.AddAttribute(36, "type", "button");
        builder.AddAttribute(37, "class", "btn btn-primary btn-sm");
        // Apply needs both an idle page and an existing preview, matching the early return inside
        // `ApplyImportAsync`.
        builder.AddAttribute(38, "disabled", _isBusy || _preview is null);
        builder.AddAttribute(39, "title", L("Save a full local backup first, then apply all mappable changes to RENVOLOR.", "Lưu bản sao lưu cục bộ trước rồi áp dụng các thay đổi hợp lệ vào RENVOLOR."));
        builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyImportAsync));
        builder.AddContent(41, L("Create Backup & Apply Import", "Sao Lưu & Áp Dụng Nhập"));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled text box bound one way into `_options` through `setter`. The change event
    /// fires when the field loses focus or Enter is pressed, not on every keystroke.
    /// `SetUpdatesAttributeName` tells the renderer that this event updates "value", which keeps
    /// the DOM and the bound value in step.
    /// </summary>
    private void RenderTextInput(RenderTreeBuilder builder, int sequence, string title, string label, string placeholder, string? value, Action<string> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "title", title);
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "type", "text");
        builder.AddAttribute(8, "class", "form-control form-control-sm");
        builder.AddAttribute(9, "placeholder", placeholder);
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value));
        // The binder converts the posted text back to a string and calls `setter`. The `!` only
        // silences the nullable warning on the delegate.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setter!, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a select whose first option has an empty value, followed by every entry of
    /// `TimeZoneChoices`. Choosing the empty option therefore sends an empty value, which the
    /// caller's `emptyOptionText` describes to the user.
    /// </summary>
    private void RenderTimeZoneSelect(RenderTreeBuilder builder, int sequence, string id, string title, string label, string emptyOptionText, string? value, Action<string> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddAttribute(5, "title", title);
        builder.AddContent(6, label);
        builder.CloseElement();
        builder.OpenElement(7, "select");
        builder.AddAttribute(8, "id", id);
        builder.AddAttribute(9, "class", "form-select form-select-sm");
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setter!, value));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(12, "option");
        builder.AddAttribute(13, "value");
        builder.AddContent(14, emptyOptionText);
        builder.CloseElement();
        // Each loop iteration reuses sequences 15 to 17. That is the normal pattern for loops in a
        // render tree, and options are matched by position.
        foreach (var (zoneId, zoneLabel) in TimeZoneChoices)
        {
            builder.OpenElement(15, "option");
            builder.AddAttribute(16, "value", zoneId);
            builder.AddContent(17, zoneLabel);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a checkbox bound one way through `setter`. It binds the "checked" attribute instead
    /// of "value", and the binder turns the browser's change value into a bool.
    /// </summary>
    private void RenderCheckbox(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setter, string title, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-check");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddAttribute(10, "for", id);
        builder.AddAttribute(11, "title", title);
        builder.AddContent(12, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Two-part block: a select for `LegacyPasswordMigrationMode` and, only in passphrase mode, a
    /// password box. The binder turns the selected option's value back into the enum before storing
    /// it in `_options.PasswordMode`.
    /// </summary>
    private void RenderPasswordMigration(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-5");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "title", L("Legacy passwords are never stored in plain text.", "Mật khẩu cũ không bao giờ được lưu dạng văn bản thô."));
        builder.AddContent(5, L("Account Password Migration Mode", "Chế Độ Mật Khẩu Tài Khoản Nhập"));
        builder.CloseElement();
        builder.OpenElement(6, "select");
        builder.AddAttribute(7, "class", "form-select form-select-sm");
        builder.AddAttribute(8, "value", BindConverter.FormatValue(_options.PasswordMode));
        builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder<LegacyPasswordMigrationMode>(this, value => _options.PasswordMode = value, _options.PasswordMode));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(10, "option");
        builder.AddAttribute(11, "value", LegacyPasswordMigrationMode.RandomResetToken);
        builder.AddContent(12, L("Force random BCrypt reset token (Recommended)", "Tạo token BCrypt ngẫu nhiên buộc đặt lại (Khuyên dùng)"));
        builder.CloseElement();
        builder.OpenElement(13, "option");
        builder.AddAttribute(14, "value", LegacyPasswordMigrationMode.TemporaryPassphrase);
        builder.AddContent(15, L("Re-hash a temporary migration passphrase with BCrypt", "Băm mật khẩu tạm thời bằng BCrypt"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The passphrase input only exists in passphrase mode. Switching back to the reset-token
        // mode hides it but leaves any value already typed in `_options.TemporaryPassphrase`.
        if (_options.PasswordMode == LegacyPasswordMigrationMode.TemporaryPassphrase)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-md-4");
            builder.OpenElement(18, "label");
            builder.AddAttribute(19, "class", "form-label");
            builder.AddAttribute(20, "title", L("Hashed immediately with BCrypt before saving.", "Được băm ngay bằng BCrypt trước khi lưu."));
            builder.AddContent(21, L("Temporary Passphrase", "Mật Khẩu Tạm"));
            builder.CloseElement();
            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "password");
            builder.AddAttribute(24, "class", "form-control form-control-sm");
            // The 64-character limit is enforced only by the browser, since the setter stores
            // whatever value it receives.
            builder.AddAttribute(25, "maxlength", "64");
            builder.AddAttribute(26, "value", BindConverter.FormatValue(_options.TemporaryPassphrase));
            builder.AddAttribute(27, "onchange", EventCallback.Factory.CreateBinder(this, value => _options.TemporaryPassphrase = value!, _options.TemporaryPassphrase));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Shows a preview: a version badge, the engine's version signals joined with " | ", one table
    /// row per category with its mapped and skipped counts and details, and a list of warnings
    /// capped at 50 items.
    /// </summary>
    private void RenderPreview(RenderTreeBuilder builder, LegacyImportPreview preview)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex flex-wrap align-items-center justify-content-between");
        builder.OpenElement(4, "span");
        builder.AddContent(5, L("2. Dry-Run Preview Report", "2. Báo Cáo Xem Trước"));
        builder.CloseElement();
        builder.OpenElement(6, "span");
        // Season 9 gets a warning-coloured badge and any other detected version a green one,
        // matching the help text about Season 9-only items being skipped.
        builder.AddAttribute(7, "class", "badge " + (preview.DetectedVersion == LegacyServerVersion.Season9 ? "bg-warning text-dark" : "bg-success"));
        builder.AddContent(8, L($"Detected Version: {preview.DetectedVersion}", $"Phiên Bản Nhận Diện: {preview.DetectedVersion}"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "card-body");
        if (preview.VersionSignals.Count > 0)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "small text-muted mb-2");
            builder.AddContent(13, string.Join(" | ", preview.VersionSignals));
            builder.CloseElement();
        }

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "table-responsive");
        builder.OpenElement(16, "table");
        builder.AddAttribute(17, "class", "table table-sm mb-2");
        builder.OpenElement(18, "thead");
        builder.OpenElement(19, "tr");
        builder.OpenElement(20, "th");
        builder.AddContent(21, L("Category", "Nhóm Dữ Liệu"));
        builder.CloseElement();
        builder.OpenElement(22, "th");
        builder.AddContent(23, L("Will Import", "Sẽ Nhập"));
        builder.CloseElement();
        builder.OpenElement(24, "th");
        builder.AddContent(25, L("Skipped / Unmapped", "Bỏ Qua / Không Khớp"));
        builder.CloseElement();
        builder.OpenElement(26, "th");
        builder.AddContent(27, L("Details", "Chi Tiết"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(28, "tbody");
        foreach (var category in preview.Categories)
        {
            builder.OpenElement(29, "tr");
            builder.OpenElement(30, "td");
            // The category supplies both language names, and `L` picks one on each render, so
            // category names follow the language toggle like the page labels do.
            builder.AddContent(31, L(category.NameEn, category.NameVi));
            builder.CloseElement();
            builder.OpenElement(32, "td");
            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "badge bg-success");
            builder.AddContent(35, category.MappedCount);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(36, "td");
            builder.OpenElement(37, "span");
            builder.AddAttribute(38, "class", "badge bg-secondary");
            builder.AddContent(39, category.SkippedCount);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(40, "td");
            builder.AddAttribute(41, "class", "small");
            builder.AddContent(42, string.Join("; ", category.Details));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (preview.UnmappedWarnings.Count > 0)
        {
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "alert alert-warning mb-0");
            builder.OpenElement(45, "strong");
            builder.AddContent(46, L($"Unmapped / Unsupported Notes ({preview.UnmappedWarnings.Count})", $"Mục Bỏ Qua / Không Hỗ Trợ ({preview.UnmappedWarnings.Count})"));
            builder.AddContent(47, ":");
            builder.CloseElement();
            builder.OpenElement(48, "ul");
            builder.AddAttribute(49, "class", "mb-0 mt-1 small");
            // Only the first 50 warnings are listed. With 73 warnings, 50 items are shown and the
            // next line reads "...and 23 more."
            foreach (var warning in preview.UnmappedWarnings.Take(50))
            {
                builder.OpenElement(50, "li");
                builder.AddContent(51, warning);
                builder.CloseElement();
            }

            if (preview.UnmappedWarnings.Count > 50)
            {
                builder.OpenElement(52, "li");
                builder.AddContent(53, L($"...and {preview.UnmappedWarnings.Count - 50} more.", $"...và {preview.UnmappedWarnings.Count - 50} mục khác."));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lists every backup snapshot with an undo button on each row. When there are none, one row
    /// spans all five columns with an empty-state message. Every undo button is disabled while the
    /// page is busy.
    /// </summary>
    private void RenderBackups(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header");
        builder.AddContent(4, L("3. Import Backups & Undo History (Sydney Time)", "3. Lịch Sử Sao Lưu & Hoàn Tác (Giờ Sydney)"));
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "table-responsive");
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-sm table-hover mb-0 align-middle");
        builder.OpenElement(9, "thead");
        builder.OpenElement(10, "tr");
        builder.OpenElement(11, "th");
        builder.AddContent(12, L("Backup ID", "Mã Sao Lưu"));
        builder.CloseElement();
        builder.OpenElement(13, "th");
        builder.AddContent(14, L("Created (Sydney)", "Thời Gian (Sydney)"));
        builder.CloseElement();
        builder.OpenElement(15, "th");
        builder.AddContent(16, L("Version", "Phiên Bản"));
        builder.CloseElement();
        builder.OpenElement(17, "th");
        builder.AddContent(18, L("Summary", "Tóm Tắt"));
        builder.CloseElement();
        // A header cell with no text sits above the column that holds the undo buttons.
        builder.AddMarkupContent(19, "<th></th>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "tbody");
        if (_backups.Count == 0)
        {
            builder.OpenElement(21, "tr");
            builder.OpenElement(22, "td");
            builder.AddAttribute(23, "colspan", "5");
            builder.AddAttribute(24, "class", "text-center text-muted py-3");
            builder.AddContent(25, L("No import backups created yet.", "Chưa có bản sao lưu nhập nào."));
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            foreach (var backup in _backups)
            {
                builder.OpenElement(26, "tr");
                builder.OpenElement(27, "td");
                builder.OpenElement(28, "code");
                builder.AddContent(29, backup.BackupId);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(30, "td");
                // Times come from the snapshot's own Sydney-time text, as the section and column
                // headings state.
                builder.AddContent(31, backup.CreatedAtSydney);
                builder.CloseElement();
                builder.OpenElement(32, "td");
                builder.AddContent(33, backup.SourceVersion);
                builder.CloseElement();
                builder.OpenElement(34, "td");
                builder.AddAttribute(35, "class", "small");
                builder.AddContent(36, backup.SummaryText);
                builder.CloseElement();
                builder.OpenElement(37, "td");
                builder.AddAttribute(38, "class", "text-end");
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "type", "button");
                builder.AddAttribute(41, "class", "btn btn-outline-danger btn-sm");
                builder.AddAttribute(42, "disabled", _isBusy);
                builder.AddAttribute(43, "title", L("Restore settings and delete imported entities from this batch.", "Khôi phục cài đặt trước đó và xóa dữ liệu đã nhập trong đợt này."));
                // C# gives each `foreach` iteration its own `backup` variable, so each lambda
                // undoes the backup on its own row.
                builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UndoBackupAsync(backup.BackupId)));
                builder.AddContent(45, L("Undo Import", "Hoàn Tác Nhập"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Resolved at render time for labels. Status messages are resolved once, when they are set, so
    /// a message already shown keeps its language after the toggle.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Only flips the flag. The re-render comes from the event callback that called it.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    private void RefreshBackups()
    {
        // Reads the snapshots from the backup directory and replaces the whole list, so deleted or
        // newly written snapshots show up on the next render.
        _backups = LegacyImportBackupSnapshot.ListAll(_backupDirectory);
    }

    /// <summary>
    /// Checks the inputs, gathers the login, character and guild names already stored, and passes
    /// them with the options to the engine's dry run. An MSSQL reader is created only when database
    /// import is ticked and a connection string is filled in. A successful run stores the preview,
    /// which unlocks apply.
    /// </summary>
    private async Task RunDryRunAsync()
    {
        _statusMessage = null;
        _statusIsError = false;

        var hasFolder = !string.IsNullOrWhiteSpace(_options.FolderPath);
        // A connection string counts only when database import is ticked. A filled string with the
        // box unticked does not satisfy the check below.
        var hasDb = _options.ImportDatabaseEntities && !string.IsNullOrWhiteSpace(_options.MssqlConnectionString);

        // For example, a blank folder path, database import ticked and a blank connection string
        // gives an error and returns before `_isBusy` is set.
        if (!hasFolder && !hasDb)
        {
            _statusIsError = true;
            _statusMessage = L("Enter a local server folder path or an MSSQL connection string first.", "Vui lòng nhập đường dẫn thư mục máy chủ hoặc chuỗi kết nối MSSQL.");
            return;
        }

        // Surrounding spaces are ignored when checking that the folder exists. A missing folder
        // stops the run with an error even if a database source is also set.
        if (hasFolder && !Directory.Exists(_options.FolderPath.Trim()))
        {
            _statusIsError = true;
            _statusMessage = L("Folder not found: " + _options.FolderPath, "Không tìm thấy thư mục: " + _options.FolderPath);
            return;
        }

        // Set only after validation, so the early returns above never have to reset it.
        _isBusy = true;
        try
        {
            var config = await DataSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
            // The account context is disposed in `finally` before the guild query starts, so only
            // one read context is open at a time.
            var accountContext = PersistenceContextProvider.CreateNewTypedContext(typeof(RENVOLOR.DataModel.Entities.Account), true, config);
            List<string> accountNames;
            List<string> characterNames;
            try
            {
                var accounts = (await accountContext.GetAsync<RENVOLOR.DataModel.Entities.Account>().ConfigureAwait(true)).ToList();
                accountNames = accounts.Select(a => a.LoginName).ToList();
                // Character names are flattened from each account's `Characters` collection into
                // one list.
                characterNames = accounts.SelectMany(a => a.Characters).Select(c => c.Name).ToList();
            }
            finally
            {
                accountContext?.Dispose();
            }

            var guildContext = PersistenceContextProvider.CreateNewTypedContext(typeof(RENVOLOR.DataModel.Entities.Guild), true, config);
            List<string> guildNames;
            try
            {
                // Guilds without a name are dropped before the names are collected.
                guildNames = (await guildContext.GetAsync<RENVOLOR.DataModel.Entities.Guild>().ConfigureAwait(true))
                    .Where(g => g.Name is not null)
                    .Select(g => g.Name!)
                    .ToList();
            }
            finally
            {
                guildContext?.Dispose();
            }

            // Uses the same condition as `hasDb`, so without a database source the engine receives
            // a null reader.
            var dbReader = hasDb ? new MssqlLegacyDatabaseReader() : null;
            // Assigning `_preview` both shows the preview card and enables the apply button on the
            // next render.
            _preview = await LegacyServerImportEngine.BuildDryRunPreviewAsync(_options, config, dbReader, accountNames, characterNames, guildNames).ConfigureAwait(true);
            _statusMessage = L(
                $"Dry-run complete ({_preview.DetectedVersion}): {_preview.TotalMapped} mappable, {_preview.TotalSkipped} skipped.",
                $"Xem trước hoàn tất ({_preview.DetectedVersion}): {_preview.TotalMapped} mục hợp lệ, {_preview.TotalSkipped} bỏ qua.");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Dry-run server import failed.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isBusy = false;
        }
    }

    /// <summary>
    /// Applies the import with the current options. The engine writes its backup to
    /// `_backupDirectory`, after which the backup list is reloaded. `_preview` is not cleared, so
    /// apply stays available after a successful run.
    /// </summary>
    private async Task ApplyImportAsync()
    {
        // Repeats the button's disabled condition, so the handler does nothing even if it is
        // invoked without a preview.
        if (_preview is null) return;
        _isBusy = true;
        _statusMessage = null;
        _statusIsError = false;

        try
        {
            var context = await DataSource.GetContextAsync().ConfigureAwait(true);
            var config = await DataSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);

            // Recomputes the database condition from the current options instead of reusing the
            // dry run's decision.
            var dbReader = _options.ImportDatabaseEntities && !string.IsNullOrWhiteSpace(_options.MssqlConnectionString)
                ? new MssqlLegacyDatabaseReader() : null;

            var result = await LegacyServerImportEngine.ApplyImportAsync(_options, context, config, _backupDirectory, dbReader).ConfigureAwait(true);

            // Reloaded so the snapshot written by this apply appears in the undo table on the same
            // render.
            RefreshBackups();
            _statusMessage = L(
                $"Import applied cleanly! Backup '{result.BackupId}' saved. Applied: {result.AppliedCount}, Skipped: {result.SkippedCount}.",
                $"Đã áp dụng nhập thành công! Bản sao lưu '{result.BackupId}' đã lưu. Đã nhập: {result.AppliedCount}, Bỏ qua: {result.SkippedCount}.");
            // The success toast shows the same already-localized text that was placed in the
            // alert.
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Server import apply failed.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isBusy = false;
        }
    }

    /// <summary>
    /// Asks the engine to roll back one snapshot by id. A false result is reported as "not found"
    /// in the alert without a toast. The backup list is reloaded after any result that returns
    /// without throwing.
    /// </summary>
    private async Task UndoBackupAsync(string backupId)
    {
        _isBusy = true;
        _statusMessage = null;
        _statusIsError = false;

        try
        {
            var context = await DataSource.GetContextAsync().ConfigureAwait(true);
            var config = await DataSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
            var ok = await LegacyServerImportEngine.UndoBackupAsync(backupId, _backupDirectory, context, config).ConfigureAwait(true);
            RefreshBackups();
            if (ok)
            {
                _statusMessage = L($"Successfully rolled back backup '{backupId}'.", $"Đã hoàn tác thành công bản sao lưu '{backupId}'.");
                ToastService.ShowSuccess(_statusMessage);
            }
            else
            {
                _statusIsError = true;
                _statusMessage = L($"Backup '{backupId}' was not found.", $"Không tìm thấy bản sao lưu '{backupId}'.");
            }
        }
        catch (Exception ex)
        {
            // The backup id is passed as a structured logging argument, so it is logged as a named
            // `BackupId` property as well as in the message text.
            Logger.LogError(ex, "Undo backup {BackupId} failed.", backupId);
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isBusy = false;
        }
    }
}
