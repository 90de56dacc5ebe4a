/*
 * Renders an authorized admin page that lists worlds, starts and stops them, edits one world at a
 * time, creates new worlds from a template request and runs one-off character transfers with an
 * audit table. Data comes in through LoadDataAsync, which fills _worlds and _transfers after the
 * first render, after every successful action and on each Refresh click. Each action handler sends
 * form state to the injected WorldsOperations service, then sets _statusMessage and
 * _statusIsError, which BuildRenderTree shows as a banner. Visible labels pass through T, so
 * toggling _isVi switches them between English and Vietnamese on the next render.
 */
using RENVOLOR.Persistence.Worlds;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Multi-realm World management page. Lists runtime worlds with player counts,
/// creates worlds from templates, edits rates or opening dates, and performs
/// one-off character transfers between worlds.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Viewer")]
[Route("/worlds")]
public class Worlds : ComponentBase
{
    /// <summary>
    /// The create-from-template form binds straight into this one request object, so its values
    /// persist from one creation to the next. It starts pointed at the "main" world in Fresh mode.
    /// ServerIds and Season are not bound here; CreateTemplateWorldAsync copies them in from
    /// _templateServerIds and _templateSeason just before submitting.
    /// </summary>
    private readonly WorldTemplateCreateRequest _templateRequest = new()
    {
        SourceWorldId = "main",
        Mode = WorldTemplateMode.Fresh,
    };
    /// <summary>
    /// Every time this page labels as Sydney is converted with this zone, which ResolveSydneyZone
    /// takes from HostSettings.CurrentTimeZone(). As a static readonly field it is resolved once,
    /// when the type is first used. A later change to that host setting is therefore not seen while
    /// the process keeps running.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    /// <summary>
    /// Both lists start empty. The first render happens before any data is loaded, so it draws an
    /// empty table and empty selects instead of failing on null.
    /// </summary>
    private IReadOnlyList<WorldDefinition> _worlds = Array.Empty<WorldDefinition>();
    /// <summary>
    /// Holds the transfer records shown in the audit log. Each load replaces the list, and the log
    /// section stays hidden while it is empty.
    /// </summary>
    private IReadOnlyList<WorldTransferRecord> _transfers = Array.Empty<WorldTransferRecord>();
    /// <summary>
    /// Non-null only while the editor is open. It holds a copy built by BeginEditWorld, so typing
    /// into the editor never changes the matching entry in _worlds; the table changes only after a
    /// save and reload.
    /// </summary>
    private WorldDefinition? _editingWorld;
    /// <summary>
    /// The opening time and the server list are edited as raw text so the inputs allow free typing.
    /// SaveEditedWorldAsync parses both into _editingWorld only at save time.
    /// </summary>
    private string _editingOpeningSydney = string.Empty;
    private string _editingServerIds = string.Empty;
    /// <summary>
    /// Raw server-list text for the template form. ParseServerIds reads it at submit, and a
    /// successful creation clears it.
    /// </summary>
    private string _templateServerIds = string.Empty;

    // Season of the new world (create-from-template form).
    private WorldSeason _templateSeason;

    // Transfer request fields
    private string _transferSourceWorldId = "main";
    /// <summary>
    /// LoadDataAsync fills this with the second world's id when at least two worlds exist and the
    /// field is still empty. The source select keeps its "main" default.
    /// </summary>
    private string _transferTargetWorldId = string.Empty;
    /// <summary>
    /// The account and character are sent to Operations as typed. After a successful transfer only
    /// the character is cleared, so several characters of one account can be moved in a row.
    /// </summary>
    private string _transferAccount = string.Empty;
    private string _transferCharacter = string.Empty;

    /// <summary>
    /// An empty value hides the banner. Otherwise it holds either a success text picked by T or the
    /// Message of a caught exception.
    /// </summary>
    private string _statusMessage = string.Empty;
    /// <summary>
    /// Chooses between the alert-danger and alert-success styles for the banner.
    /// </summary>
    private bool _statusIsError;
    /// <summary>
    /// The chosen language. OnInitialized sets it from the UI culture, and only the EN and VI
    /// buttons change it afterwards. It lives only in this component instance, so a fresh visit to
    /// the page starts from the culture again.
    /// </summary>
    private bool _isVi;

    /// <summary>
    /// Every load and action goes through this injected service; the page keeps no storage of its
    /// own beyond the fields above.
    /// </summary>
    [Inject] public WorldsOperations Operations { get; set; } = default!;

    /// <summary>
    /// Runs before the first render, so the very first frame already uses the right language. A
    /// culture whose two-letter code is "vi", compared without regard to case, selects Vietnamese.
    /// Any other culture, including the invariant one, falls back to English.
    /// </summary>
    protected override void OnInitialized()
    {
        _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals(
            "vi", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Data is loaded after the first render, once the panel circuit is open; the after-render
    /// hook doesn't re-render by itself, so StateHasChanged follows the load.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Later renders do nothing here, so a re-render never reloads data by itself. Reloads come
        // only from the action handlers and the Refresh button.
        if (firstRender)
        {
            // While this load runs, the page still shows the empty lists set in the field
            // initializers.
            await LoadDataAsync().ConfigureAwait(true);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Formats the audit log times. Example: in a zone at +10:00, a record at 09:00 UTC renders as
    /// its local date followed by "19:00 Sydney"; the date rolls forward when the offset crosses
    /// midnight. InvariantCulture keeps the digits and separators fixed whatever the UI language.
    /// </summary>
    private static string FormatSydney(DateTimeOffset utc)
    {
        var converted = TimeZoneInfo.ConvertTime(utc, SydneyZone);
        return converted.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " Sydney";
    }

    /// <summary>
    /// Turns free text from the server-id inputs into a sorted list with no duplicates. Commas,
    /// semicolons and spaces all separate entries, and empty pieces are dropped. Pieces that do not
    /// parse as integers are skipped silently instead of raising an error. Trace: "3, 1;1 x 2"
    /// splits into 3, 1, 1, x, 2, keeps 3, 1, 1, 2, and Distinct plus OrderBy give 1, 2, 3. Null,
    /// empty or whitespace-only text returns an empty list.
    /// </summary>
    private static List<int> ParseServerIds(string? text)
    {
        var result = new List<int>();
        if (string.IsNullOrWhiteSpace(text)) return result;
        foreach (var part in text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // NumberStyles.Integer accepts surrounding whitespace and a leading sign, so "-4"
            // becomes -4. Tabs are not separators, so "1\t2" stays one piece, fails to parse and
            // is dropped.
            if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                result.Add(id);
        }
        // Sorting makes the stored list independent of typing order, so "2,1" and "1,2" save the
        // same value.
        return result.Distinct().OrderBy(id => id).ToList();
    }

    /// <summary>
    /// Keeps the zone lookup in one place for the static field initializer.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone() => HostSettings.CurrentTimeZone();

    /// <summary>
    /// Picks one of the two texts on every call, so labels follow _isVi at render time. Both
    /// arguments are built before the choice, interpolated ones included.
    /// </summary>
    private string T(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Only flips the flag. The EventCallback that calls this re-renders the component afterwards,
    /// and that redraws every T label.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    /// <summary>
    /// Refreshes both lists from Operations and then fills in form defaults that are still empty.
    /// The world list is awaited, while the transfers come from a synchronous call.
    /// </summary>
    private async Task LoadDataAsync()
    {
        _worlds = await Operations.GetWorldsAsync().ConfigureAwait(true);
        _transfers = Operations.GetTransfers();
        // _templateRequest starts with "main", so this branch runs only if the source has since
        // become empty. It then picks the first listed world.
        if (_worlds.Count > 0 && string.IsNullOrWhiteSpace(_templateRequest.SourceWorldId))
        {
            _templateRequest.SourceWorldId = _worlds[0].WorldId;
        }
        // With fewer than two worlds the target stays empty. A target already chosen is never
        // replaced by a reload.
        if (_worlds.Count > 1 && string.IsNullOrWhiteSpace(_transferTargetWorldId))
        {
            _transferTargetWorldId = _worlds[1].WorldId;
        }
    }

    /// <summary>
    /// Opens the editor for one row by building a detached copy, so Cancel can drop the edits just
    /// by clearing _editingWorld. The properties named in this initializer are copied. Any other
    /// WorldDefinition property keeps the default a new instance gives it, and that is what
    /// SaveWorldAsync receives.
    /// </summary>
    private void BeginEditWorld(WorldDefinition world)
    {
        // ServerIds is copied with ToList, so the copy owns its own list and the row in _worlds
        // keeps its original ids.
        _editingWorld = new WorldDefinition
        {
            WorldId = world.WorldId,
            NameEn = world.NameEn,
            NameVi = world.NameVi,
            Season = world.Season,
            DatabaseName = world.DatabaseName,
            DatabaseConnectionString = world.DatabaseConnectionString,
            ServerIds = world.ServerIds.ToList(),
            ExperienceMultiplier = world.ExperienceMultiplier,
            MasterExperienceMultiplier = world.MasterExperienceMultiplier,
            DropMultiplier = world.DropMultiplier,
            ZenMultiplier = world.ZenMultiplier,
            EventPresetEn = world.EventPresetEn,
            EventPresetVi = world.EventPresetVi,
            ServerChoiceTextEn = world.ServerChoiceTextEn,
            ServerChoiceTextVi = world.ServerChoiceTextVi,
            TemplateSourceWorldId = world.TemplateSourceWorldId,
            TemplateMode = world.TemplateMode,
            OpeningDateUtc = world.OpeningDateUtc,
            TransferEnabled = world.TransferEnabled,
            IsRunning = world.IsRunning,
            IsDefault = world.IsDefault,
        };
        // The opening time is converted into the page zone and written as "yyyy-MM-dd HH:mm", the
        // same pattern the editor label asks for. A world with no opening date gets an empty box.
        // Example: 09:00 UTC with a +10:00 offset shows 19:00 on the local date.
        _editingOpeningSydney = world.OpeningDateUtc.HasValue
            ? TimeZoneInfo.ConvertTime(world.OpeningDateUtc.Value, SydneyZone).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
            : string.Empty;
        // Joined with commas and no spaces, so ids 1 and 2 give "1,2", which ParseServerIds reads
        // back unchanged.
        _editingServerIds = string.Join(",", world.ServerIds);
    }

    /// <summary>
    /// Saves the editor copy. The two text fields are parsed into the copy first, then the save is
    /// sent. Any exception from parsing or saving lands in the catch; the editor stays open with
    /// the user's input, and the banner shows the exception message.
    /// </summary>
    private async Task SaveEditedWorldAsync()
    {
        // Returns early when Cancel or an earlier save has already cleared the copy.
        if (_editingWorld is null) return;
        try
        {
            // If parsing throws, SaveWorldAsync is never called and nothing is persisted.
            _editingWorld.OpeningDateUtc = WorldDefinition.ParseSydneyToUtc(_editingOpeningSydney);
            _editingWorld.ServerIds = ParseServerIds(_editingServerIds);
            // Until this call succeeds nothing is stored. The copy may already hold the parsed
            // opening time and ids even if this call throws.
            await Operations.SaveWorldAsync(_editingWorld).ConfigureAwait(false);
            // The copy is cleared before the reload, so the editor disappears in the same render
            // that shows the refreshed row.
            _editingWorld = null;
            _statusIsError = false;
            _statusMessage = T("Saved world settings.", "Đã lưu cấu hình thế giới.");
            // The reload brings back the stored values, so the table shows what the service kept
            // rather than what was typed.
            await LoadDataAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            _statusIsError = true;
            _statusMessage = ex.Message;
        }
    }

    /// <summary>
    /// Starts or stops a world by id; start chooses both the call argument and which message is
    /// shown. The message is set only after the call returns. On failure the exception text shows
    /// instead, and the row keeps the state from the last load.
    /// </summary>
    private async Task ToggleWorldAsync(string worldId, bool start)
    {
        try
        {
            await Operations.SetWorldRunningAsync(worldId, start).ConfigureAwait(false);
            _statusIsError = false;
            _statusMessage = start
                ? T($"Started world '{worldId}'.", $"Đã khởi động thế giới '{worldId}'.")
                : T($"Stopped world '{worldId}'.", $"Đã dừng thế giới '{worldId}'.");
            // IsRunning decides whether a row shows Stop or Start, so this reload is what swaps
            // the button.
            await LoadDataAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            _statusIsError = true;
            _statusMessage = ex.Message;
        }
    }

    /// <summary>
    /// Submits the template form. The server ids and season live in separate fields, so they are
    /// copied into the request here just before sending.
    /// </summary>
    private async Task CreateTemplateWorldAsync()
    {
        try
        {
            _templateRequest.ServerIds = ParseServerIds(_templateServerIds);
            _templateRequest.Season = _templateSeason;
            await Operations.CreateFromTemplateAsync(_templateRequest).ConfigureAwait(false);
            _statusIsError = false;
            // The message is built before the fields are cleared, so it still names the new world
            // id and its source.
            _statusMessage = T(
                $"Created world '{_templateRequest.NewWorldId}' from '{_templateRequest.SourceWorldId}'.",
                $"Đã tạo thế giới '{_templateRequest.NewWorldId}' từ mẫu '{_templateRequest.SourceWorldId}'.");
            // Only the per-world identity fields are cleared. Source world, mode, opening text,
            // transfer flag and _templateSeason stay set, ready for creating another similar
            // world.
            _templateRequest.NewWorldId = string.Empty;
            _templateRequest.NameEn = string.Empty;
            _templateRequest.NameVi = string.Empty;
            _templateRequest.DatabaseName = string.Empty;
            _templateServerIds = string.Empty;
            // After this reload the new world appears in the table and in every world select.
            await LoadDataAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            _statusIsError = true;
            _statusMessage = ex.Message;
        }
    }

    /// <summary>
    /// Sends the four transfer fields exactly as the selects and inputs hold them. Any exception
    /// from Operations becomes the status message, and all fields are left as they were.
    /// </summary>
    private async Task TransferCharacterOnceAsync()
    {
        try
        {
            await Operations.TransferCharacterOnceAsync(
                _transferSourceWorldId,
                _transferTargetWorldId,
                _transferAccount,
                _transferCharacter).ConfigureAwait(false);
            _statusIsError = false;
            _statusMessage = T(
                $"Transferred character '{_transferCharacter}' once from '{_transferSourceWorldId}' to '{_transferTargetWorldId}'.",
                $"Đã chuyển nhân vật '{_transferCharacter}' (1 lần) từ '{_transferSourceWorldId}' sang '{_transferTargetWorldId}'.");
            // Clearing only the character name keeps the account and both worlds for the next
            // transfer.
            _transferCharacter = string.Empty;
            // The reload refreshes the audit log, so the new record shows under the form.
            await LoadDataAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            _statusIsError = true;
            _statusMessage = ex.Message;
        }
    }

    /// <summary>
    /// Lays out the page from top to bottom: header, status banner, world table, the editor when
    /// open, then a row holding the template and transfer cards side by side. Each render helper
    /// uses its own fixed block of sequence numbers: header 0 to 42, banner 43 to 46, table and
    /// rows 47 to 179, editor 180 to 418, wrapper 419, 420 and 590, template card 421 to 589 and
    /// transfer card 591 to 700. Blazor's diff matches frames by these literal numbers, so a new
    /// element needs a constant number of its own.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        RenderHeader(builder);

        // An empty message means no banner at all. Once set, the message stays until another
        // action replaces it; nothing in this class resets it to empty.
        if (!string.IsNullOrEmpty(_statusMessage))
        {
            builder.OpenElement(43, "div");
            // Example: after a failed save _statusIsError is true, so the class becomes "alert
            // alert-danger mb-3".
            builder.AddAttribute(44, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " mb-3");
            builder.AddAttribute(45, "role", "status");
            builder.AddContent(46, _statusMessage);
            builder.CloseElement();
        }

        RenderWorldTable(builder);

        // The editor sits below the table and appears only between an Edit click and a Save or
        // Cancel.
        if (_editingWorld is not null)
        {
            RenderEditor(builder);
        }

        builder.OpenElement(419, "div");
        builder.AddAttribute(420, "class", "row g-4");
        RenderTemplateCard(builder);
        builder.AddMarkupContent(590, "\n\n    ");
        RenderTransferCard(builder);
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the header: page title, heading, help popup and language buttons. PageTitle gets its
    /// text through a ChildContent fragment built with T, so the browser tab title follows the
    /// language too.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, T("Worlds", "Thế giới (Worlds)"))));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(8, "h3");
        builder.AddAttribute(9, "class", "mb-0");
        builder.AddContent(10, T("Worlds & Multi-Realm Databases", "Quản lý Thế giới & Đa máy chủ"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");

        builder.OpenComponent<PageHelp>(12);
        // This help text comes from the resources and does not switch with _isVi; only the bullet
        // list in ChildContent below does.
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextWorlds);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(15, "ul");
            help.AddAttribute(16, "class", "mb-0 mt-1");
            help.OpenElement(17, "li");
            help.AddContent(18, T("Each World represents a separate database with its own rates, event schedule, server list, and online player counter.", "Mỗi Thế giới đại diện cho một cơ sở dữ liệu riêng với tỷ lệ EXP/Rớt đồ, lịch sự kiện, danh sách sub-server và số người chơi riêng."));
            help.CloseElement();
            help.AddMarkupContent(19, "\n        ");
            help.OpenElement(20, "li");
            help.AddContent(21, T("Use 'Create world from template' to clone settings into a new Fresh or CopiedCharacters world, optionally locked until a Sydney opening time.", "Dùng 'Tạo thế giới từ mẫu' để sao chép cấu hình sang thế giới mới (Trắng hoàn toàn hoặc Sao chép nhân vật), có thể khóa tới giờ mở cửa Sydney."));
            help.CloseElement();
            help.AddMarkupContent(22, "\n        ");
            help.OpenElement(23, "li");
            help.AddContent(24, T("Use 'One-off character transfer' to move an eligible character once between worlds when transfers are enabled on the target world.", "Dùng 'Chuyển nhân vật 1 lần' để chuyển nhân vật hợp lệ đúng một lần sang thế giới đích khi thế giới đích bật cho phép chuyển."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\n    ");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "btn-group btn-group-sm");
        builder.AddAttribute(28, "role", "group");
        builder.AddAttribute(29, "aria-label", "Language");
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "type", "button");
        // The active language's button is drawn solid with btn-primary and the other outlined. For
        // example, with _isVi false the EN button is solid.
        builder.AddAttribute(32, "class", "btn " + (_isVi ? "btn-outline-secondary" : "btn-primary"));
        builder.AddAttribute(33, "title", "Switch interface to English");
        // The callback is created with this component as receiver, so the page re-renders after
        // the handler runs. Flipping the flag is therefore enough to redraw every label.
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddMarkupContent(35, "\n            EN\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(36, "\n        ");
        builder.OpenElement(37, "button");
        builder.AddAttribute(38, "type", "button");
        builder.AddAttribute(39, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(40, "title", "Chuyển giao diện sang tiếng Việt");
        builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddMarkupContent(42, "\n            VI\n        ");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Draws the world card: a header with a Refresh button, the column headings and one row per
    /// entry in _worlds. With no worlds the body stays empty and only the headings show.
    /// </summary>
    private void RenderWorldTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "card mb-4");

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(51, "strong");
        builder.AddContent(52, T("Configured Worlds", "Danh sách Thế giới"));
        builder.CloseElement();
        builder.AddMarkupContent(53, "\n        ");
        builder.OpenElement(54, "button");
        builder.AddAttribute(55, "type", "button");
        builder.AddAttribute(56, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(57, "title", T("Reload worlds and player counts", "Tải lại danh sách thế giới và số người chơi"));
        // Refresh passes LoadDataAsync itself as the handler. The EventCallback awaits the
        // returned task and re-renders when it completes, so no StateHasChanged is needed here.
        builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDataAsync));
        builder.AddContent(59, T("Refresh", "Làm mới"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(60, "\n    ");

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "card-body table-responsive p-0");
        builder.OpenElement(63, "table");
        builder.AddAttribute(64, "class", "table table-striped table-hover mb-0 align-middle");

        builder.OpenElement(65, "thead");
        builder.OpenElement(66, "tr");
        builder.OpenElement(67, "th");
        builder.AddAttribute(68, "title", T("Unique world identifier", "Mã thế giới duy nhất"));
        builder.AddContent(69, T("ID", "Mã"));
        builder.CloseElement();
        builder.AddMarkupContent(70, "\n                    ");
        builder.OpenElement(71, "th");
        builder.AddAttribute(72, "title", T("World display names", "Tên hiển thị thế giới"));
        builder.AddContent(73, T("Name", "Tên"));
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n                    ");
        builder.OpenElement(75, "th");
        builder.AddAttribute(76, "title", T("Dedicated database name", "Tên cơ sở dữ liệu riêng"));
        builder.AddContent(77, T("Database", "CSDL"));
        builder.CloseElement();
        builder.AddMarkupContent(78, "\n                    ");
        builder.OpenElement(79, "th");
        builder.AddAttribute(80, "title", T("Assigned game server IDs", "Các sub-server thuộc thế giới"));
        builder.AddContent(81, T("Servers", "Máy chủ"));
        builder.CloseElement();
        builder.AddMarkupContent(82, "\n                    ");
        builder.OpenElement(83, "th");
        builder.AddAttribute(84, "title", T("EXP / Master / Drop / Zen multipliers", "Hệ số EXP / Master / Rớt đồ / Zen"));
        builder.AddContent(85, T("Rates", "Tỷ lệ"));
        builder.CloseElement();
        builder.AddMarkupContent(86, "\n                    ");
        builder.OpenElement(87, "th");
        builder.AddAttribute(88, "title", T("Event preset label", "Nhãn lịch sự kiện"));
        builder.AddContent(89, T("Events", "Sự kiện"));
        builder.CloseElement();
        builder.AddMarkupContent(90, "\n                    ");
        builder.OpenElement(91, "th");
        builder.AddAttribute(92, "title", T("Opening time in Sydney time", "Thời gian mở cửa theo giờ Sydney"));
        builder.AddContent(93, T("Opening (Sydney)", "Giờ mở (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(94, "\n                    ");
        builder.OpenElement(95, "th");
        builder.AddAttribute(96, "title", T("Current online players", "Số người đang online"));
        builder.AddContent(97, T("Players", "Người chơi"));
        builder.CloseElement();
        builder.AddMarkupContent(98, "\n                    ");
        builder.OpenElement(99, "th");
        builder.AddAttribute(100, "title", T("Runtime state and actions", "Trạng thái và thao tác"));
        builder.AddContent(101, T("Actions", "Thao tác"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(102, "\n            ");

        builder.OpenElement(103, "tbody");
        // Every row reuses the same sequence numbers and no key is set, so rows are matched by
        // position. A reload that reorders worlds updates the existing rows in place.
        foreach (var world in _worlds)
        {
            RenderWorldRow(builder, world);
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds one table row from a world. isOpen is read from the clock once, when the row renders,
    /// so a Scheduled badge does not turn into Open by itself. It changes at the first render after
    /// the opening time has passed.
    /// </summary>
    private void RenderWorldRow(RenderTreeBuilder builder, WorldDefinition world)
    {
        var isOpen = world.IsOpenAt(DateTimeOffset.UtcNow);

        builder.OpenElement(104, "tr");

        builder.OpenElement(105, "td");
        builder.OpenElement(106, "code");
        builder.AddContent(107, world.WorldId);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(108, "\n                        ");

        builder.OpenElement(109, "td");
        builder.OpenElement(110, "div");
        builder.OpenElement(111, "strong");
        // The name in the current language is shown in bold, and the muted line below shows the
        // name in the other language.
        builder.AddContent(112, _isVi ? world.NameVi : world.NameEn);
        builder.CloseElement();
        builder.AddMarkupContent(113, "\n                                ");
        builder.OpenElement(114, "span");
        // Season9 gets the bg-info badge style; every other season value falls back to
        // bg-secondary.
        builder.AddAttribute(115, "class", "badge " + (world.Season == WorldSeason.Season9 ? "bg-info text-dark" : "bg-secondary") + " world-season-badge");
        builder.AddAttribute(116, "title", T("The season this world plays", "Phiên bản mà thế giới này chơi"));
        builder.AddContent(117, world.Season.ToBadge());
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(118, "\n                            ");
        builder.OpenElement(119, "small");
        builder.AddAttribute(120, "class", "text-muted");
        builder.AddContent(121, _isVi ? world.NameEn : world.NameVi);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(122, "\n                        ");

        builder.OpenElement(123, "td");
        builder.OpenElement(124, "code");
        builder.AddContent(125, world.DatabaseName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(126, "\n                        ");

        builder.OpenElement(127, "td");
        // An empty server list shows "-" instead of a blank cell; otherwise the ids are joined
        // with ", ".
        builder.AddContent(128, world.ServerIds.Count == 0 ? "-" : string.Join(", ", world.ServerIds));
        builder.CloseElement();
        builder.AddMarkupContent(129, "\n                        ");

        builder.OpenElement(130, "td");
        builder.OpenElement(131, "small");
        builder.AddMarkupContent(132, "\n                                EXP ");
        // "0.##" shows at most two decimals and drops trailing zeros: 2 gives "2x", 1.5 gives
        // "1.5x" and 1.234 gives "1.23x". The interpolation uses the current culture, so under a
        // culture with a comma decimal separator 1.5 shows as "1,5x".
        builder.AddContent(133, $"{world.ExperienceMultiplier:0.##}x");
        builder.AddMarkupContent(134, " ·\n                                M ");
        builder.AddContent(135, $"{world.MasterExperienceMultiplier:0.##}x");
        builder.AddMarkupContent(136, " ·\n                                Drop ");
        builder.AddContent(137, $"{world.DropMultiplier:0.##}x");
        builder.AddMarkupContent(138, " ·\n                                Zen ");
        builder.AddContent(139, $"{world.ZenMultiplier:0.##}x");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(140, "\n                        ");

        builder.OpenElement(141, "td");
        builder.AddContent(142, _isVi ? world.EventPresetVi : world.EventPresetEn);
        builder.CloseElement();
        builder.AddMarkupContent(143, "\n                        ");

        builder.OpenElement(144, "td");
        // A world without an opening date gets only an "Open now" badge and no time. With a date,
        // the formatted time is followed by an Open or Scheduled badge chosen from isOpen.
        if (!world.OpeningDateUtc.HasValue)
        {
            builder.OpenElement(145, "span");
            builder.AddAttribute(146, "class", "badge bg-success");
            builder.AddContent(147, T("Open now", "Đang mở"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(148, "div");
            builder.OpenElement(149, "small");
            builder.AddContent(150, world.FormatOpeningSydney());
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(151, "\n                                ");
            builder.OpenElement(152, "span");
            builder.AddAttribute(153, "class", "badge " + (isOpen ? "bg-success" : "bg-warning text-dark"));
            builder.AddContent(154, isOpen ? T("Open", "Đã mở") : T("Scheduled", "Chờ mở"));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(155, "\n                        ");

        builder.OpenElement(156, "td");
        // Shows the player count the world object held at the last load. It changes only after
        // Refresh or the reload that follows an action.
        builder.AddContent(157, world.CachedOnlinePlayers);
        builder.CloseElement();
        builder.AddMarkupContent(158, "\n                        ");

        builder.OpenElement(159, "td");
        builder.OpenElement(160, "div");
        builder.AddAttribute(161, "class", "d-flex flex-nowrap gap-1");
        // Only one of Stop or Start is drawn, chosen by IsRunning from the last load. Each calls
        // ToggleWorldAsync with the row's id and the opposite running state.
        if (world.IsRunning)
        {
            builder.OpenElement(162, "button");
            builder.AddAttribute(163, "type", "button");
            builder.AddAttribute(164, "class", "btn btn-sm btn-outline-danger text-nowrap");
            builder.AddAttribute(165, "title", T("Stop all servers in this world", "Dừng toàn bộ sub-server trong thế giới này"));
            // The lambda captures this iteration's world, so each row's buttons act on their own
            // world id.
            builder.AddAttribute(166, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleWorldAsync(world.WorldId, false)));
            builder.AddContent(167, T("Stop", "Dừng"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(168, "button");
            builder.AddAttribute(169, "type", "button");
            builder.AddAttribute(170, "class", "btn btn-sm btn-outline-success text-nowrap");
            builder.AddAttribute(171, "title", T("Start all servers in this world", "Khởi động các sub-server trong thế giới này"));
            builder.AddAttribute(172, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleWorldAsync(world.WorldId, true)));
            builder.AddContent(173, T("Start", "Chạy"));
            builder.CloseElement();
        }
        builder.OpenElement(174, "button");
        builder.AddAttribute(175, "type", "button");
        builder.AddAttribute(176, "class", "btn btn-sm btn-outline-primary text-nowrap");
        builder.AddAttribute(177, "title", T("Load this world into rate editor", "Chỉnh sửa tỷ lệ và giờ mở của thế giới này"));
        // Edit always shows. Clicking another row's Edit while the editor is open replaces the
        // copy and drops any unsaved changes.
        builder.AddAttribute(178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BeginEditWorld(world)));
        builder.AddContent(179, T("Edit", "Sửa"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Draws the edit card for _editingWorld, which the caller has already checked is not null.
    /// Each input follows the same binding pattern: value writes out the current field, onchange
    /// writes back through a binder, and SetUpdatesAttributeName tells the renderer which attribute
    /// the browser changes. Writes happen on the change event, so the copy updates when a field is
    /// committed, not on every keystroke.
    /// </summary>
    private void RenderEditor(RenderTreeBuilder builder)
    {
        var world = _editingWorld!;

        builder.OpenElement(180, "div");
        builder.AddAttribute(181, "class", "card mb-4");

        builder.OpenElement(182, "div");
        builder.AddAttribute(183, "class", "card-header");
        builder.OpenElement(184, "strong");
        // The world id appears only in this heading and has no input, so it passes through the
        // edit unchanged.
        builder.AddContent(185, T("Edit World: " + world.WorldId, "Chỉnh sửa Thế giới: " + world.WorldId));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(186, "\n        ");

        builder.OpenElement(187, "div");
        builder.AddAttribute(188, "class", "card-body");
        builder.OpenElement(189, "div");
        builder.AddAttribute(190, "class", "row g-3");

        builder.OpenElement(191, "div");
        builder.AddAttribute(192, "class", "col-md-3");
        builder.OpenElement(193, "label");
        builder.AddAttribute(194, "class", "form-label");
        builder.AddAttribute(195, "title", T("English display name", "Tên tiếng Anh"));
        builder.AddContent(196, T("Name (EN)", "Tên (EN)"));
        builder.CloseElement();
        builder.AddMarkupContent(197, "\n                    ");
        builder.OpenElement(198, "input");
        builder.AddAttribute(199, "class", "form-control");
        builder.AddAttribute(200, "value", BindConverter.FormatValue(_editingWorld!.NameEn));
        builder.AddAttribute(201, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.NameEn = value, _editingWorld!.NameEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(202, "\n                ");

        builder.OpenElement(203, "div");
        builder.AddAttribute(204, "class", "col-md-3");
        builder.OpenElement(205, "label");
        builder.AddAttribute(206, "class", "form-label");
        builder.AddAttribute(207, "title", T("Vietnamese display name", "Tên tiếng Việt"));
        builder.AddContent(208, T("Name (VI)", "Tên (VI)"));
        builder.CloseElement();
        builder.AddMarkupContent(209, "\n                    ");
        builder.OpenElement(210, "input");
        builder.AddAttribute(211, "class", "form-control");
        builder.AddAttribute(212, "value", BindConverter.FormatValue(_editingWorld!.NameVi));
        builder.AddAttribute(213, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.NameVi = value, _editingWorld!.NameVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(214, "\n                ");

        builder.OpenElement(215, "div");
        builder.AddAttribute(216, "class", "col-md-3");
        builder.OpenElement(217, "label");
        builder.AddAttribute(218, "class", "form-label");
        builder.AddAttribute(219, "for", "editSeason");
        builder.AddAttribute(220, "title", T("Players pick a world on the website and in the game's server list; its season decides the game data and the season-only features. Season 6.3 is the default.", "Người chơi chọn thế giới trên website và trong danh sách máy chủ; phiên bản quyết định dữ liệu game và các tính năng riêng. Mặc định là Season 6.3."));
        builder.AddContent(221, T("Season", "Phiên bản"));
        builder.CloseElement();
        builder.AddMarkupContent(222, "\n                    ");
        builder.OpenElement(223, "select");
        builder.AddAttribute(224, "class", "form-select");
        builder.AddAttribute(225, "id", "editSeason");
        // The value is written as a WorldSeason, and each option carries a WorldSeason member.
        // This lets the binder turn the chosen option back into the enum.
        builder.AddAttribute(226, "value", BindConverter.FormatValue<WorldSeason>(_editingWorld!.Season));
        builder.AddAttribute(227, "onchange", EventCallback.Factory.CreateBinder<WorldSeason>(this, value => _editingWorld!.Season = value, _editingWorld!.Season));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(228, "option");
        builder.AddAttribute(229, "value", WorldSeason.Season6);
        builder.AddContent(230, "Season 6.3");
        builder.CloseElement();
        builder.AddMarkupContent(231, "\n                        ");
        builder.OpenElement(232, "option");
        builder.AddAttribute(233, "value", WorldSeason.Season9);
        builder.AddContent(234, "Season 9");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(235, "\n                ");

        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "col-md-3");
        builder.OpenElement(238, "label");
        builder.AddAttribute(239, "class", "form-label");
        builder.AddAttribute(240, "title", T("Dedicated PostgreSQL database name", "Tên CSDL PostgreSQL riêng"));
        builder.AddContent(241, T("Database Name", "Tên CSDL"));
        builder.CloseElement();
        builder.AddMarkupContent(242, "\n                    ");
        builder.OpenElement(243, "input");
        builder.AddAttribute(244, "class", "form-control");
        builder.AddAttribute(245, "value", BindConverter.FormatValue(_editingWorld!.DatabaseName));
        builder.AddAttribute(246, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.DatabaseName = value, _editingWorld!.DatabaseName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(247, "\n                ");

        builder.OpenElement(248, "div");
        builder.AddAttribute(249, "class", "col-md-3");
        builder.OpenElement(250, "label");
        builder.AddAttribute(251, "class", "form-label");
        builder.AddAttribute(252, "title", T("Opening date in Sydney time (yyyy-MM-dd HH:mm)", "Giờ mở cửa Sydney (yyyy-MM-dd HH:mm)"));
        builder.AddContent(253, T("Opening (Sydney)", "Giờ mở (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(254, "\n                    ");
        builder.OpenElement(255, "input");
        builder.AddAttribute(256, "class", "form-control");
        builder.AddAttribute(257, "placeholder", "2026-12-01 19:00");
        // Binds to the text field, not to OpeningDateUtc; the conversion to UTC happens only on
        // save.
        builder.AddAttribute(258, "value", BindConverter.FormatValue(_editingOpeningSydney));
        builder.AddAttribute(259, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingOpeningSydney = value, _editingOpeningSydney));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(260, "\n                ");

        builder.OpenElement(261, "div");
        builder.AddAttribute(262, "class", "col-md-3");
        builder.OpenElement(263, "label");
        builder.AddAttribute(264, "class", "form-label");
        builder.AddAttribute(265, "title", T("Base EXP rate multiplier", "Hệ số EXP"));
        builder.AddContent(266, T("EXP Multiplier", "Hệ số EXP"));
        builder.CloseElement();
        builder.AddMarkupContent(267, "\n                    ");
        builder.OpenElement(268, "input");
        builder.AddAttribute(269, "type", "number");
        builder.AddAttribute(270, "step", "0.1");
        builder.AddAttribute(271, "class", "form-control");
        // The numbers are formatted and parsed with InvariantCulture, so the decimal separator
        // here is a dot whatever the UI language. That matches the form in which number inputs
        // send their value.
        builder.AddAttribute(272, "value", BindConverter.FormatValue(_editingWorld!.ExperienceMultiplier, CultureInfo.InvariantCulture));
        builder.AddAttribute(273, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.ExperienceMultiplier = value, _editingWorld!.ExperienceMultiplier, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(274, "\n                ");

        builder.OpenElement(275, "div");
        builder.AddAttribute(276, "class", "col-md-3");
        builder.OpenElement(277, "label");
        builder.AddAttribute(278, "class", "form-label");
        builder.AddAttribute(279, "title", T("Master EXP multiplier", "Hệ số Master EXP"));
        builder.AddContent(280, T("Master EXP", "Hệ số Master"));
        builder.CloseElement();
        builder.AddMarkupContent(281, "\n                    ");
        builder.OpenElement(282, "input");
        builder.AddAttribute(283, "type", "number");
        builder.AddAttribute(284, "step", "0.1");
        builder.AddAttribute(285, "class", "form-control");
        builder.AddAttribute(286, "value", BindConverter.FormatValue(_editingWorld!.MasterExperienceMultiplier, CultureInfo.InvariantCulture));
        builder.AddAttribute(287, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.MasterExperienceMultiplier = value, _editingWorld!.MasterExperienceMultiplier, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(288, "\n                ");

        builder.OpenElement(289, "div");
        builder.AddAttribute(290, "class", "col-md-3");
        builder.OpenElement(291, "label");
        builder.AddAttribute(292, "class", "form-label");
        builder.AddAttribute(293, "title", T("Item drop multiplier", "Hệ số Rớt đồ"));
        builder.AddContent(294, T("Drop Multiplier", "Hệ số Rớt đồ"));
        builder.CloseElement();
        builder.AddMarkupContent(295, "\n                    ");
        builder.OpenElement(296, "input");
        builder.AddAttribute(297, "type", "number");
        builder.AddAttribute(298, "step", "0.1");
        builder.AddAttribute(299, "class", "form-control");
        builder.AddAttribute(300, "value", BindConverter.FormatValue(_editingWorld!.DropMultiplier, CultureInfo.InvariantCulture));
        builder.AddAttribute(301, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.DropMultiplier = value, _editingWorld!.DropMultiplier, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(302, "\n                ");

        builder.OpenElement(303, "div");
        builder.AddAttribute(304, "class", "col-md-3");
        builder.OpenElement(305, "label");
        builder.AddAttribute(306, "class", "form-label");
        builder.AddAttribute(307, "title", T("Zen drop multiplier", "Hệ số Zen"));
        builder.AddContent(308, T("Zen Multiplier", "Hệ số Zen"));
        builder.CloseElement();
        builder.AddMarkupContent(309, "\n                    ");
        builder.OpenElement(310, "input");
        builder.AddAttribute(311, "type", "number");
        builder.AddAttribute(312, "step", "0.1");
        builder.AddAttribute(313, "min", "0.1");
        builder.AddAttribute(314, "class", "form-control");
        builder.AddAttribute(315, "value", BindConverter.FormatValue(_editingWorld!.ZenMultiplier, CultureInfo.InvariantCulture));
        builder.AddAttribute(316, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.ZenMultiplier = value, _editingWorld!.ZenMultiplier, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // The warning is worked out at render time. It appears right after a change event pushes
        // any multiplier strictly above 1000, for example 1000.5, and it disappears once all four
        // are back at 1000 or less. It only warns; SaveEditedWorldAsync sends the values either
        // way.
        if (_editingWorld!.ExperienceMultiplier > 1000d
            || _editingWorld!.MasterExperienceMultiplier > 1000d
            || _editingWorld!.DropMultiplier > 1000d
            || _editingWorld!.ZenMultiplier > 1000d)
        {
            builder.OpenElement(317, "div");
            builder.AddAttribute(318, "class", "col-12");
            builder.OpenElement(319, "div");
            builder.AddAttribute(320, "class", "alert alert-warning py-2 mb-0");
            builder.AddAttribute(321, "role", "alert");
            builder.AddContent(322, T("High rate warning: one or more multipliers exceed 1000×.", "Cảnh báo tỉ lệ cao: có hệ số vượt quá 1000×."));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(323, "div");
        builder.AddAttribute(324, "class", "col-md-4");
        builder.OpenElement(325, "label");
        builder.AddAttribute(326, "class", "form-label");
        builder.AddAttribute(327, "title", T("Assigned game server IDs separated by commas", "Mã sub-server cách nhau bởi dấu phẩy"));
        builder.AddContent(328, T("Server IDs", "Mã Sub-Server"));
        builder.CloseElement();
        builder.AddMarkupContent(329, "\n                    ");
        builder.OpenElement(330, "input");
        builder.AddAttribute(331, "class", "form-control");
        // Edits the comma text, which ParseServerIds turns into a sorted list without duplicates
        // on save; typing "5,5,3" saves 3 and 5.
        builder.AddAttribute(332, "value", BindConverter.FormatValue(_editingServerIds));
        builder.AddAttribute(333, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingServerIds = value, _editingServerIds));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(334, "\n                ");

        builder.OpenElement(335, "div");
        builder.AddAttribute(336, "class", "col-md-4");
        builder.OpenElement(337, "label");
        builder.AddAttribute(338, "class", "form-label");
        builder.AddAttribute(339, "title", T("Event preset note in English", "Ghi chú lịch sự kiện EN"));
        builder.AddContent(340, T("Event Preset (EN)", "Lịch Sự kiện (EN)"));
        builder.CloseElement();
        builder.AddMarkupContent(341, "\n                    ");
        builder.OpenElement(342, "input");
        builder.AddAttribute(343, "class", "form-control");
        builder.AddAttribute(344, "value", BindConverter.FormatValue(_editingWorld!.EventPresetEn));
        builder.AddAttribute(345, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.EventPresetEn = value, _editingWorld!.EventPresetEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(346, "\n                ");

        builder.OpenElement(347, "div");
        builder.AddAttribute(348, "class", "col-md-4");
        builder.OpenElement(349, "label");
        builder.AddAttribute(350, "class", "form-label");
        builder.AddAttribute(351, "title", T("Event preset note in Vietnamese", "Ghi chú lịch sự kiện VI"));
        builder.AddContent(352, T("Event Preset (VI)", "Lịch Sự kiện (VI)"));
        builder.CloseElement();
        builder.AddMarkupContent(353, "\n                    ");
        builder.OpenElement(354, "input");
        builder.AddAttribute(355, "class", "form-control");
        builder.AddAttribute(356, "value", BindConverter.FormatValue(_editingWorld!.EventPresetVi));
        builder.AddAttribute(357, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.EventPresetVi = value, _editingWorld!.EventPresetVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(358, "\n                ");

        builder.OpenElement(359, "div");
        builder.AddAttribute(360, "class", "col-md-6");
        builder.OpenElement(361, "label");
        builder.AddAttribute(362, "class", "form-label");
        builder.AddAttribute(363, "title", T("The text the game's server choice shows under the worlds for this world, in English. Empty: the game's own text (season and rates)", "Dòng chữ màn hình chọn máy chủ trong game hiện dưới danh sách thế giới cho thế giới này, tiếng Anh. Để trống: dòng chữ mặc định của game (season và tỉ lệ)"));
        builder.AddContent(364, T("Server choice text (EN)", "Chữ màn hình chọn máy chủ (EN)"));
        builder.CloseElement();
        builder.AddMarkupContent(365, "\n                    ");
        builder.OpenElement(366, "input");
        builder.AddAttribute(367, "id", "editServerChoiceTextEn");
        builder.AddAttribute(368, "class", "form-control");
        // maxlength makes the browser stop input at 200 characters. As the label says, leaving the
        // field empty lets the game show its own text.
        builder.AddAttribute(369, "maxlength", "200");
        builder.AddAttribute(370, "value", BindConverter.FormatValue(_editingWorld!.ServerChoiceTextEn));
        builder.AddAttribute(371, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.ServerChoiceTextEn = value, _editingWorld!.ServerChoiceTextEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(372, "\n                ");

        builder.OpenElement(373, "div");
        builder.AddAttribute(374, "class", "col-md-6");
        builder.OpenElement(375, "label");
        builder.AddAttribute(376, "class", "form-label");
        builder.AddAttribute(377, "title", T("The text the game's server choice shows under the worlds for this world, in Vietnamese. Empty: the game's own text (season and rates)", "Dòng chữ màn hình chọn máy chủ trong game hiện dưới danh sách thế giới cho thế giới này, tiếng Việt. Để trống: dòng chữ mặc định của game (season và tỉ lệ)"));
        builder.AddContent(378, T("Server choice text (VI)", "Chữ màn hình chọn máy chủ (VI)"));
        builder.CloseElement();
        builder.AddMarkupContent(379, "\n                    ");
        builder.OpenElement(380, "input");
        builder.AddAttribute(381, "id", "editServerChoiceTextVi");
        builder.AddAttribute(382, "class", "form-control");
        builder.AddAttribute(383, "maxlength", "200");
        builder.AddAttribute(384, "value", BindConverter.FormatValue(_editingWorld!.ServerChoiceTextVi));
        builder.AddAttribute(385, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.ServerChoiceTextVi = value, _editingWorld!.ServerChoiceTextVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(386, "\n                ");

        builder.OpenElement(387, "div");
        builder.AddAttribute(388, "class", "col-12");
        builder.OpenElement(389, "div");
        builder.AddAttribute(390, "class", "form-check");
        builder.OpenElement(391, "input");
        builder.AddAttribute(392, "class", "form-check-input");
        builder.AddAttribute(393, "type", "checkbox");
        builder.AddAttribute(394, "id", "editTransfer");
        // Checkboxes bind the checked attribute instead of value, so the binder receives the
        // boolean state.
        builder.AddAttribute(395, "checked", BindConverter.FormatValue(_editingWorld!.TransferEnabled));
        builder.AddAttribute(396, "onchange", EventCallback.Factory.CreateBinder(this, value => _editingWorld!.TransferEnabled = value, _editingWorld!.TransferEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(397, "\n                        ");
        builder.OpenElement(398, "label");
        builder.AddAttribute(399, "class", "form-check-label");
        builder.AddAttribute(400, "for", "editTransfer");
        builder.AddAttribute(401, "title", T("Allow one-off character transfers into this world", "Cho phép nhận nhân vật chuyển 1 lần vào thế giới này"));
        builder.AddContent(402, T("Allow one-off character transfers into this world", "Cho phép chuyển nhân vật 1 lần vào thế giới này"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(403, "\n            ");

        builder.OpenElement(404, "div");
        builder.AddAttribute(405, "class", "mt-3 d-flex gap-2");
        builder.OpenElement(406, "button");
        builder.AddAttribute(407, "type", "button");
        builder.AddAttribute(408, "class", "btn btn-primary");
        // Save passes the async method directly. The page re-renders when it finishes and shows
        // the banner along with either the refreshed row or the still-open editor.
        builder.AddAttribute(409, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEditedWorldAsync));
        builder.AddAttribute(410, "title", Resources.PageHelpHintSave);
        builder.AddContent(411, T("Save Changes", "Lưu thay đổi"));
        builder.CloseElement();
        builder.AddMarkupContent(412, "\n                ");
        builder.OpenElement(413, "button");
        builder.AddAttribute(414, "type", "button");
        builder.AddAttribute(415, "class", "btn btn-outline-secondary");
        // Cancel just drops the copy. _worlds was never touched, so the row still shows its stored
        // values.
        builder.AddAttribute(416, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _editingWorld = null));
        builder.AddAttribute(417, "title", Resources.PageHelpHintCancel);
        builder.AddContent(418, T("Cancel", "Hủy"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the template form, which is bound straight to _templateRequest except for the season
    /// and server ids; those stay in their own fields until submit. The source select lists every
    /// loaded world as "id (name)", with the name in the current language.
    /// </summary>
    private void RenderTemplateCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(421, "div");
        builder.AddAttribute(422, "class", "col-lg-6");
        builder.OpenElement(423, "div");
        builder.AddAttribute(424, "class", "card h-100");

        builder.OpenElement(425, "div");
        builder.AddAttribute(426, "class", "card-header");
        builder.OpenElement(427, "strong");
        builder.AddContent(428, T("Create World from Template", "Tạo Thế giới mới từ Mẫu"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(429, "\n            ");

        builder.OpenElement(430, "div");
        builder.AddAttribute(431, "class", "card-body");
        builder.OpenElement(432, "div");
        builder.AddAttribute(433, "class", "row g-3");

        builder.OpenElement(434, "div");
        builder.AddAttribute(435, "class", "col-md-6");
        builder.OpenElement(436, "label");
        builder.AddAttribute(437, "class", "form-label");
        builder.AddAttribute(438, "title", T("Existing world to clone settings from", "Thế giới mẫu để sao chép cấu hình"));
        builder.AddContent(439, T("Source Template World", "Thế giới Mẫu"));
        builder.CloseElement();
        builder.AddMarkupContent(440, "\n                        ");
        builder.OpenElement(441, "select");
        builder.AddAttribute(442, "class", "form-select");
        builder.AddAttribute(443, "value", BindConverter.FormatValue(_templateRequest.SourceWorldId));
        builder.AddAttribute(444, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.SourceWorldId = value, _templateRequest.SourceWorldId));
        builder.SetUpdatesAttributeName("value");
        // The options come from the current _worlds, so a world created here becomes selectable as
        // a source after the reload that follows its creation.
        foreach (var world in _worlds)
        {
            builder.OpenElement(445, "option");
            builder.AddAttribute(446, "value", world.WorldId);
            builder.AddContent(447, world.WorldId);
            builder.AddContent(448, " (");
            builder.AddContent(449, _isVi ? world.NameVi : world.NameEn);
            builder.AddContent(450, ")");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(451, "\n                    ");

        builder.OpenElement(452, "div");
        builder.AddAttribute(453, "class", "col-md-6");
        builder.OpenElement(454, "label");
        builder.AddAttribute(455, "class", "form-label");
        builder.AddAttribute(456, "title", T("New world slug ID", "Mã định danh thế giới mới"));
        builder.AddContent(457, T("New World ID", "Mã Thế giới mới"));
        builder.CloseElement();
        builder.AddMarkupContent(458, "\n                        ");
        builder.OpenElement(459, "input");
        builder.AddAttribute(460, "class", "form-control");
        builder.AddAttribute(461, "placeholder", "s2-phoenix");
        builder.AddAttribute(462, "value", BindConverter.FormatValue(_templateRequest.NewWorldId));
        builder.AddAttribute(463, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.NewWorldId = value, _templateRequest.NewWorldId));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(464, "\n                    ");

        builder.OpenElement(465, "div");
        builder.AddAttribute(466, "class", "col-md-6");
        builder.OpenElement(467, "label");
        builder.AddAttribute(468, "class", "form-label");
        builder.AddContent(469, T("Name (EN)", "Tên (EN)"));
        builder.CloseElement();
        builder.AddMarkupContent(470, "\n                        ");
        builder.OpenElement(471, "input");
        builder.AddAttribute(472, "class", "form-control");
        builder.AddAttribute(473, "placeholder", "World 2 — Phoenix");
        builder.AddAttribute(474, "value", BindConverter.FormatValue(_templateRequest.NameEn));
        builder.AddAttribute(475, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.NameEn = value, _templateRequest.NameEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(476, "\n                    ");

        builder.OpenElement(477, "div");
        builder.AddAttribute(478, "class", "col-md-6");
        builder.OpenElement(479, "label");
        builder.AddAttribute(480, "class", "form-label");
        builder.AddContent(481, T("Name (VI)", "Tên (VI)"));
        builder.CloseElement();
        builder.AddMarkupContent(482, "\n                        ");
        builder.OpenElement(483, "input");
        builder.AddAttribute(484, "class", "form-control");
        builder.AddAttribute(485, "placeholder", "Thế giới 2 — Phượng Hoàng");
        builder.AddAttribute(486, "value", BindConverter.FormatValue(_templateRequest.NameVi));
        builder.AddAttribute(487, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.NameVi = value, _templateRequest.NameVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(488, "\n                    ");

        builder.OpenElement(489, "div");
        builder.AddAttribute(490, "class", "col-md-6");
        builder.OpenElement(491, "label");
        builder.AddAttribute(492, "class", "form-label");
        builder.AddAttribute(493, "for", "tplSeason");
        builder.AddAttribute(494, "title", T("The season the new world plays. Season 6.3 is the default; a Season 9 world needs the Season 9 data pack on this computer.", "Phiên bản của thế giới mới. Mặc định là Season 6.3; thế giới Season 9 cần gói dữ liệu Season 9 trên máy này."));
        builder.AddContent(495, T("Season", "Phiên bản"));
        builder.CloseElement();
        builder.AddMarkupContent(496, "\n                        ");
        builder.OpenElement(497, "select");
        builder.AddAttribute(498, "class", "form-select");
        builder.AddAttribute(499, "id", "tplSeason");
        // _templateSeason starts at the default WorldSeason value, and it is not reset after a
        // creation.
        builder.AddAttribute(500, "value", BindConverter.FormatValue<WorldSeason>(_templateSeason));
        builder.AddAttribute(501, "onchange", EventCallback.Factory.CreateBinder<WorldSeason>(this, value => _templateSeason = value, _templateSeason));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(502, "option");
        builder.AddAttribute(503, "value", WorldSeason.Season6);
        builder.AddContent(504, "Season 6.3");
        builder.CloseElement();
        builder.AddMarkupContent(505, "\n                            ");
        builder.OpenElement(506, "option");
        builder.AddAttribute(507, "value", WorldSeason.Season9);
        builder.AddContent(508, "Season 9");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(509, "\n                    ");

        builder.OpenElement(510, "div");
        builder.AddAttribute(511, "class", "col-md-6");
        builder.OpenElement(512, "label");
        builder.AddAttribute(513, "class", "form-label");
        builder.AddAttribute(514, "title", T("Separate database name", "Tên CSDL riêng"));
        builder.AddContent(515, T("Database Name", "Tên CSDL"));
        builder.CloseElement();
        builder.AddMarkupContent(516, "\n                        ");
        builder.OpenElement(517, "input");
        builder.AddAttribute(518, "class", "form-control");
        builder.AddAttribute(519, "placeholder", "renvolor_world_2");
        builder.AddAttribute(520, "value", BindConverter.FormatValue(_templateRequest.DatabaseName));
        builder.AddAttribute(521, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.DatabaseName = value, _templateRequest.DatabaseName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(522, "\n                    ");

        builder.OpenElement(523, "div");
        builder.AddAttribute(524, "class", "col-md-6");
        builder.OpenElement(525, "label");
        builder.AddAttribute(526, "class", "form-label");
        builder.AddAttribute(527, "title", T("Whether characters start fresh or are copied", "Chọn khởi đầu trắng hay sao chép nhân vật"));
        builder.AddContent(528, T("Character Roster Mode", "Chế độ Nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(529, "\n                        ");
        builder.OpenElement(530, "select");
        builder.AddAttribute(531, "class", "form-select");
        // Mode starts as Fresh from the request initializer; Fresh and CopiedCharacters are the
        // two options offered.
        builder.AddAttribute(532, "value", BindConverter.FormatValue<WorldTemplateMode>(_templateRequest.Mode));
        builder.AddAttribute(533, "onchange", EventCallback.Factory.CreateBinder<WorldTemplateMode>(this, value => _templateRequest.Mode = value, _templateRequest.Mode));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(534, "option");
        builder.AddAttribute(535, "value", WorldTemplateMode.Fresh);
        builder.AddContent(536, T("Fresh (empty characters)", "Trắng (nhân vật mới hoàn toàn)"));
        builder.CloseElement();
        builder.AddMarkupContent(537, "\n                            ");
        builder.OpenElement(538, "option");
        builder.AddAttribute(539, "value", WorldTemplateMode.CopiedCharacters);
        builder.AddContent(540, T("CopiedCharacters (clone roster)", "Sao chép nhân vật từ mẫu"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(541, "\n                    ");

        builder.OpenElement(542, "div");
        builder.AddAttribute(543, "class", "col-md-6");
        builder.OpenElement(544, "label");
        builder.AddAttribute(545, "class", "form-label");
        builder.AddAttribute(546, "title", T("Optional opening timestamp in Sydney time (yyyy-MM-dd HH:mm)", "Thời điểm mở cửa theo giờ Sydney (yyyy-MM-dd HH:mm)"));
        builder.AddContent(547, T("Opening Date (Sydney)", "Ngày mở (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(548, "\n                        ");
        builder.OpenElement(549, "input");
        builder.AddAttribute(550, "class", "form-control");
        builder.AddAttribute(551, "placeholder", "2026-12-01 19:00");
        // The opening time stays raw text on the request. Unlike the editor, this page does not
        // parse it before sending.
        builder.AddAttribute(552, "value", BindConverter.FormatValue(_templateRequest.OpeningSydneyText));
        builder.AddAttribute(553, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.OpeningSydneyText = value, _templateRequest.OpeningSydneyText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(554, "\n                    ");

        builder.OpenElement(555, "div");
        builder.AddAttribute(556, "class", "col-md-6");
        builder.OpenElement(557, "label");
        builder.AddAttribute(558, "class", "form-label");
        builder.AddAttribute(559, "title", T("Comma-separated server IDs assigned to this world", "Danh sách mã sub-server cách nhau bởi dấu phẩy"));
        builder.AddContent(560, T("Server IDs", "Mã Sub-Server"));
        builder.CloseElement();
        builder.AddMarkupContent(561, "\n                        ");
        builder.OpenElement(562, "input");
        builder.AddAttribute(563, "class", "form-control");
        builder.AddAttribute(564, "placeholder", "1,2");
        // Bound to _templateServerIds, which is parsed on submit; "2 1,2" becomes 1, 2.
        builder.AddAttribute(565, "value", BindConverter.FormatValue(_templateServerIds));
        builder.AddAttribute(566, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateServerIds = value, _templateServerIds));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(567, "\n                    ");

        builder.OpenElement(568, "div");
        builder.AddAttribute(569, "class", "col-12");
        builder.OpenElement(570, "div");
        builder.AddAttribute(571, "class", "form-check");
        builder.OpenElement(572, "input");
        builder.AddAttribute(573, "class", "form-check-input");
        builder.AddAttribute(574, "type", "checkbox");
        builder.AddAttribute(575, "id", "tplTransfer");
        // The transfer flag lives on the request itself, so it stays checked or unchecked after a
        // creation.
        builder.AddAttribute(576, "checked", BindConverter.FormatValue(_templateRequest.TransferEnabled));
        builder.AddAttribute(577, "onchange", EventCallback.Factory.CreateBinder(this, value => _templateRequest.TransferEnabled = value, _templateRequest.TransferEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(578, "\n                            ");
        builder.OpenElement(579, "label");
        builder.AddAttribute(580, "class", "form-check-label");
        builder.AddAttribute(581, "for", "tplTransfer");
        builder.AddContent(582, T("Enable one-off character transfers into new world", "Cho phép chuyển nhân vật 1 lần vào thế giới mới"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(583, "\n                ");

        builder.OpenElement(584, "button");
        builder.AddAttribute(585, "type", "button");
        builder.AddAttribute(586, "class", "btn btn-primary mt-3");
        builder.AddAttribute(587, "title", T("Provision new world from template", "Tạo thế giới mới từ mẫu"));
        // Passing the async method lets the EventCallback re-render once creation and the reload
        // finish, showing the banner and the new row.
        builder.AddAttribute(588, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateTemplateWorldAsync));
        builder.AddContent(589, T("Create World from Template", "Tạo Thế giới"));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the transfer form and, when there are records, the audit table. The source and target
    /// selects list world ids only, and each is bound to its own field; the page sends whatever
    /// pair is selected.
    /// </summary>
    private void RenderTransferCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(591, "div");
        builder.AddAttribute(592, "class", "col-lg-6");
        builder.OpenElement(593, "div");
        builder.AddAttribute(594, "class", "card h-100");

        builder.OpenElement(595, "div");
        builder.AddAttribute(596, "class", "card-header");
        builder.OpenElement(597, "strong");
        builder.AddContent(598, T("One-Off Character Transfer", "Chuyển Nhân vật Một Lần giữa Thế giới"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(599, "\n            ");

        builder.OpenElement(600, "div");
        builder.AddAttribute(601, "class", "card-body");
        builder.OpenElement(602, "div");
        builder.AddAttribute(603, "class", "row g-3");

        builder.OpenElement(604, "div");
        builder.AddAttribute(605, "class", "col-md-6");
        builder.OpenElement(606, "label");
        builder.AddAttribute(607, "class", "form-label");
        builder.AddContent(608, T("Source World", "Thế giới nguồn"));
        builder.CloseElement();
        builder.AddMarkupContent(609, "\n                        ");
        builder.OpenElement(610, "select");
        builder.AddAttribute(611, "class", "form-select");
        // The source starts at "main", while LoadDataAsync fills the target from the second world,
        // so the two selects start on different worlds when at least two exist.
        builder.AddAttribute(612, "value", BindConverter.FormatValue(_transferSourceWorldId));
        builder.AddAttribute(613, "onchange", EventCallback.Factory.CreateBinder(this, value => _transferSourceWorldId = value, _transferSourceWorldId));
        builder.SetUpdatesAttributeName("value");
        foreach (var world in _worlds)
        {
            builder.OpenElement(614, "option");
            builder.AddAttribute(615, "value", world.WorldId);
            builder.AddContent(616, world.WorldId);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(617, "\n                    ");

        builder.OpenElement(618, "div");
        builder.AddAttribute(619, "class", "col-md-6");
        builder.OpenElement(620, "label");
        builder.AddAttribute(621, "class", "form-label");
        builder.AddContent(622, T("Target World", "Thế giới đích"));
        builder.CloseElement();
        builder.AddMarkupContent(623, "\n                        ");
        builder.OpenElement(624, "select");
        builder.AddAttribute(625, "class", "form-select");
        builder.AddAttribute(626, "value", BindConverter.FormatValue(_transferTargetWorldId));
        builder.AddAttribute(627, "onchange", EventCallback.Factory.CreateBinder(this, value => _transferTargetWorldId = value, _transferTargetWorldId));
        builder.SetUpdatesAttributeName("value");
        foreach (var world in _worlds)
        {
            builder.OpenElement(628, "option");
            builder.AddAttribute(629, "value", world.WorldId);
            builder.AddContent(630, world.WorldId);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(631, "\n                    ");

        builder.OpenElement(632, "div");
        builder.AddAttribute(633, "class", "col-md-6");
        builder.OpenElement(634, "label");
        builder.AddAttribute(635, "class", "form-label");
        builder.AddContent(636, T("Account Login", "Tên Tài khoản"));
        builder.CloseElement();
        builder.AddMarkupContent(637, "\n                        ");
        builder.OpenElement(638, "input");
        builder.AddAttribute(639, "class", "form-control");
        builder.AddAttribute(640, "value", BindConverter.FormatValue(_transferAccount));
        builder.AddAttribute(641, "onchange", EventCallback.Factory.CreateBinder(this, value => _transferAccount = value, _transferAccount));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(642, "\n                    ");

        builder.OpenElement(643, "div");
        builder.AddAttribute(644, "class", "col-md-6");
        builder.OpenElement(645, "label");
        builder.AddAttribute(646, "class", "form-label");
        builder.AddContent(647, T("Character Name", "Tên Nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(648, "\n                        ");
        builder.OpenElement(649, "input");
        builder.AddAttribute(650, "class", "form-control");
        builder.AddAttribute(651, "value", BindConverter.FormatValue(_transferCharacter));
        builder.AddAttribute(652, "onchange", EventCallback.Factory.CreateBinder(this, value => _transferCharacter = value, _transferCharacter));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(653, "\n                ");

        builder.OpenElement(654, "button");
        builder.AddAttribute(655, "type", "button");
        builder.AddAttribute(656, "class", "btn btn-warning mt-3");
        builder.AddAttribute(657, "title", T("Execute atomic one-off character transfer (cannot be repeated)", "Thực hiện chuyển nhân vật một lần duy nhất giữa hai CSDL thế giới"));
        // On success the banner echoes the character and route, and the character box is cleared
        // for the next transfer.
        builder.AddAttribute(658, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TransferCharacterOnceAsync));
        builder.AddContent(659, T("Transfer Character Once", "Chuyển Nhân vật 1 Lần"));
        builder.CloseElement();

        // With no records the whole log section, rule and heading included, is left out.
        if (_transfers.Count > 0)
        {
            builder.AddMarkupContent(660, "<hr>\n                    ");
            builder.OpenElement(661, "h6");
            builder.AddAttribute(662, "class", "mb-2");
            builder.AddContent(663, T("Transfer Audit Log (Sydney)", "Lịch sử Chuyển nhân vật (Sydney)"));
            builder.CloseElement();
            builder.AddMarkupContent(664, "\n                    ");

            builder.OpenElement(665, "div");
            builder.AddAttribute(666, "class", "table-responsive");
            builder.OpenElement(667, "table");
            builder.AddAttribute(668, "class", "table table-sm mb-0");

            builder.OpenElement(669, "thead");
            builder.OpenElement(670, "tr");
            builder.OpenElement(671, "th");
            builder.AddContent(672, T("Character", "Nhân vật"));
            builder.CloseElement();
            builder.AddMarkupContent(673, "\n                                    ");
            builder.OpenElement(674, "th");
            builder.AddContent(675, T("Account", "Tài khoản"));
            builder.CloseElement();
            builder.AddMarkupContent(676, "\n                                    ");
            builder.OpenElement(677, "th");
            builder.AddContent(678, T("Route", "Hướng"));
            builder.CloseElement();
            builder.AddMarkupContent(679, "\n                                    ");
            builder.OpenElement(680, "th");
            builder.AddContent(681, T("Time (Sydney)", "Thời gian (Sydney)"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(682, "\n                            ");

            builder.OpenElement(683, "tbody");
            // Rows appear in the order GetTransfers returns them. Each row shows the route from
            // source to target and a time formatted by FormatSydney, so the times use the same
            // zone as the rest of the page.
            foreach (var transfer in _transfers)
            {
                builder.OpenElement(684, "tr");
                builder.OpenElement(685, "td");
                builder.AddContent(686, transfer.CharacterName);
                builder.CloseElement();
                builder.AddMarkupContent(687, "\n                                        ");
                builder.OpenElement(688, "td");
                builder.AddContent(689, transfer.AccountLogin);
                builder.CloseElement();
                builder.AddMarkupContent(690, "\n                                        ");
                builder.OpenElement(691, "td");
                builder.OpenElement(692, "code");
                builder.AddContent(693, transfer.SourceWorldId);
                builder.CloseElement();
                builder.AddMarkupContent(694, " → ");
                builder.OpenElement(695, "code");
                builder.AddContent(696, transfer.TargetWorldId);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(697, "\n                                        ");
                builder.OpenElement(698, "td");
                builder.OpenElement(699, "small");
                builder.AddContent(700, FormatSydney(transfer.TransferredAtUtc));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
