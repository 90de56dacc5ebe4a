/*
 * Renders an admin page where an operator looks up one character by name and then moves it to a
 * town, grants or clears timed buffs while it is online, or edits its level, stats, Zen and class
 * while it is offline. The render tree is built by hand. After the first render, the town, class
 * and buff catalogs are loaded through the injected operations service, and they fill the select
 * lists. Loading a character stores a snapshot and copies its values into an editable request.
 * Each action clears the previous messages, sets the busy flag, calls the service, and then shows
 * either a status line or the exception text. A dispose flag stops async continuations from
 * writing state once the page is gone, and a per-page language flag picks English or Vietnamese
 * text.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Both authorization attributes apply together, so a visitor must be authenticated and must also
/// satisfy the named policy before this route renders.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Operator")]
[Route("/character-tools")]
public class CharacterTools : ComponentBase, IDisposable
{
    /// <summary>
    /// Dependency injection assigns the service before any lifecycle method runs. The
    /// null-forgiving initializer only satisfies nullable analysis.
    /// </summary>
    [Inject] private CharacterToolsOperations Operations { get; set; } = null!;

    /// <summary>
    /// The catalog lists are readonly and are refilled in place by LoadCatalogDataAsync. The render
    /// loops therefore always read the same list instances.
    /// </summary>
    private readonly List<GameMapDefinition> _towns = new();
    private readonly List<CharacterClass> _classes = new();
    private readonly List<MagicEffectDefinition> _buffs = new();

    // Lookup
    private string _characterName = string.Empty;

    // Results & Selection
    private CharacterToolSnapshot? _snapshot;

    // Move
    private string _selectedTownMap = string.Empty;
    /// <summary>
    /// The move reason is sent to the service exactly as typed. Any check on empty text happens in
    /// that service, not here.
    /// </summary>
    private string _moveReason = string.Empty;

    // Buff
    private short _selectedBuffNumber;
    /// <summary>
    /// Defaults to 1800 seconds, which is 30 minutes. The input's min and max attributes give the
    /// 10 to 86400 range, and this component forwards whatever integer the binder stores.
    /// </summary>
    private int _buffDurationSeconds = 1800;
    /// <summary>
    /// One reason field serves both the apply and the clear buff actions.
    /// </summary>
    private string _buffReason = string.Empty;

    // Edit
    private CharacterEditRequest _edit = new();
    /// <summary>
    /// Holds the class select's value as text, because the select binds strings. An empty string
    /// stands for no class, and SaveOfflineEditsAsync turns that case into null.
    /// </summary>
    private string _selectedClassIdText = string.Empty;

    /// <summary>
    /// Starts true so that the first render shows only the loading placeholder. The catalog load
    /// does not begin until after that render.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Chooses the language of every L call. It is set from the UI culture at startup and changed
    /// by the EN/VI buttons.
    /// </summary>
    private bool _isVi;
    /// <summary>
    /// Shared by the catalog load failure path and by every action failure. Each action clears it
    /// before it starts.
    /// </summary>
    private string _error = string.Empty;
    private string _status = string.Empty;
    /// <summary>
    /// While true, every action button is rendered disabled, so a second click cannot start an
    /// overlapping call.
    /// </summary>
    private bool _busy;
    /// <summary>
    /// BuildRenderTree checks this before _loadError. An access-denied load therefore shows the
    /// warning and never shows the retry button.
    /// </summary>
    private bool _accessDenied;
    private bool _loadError;
    /// <summary>
    /// Set by Dispose and checked after every await in LoadCatalogDataAsync, so that late results
    /// are dropped instead of being written into a page that is gone.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Selects Vietnamese when the current UI culture's two-letter name is "vi", for example from
    /// "vi-VN". Every other culture starts in English.
    /// </summary>
    protected override void OnInitialized()
    {
        _isVi = string.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The catalog is loaded after the first render, and the framework does not re-render by itself
    /// when OnAfterRenderAsync completes. The explicit StateHasChanged is what replaces the loading
    /// placeholder with the page, and it is skipped if the component was disposed meanwhile.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await LoadCatalogDataAsync().ConfigureAwait(true);
            if (!_disposed)
            {
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Only raises the flag. Service calls already in flight keep running, because they use
    /// CancellationToken.None, and their continuations check the flag before they write.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
    }

    /// <summary>
    /// Also serves as the Retry button's handler. In that role, the event callback re-renders once
    /// at the first await, which shows the placeholder again because _isLoading was set, and once
    /// more when the method completes. The error flags are reset first so that a successful retry
    /// removes the old alert.
    /// </summary>
    private async Task LoadCatalogDataAsync()
    {
        if (_disposed)
        {
            return;
        }

        _isLoading = true;
        _accessDenied = false;
        _loadError = false;
        _error = string.Empty;
        try
        {
            (IReadOnlyList<GameMapDefinition> towns, IReadOnlyList<CharacterClass> classes, IReadOnlyList<MagicEffectDefinition> buffs) =
                await Operations.LoadCatalogAsync(CancellationToken.None).ConfigureAwait(true);

            // Checked again after the await, because the component may have been disposed while
            // the service call was pending.
            if (_disposed)
            {
                return;
            }

            // Clear followed by AddRange keeps the same list objects, so a retry replaces the old
            // entries instead of appending duplicates.
            _towns.Clear();
            _towns.AddRange(towns);
            _classes.Clear();
            _classes.AddRange(classes);
            _buffs.Clear();
            _buffs.AddRange(buffs);

            // Preselects the first buff so that the bound value matches the option the browser
            // shows first. With an empty catalog the number stays at whatever it held before, 0 at
            // startup.
            if (_buffs.Count > 0)
            {
                _selectedBuffNumber = _buffs[0].Number;
            }
        }
        catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.AccessDenied)
        {
            if (_disposed)
            {
                return;
            }

            _accessDenied = true;
        }
        catch (Exception ex)
        {
            if (_disposed)
            {
                return;
            }

            _loadError = true;
            _error = ex.Message;
        }
        finally
        {
            // The finally block runs even after the early returns inside try and catch, so
            // _isLoading always ends false once a load attempt finishes.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Returns the English or Vietnamese text according to _isVi. It is called during rendering, so
    /// a language switch takes effect on the next render.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Invoked through an event callback, which re-renders the page after the flag changes. That
    /// re-render is what swaps every label.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    /// <summary>
    /// Sends the typed name as it stands. On success BindSnapshot replaces both the snapshot and
    /// the edit form. On any failure the snapshot is set to null, so the summary and action cards
    /// disappear and only the lookup card and the error remain.
    /// </summary>
    private async Task LoadCharacterAsync()
    {
        _error = string.Empty;
        _status = string.Empty;
        _busy = true;

        try
        {
            CharacterToolSnapshot loaded = await Operations.LoadCharacterAsync(_characterName, CancellationToken.None).ConfigureAwait(true);
            BindSnapshot(loaded);
        }
        catch (Exception ex)
        {
            _snapshot = null;
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Does nothing until a character is loaded. The action buttons are rendered only when
    /// _snapshot is set, so normally this guard is never hit.
    /// </summary>
    private async Task MoveToTownAsync()
    {
        if (_snapshot is null)
        {
            return;
        }

        _error = string.Empty;
        _status = string.Empty;
        _busy = true;

        try
        {
            // The "Auto" option posts an empty string, which fails to parse and is sent as null. A
            // town option posts its number, for example "3", which is sent as 3. Invariant culture
            // matches the way the option values are written.
            ushort? mapNumber = ushort.TryParse(_selectedTownMap, NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort parsed)
                ? parsed
                : null;

            System.Text.Json.Nodes.JsonObject result = await Operations.MoveToTownAsync(
                _snapshot.CharacterName,
                mapNumber,
                _moveReason,
                CancellationToken.None).ConfigureAwait(true);

            // Reloads the character so the summary shows the new map and coordinates. If this
            // reload throws after the move call returned, the catch shows its message and no
            // success status is set.
            CharacterToolSnapshot loaded = await Operations.LoadCharacterAsync(_snapshot.CharacterName, CancellationToken.None).ConfigureAwait(true);
            BindSnapshot(loaded);
            // Reads the mapName, x and y entries from the JSON object the move call returned, and
            // formats them into the message in the chosen language.
            _status = L($"Moved {loaded.CharacterName} to {result["mapName"]} ({result["x"]}, {result["y"]}).", $"Đã đưa {loaded.CharacterName} về {result["mapName"]} ({result["x"]}, {result["y"]}).");
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// The same guard as the other actions. The apply call's result object supplies the effect name
    /// for the status text. The character is not reloaded afterwards, because nothing in the
    /// summary reflects buffs.
    /// </summary>
    private async Task ApplyBuffAsync()
    {
        if (_snapshot is null)
        {
            return;
        }

        _error = string.Empty;
        _status = string.Empty;
        _busy = true;

        try
        {
            var result = await Operations.ApplyBuffAsync(
                _snapshot.CharacterName,
                _selectedBuffNumber,
                _buffDurationSeconds,
                _buffReason,
                CancellationToken.None).ConfigureAwait(true);

            // The duration in the message is the field's value when this line runs, that is, after
            // the await.
            _status = L($"Applied buff {result["effectName"]} for {_buffDurationSeconds}s.", $"Đã ban tặng bùa {result["effectName"]} trong {_buffDurationSeconds} giây.");
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Sends only the character name and the shared buff reason. Which buffs count as active and
    /// timed is decided by the service.
    /// </summary>
    private async Task ClearBuffsAsync()
    {
        if (_snapshot is null)
        {
            return;
        }

        _error = string.Empty;
        _status = string.Empty;
        _busy = true;

        try
        {
            await Operations.ClearBuffsAsync(_snapshot.CharacterName, _buffReason, CancellationToken.None).ConfigureAwait(true);
            _status = L("Cleared active timed buffs.", "Đã xóa các bùa hỗ trợ đang có hiệu lực.");
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Sends every field of the edit request in a single call, then reloads and rebinds, so the
    /// form shows the values as stored rather than as typed.
    /// </summary>
    private async Task SaveOfflineEditsAsync()
    {
        if (_snapshot is null)
        {
            return;
        }

        _error = string.Empty;
        _status = string.Empty;
        _busy = true;

        try
        {
            // An unparsable text or Guid.Empty becomes null. The request then carries no class,
            // instead of the value BindSnapshot copied in.
            _edit.CharacterClassId = Guid.TryParse(_selectedClassIdText, out Guid classId) && classId != Guid.Empty
                ? classId
                : null;

            await Operations.EditOfflineCharacterAsync(_snapshot.CharacterName, _edit, CancellationToken.None).ConfigureAwait(true);
            CharacterToolSnapshot loaded = await Operations.LoadCharacterAsync(_snapshot.CharacterName, CancellationToken.None).ConfigureAwait(true);
            BindSnapshot(loaded);
            _status = L("Saved offline character changes and recorded audit log.", "Đã lưu chỉnh sửa ngoại tuyến và ghi nhật ký kiểm toán.");
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Builds a fresh edit request from the loaded values, so the form always starts at the
    /// character's current level, stats, Zen and class. The reason is carried over from the
    /// previous request, which keeps a typed audit reason across the reload after saving.
    /// </summary>
    private void BindSnapshot(CharacterToolSnapshot loaded)
    {
        _snapshot = loaded;
        // Guid.Empty becomes an empty select value, and any other id is written in the default
        // Guid text form. That form matches the option values written in the class loop, so the
        // current class shows as selected.
        _selectedClassIdText = loaded.CharacterClassId == Guid.Empty ? string.Empty : loaded.CharacterClassId.ToString();
        _edit = new CharacterEditRequest
        {
            Level = loaded.Level,
            MasterLevel = loaded.MasterLevel,
            Resets = loaded.Resets,
            Strength = loaded.Strength,
            Agility = loaded.Agility,
            Vitality = loaded.Vitality,
            Energy = loaded.Energy,
            Leadership = loaded.Leadership,
            Zen = loaded.Zen,
            CharacterClassId = loaded.CharacterClassId,
            Reason = _edit.Reason
        };
    }

    /// <summary>
    /// The sequence numbers are fixed literals that the diffing algorithm uses to match frames
    /// between renders. Each one must stay tied to its position in the code. Inside a loop, every
    /// iteration reuses the same numbers. The loading, access-denied and load-error states each
    /// return early. The summary and action cards render only when a snapshot is present.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // PageTitle receives its content as a child render fragment. Its inner frames use their
        // own builder, with the sequence numbers continuing from the outer ones.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, L("Character Tools", "Công cụ nhân vật"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Resources.CharacterTools);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, L("Character Tools", "Công cụ nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n    ");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "btn-group btn-group-sm");
        builder.AddAttribute(17, "role", "group");
        builder.AddAttribute(18, "aria-label", "Language");
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "type", "button");
        // The button for the active language gets the primary style and the other one the outline
        // style. The VI button below uses the reverse test.
        builder.AddAttribute(21, "class", "btn " + (_isVi ? "btn-outline-secondary" : "btn-primary"));
        builder.AddAttribute(22, "title", "Switch interface to English");
        // The lambda is wrapped in an event callback bound to this component, so clicking also
        // re-renders the page.
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddMarkupContent(24, "\n            EN\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n        ");
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "type", "button");
        builder.AddAttribute(28, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(29, "title", "Chuyển giao diện sang tiếng Việt");
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddMarkupContent(31, "\n            VI\n        ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(32, "\n\n");

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "mb-3");
        builder.OpenComponent<PageHelp>(35);
        builder.AddComponentParameter(36, "Text", Resources.PageHelpTextCharacterTools);
        builder.CloseComponent();
        builder.CloseElement();

        // While the catalog load is pending, only the title, breadcrumb, heading, language buttons
        // and help text appear above this placeholder.
        if (_isLoading)
        {
            builder.OpenElement(37, "p");
            builder.OpenElement(38, "em");
            builder.AddContent(39, Resources.Loading);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        if (_accessDenied)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "alert alert-warning");
            builder.AddAttribute(42, "role", "alert");
            builder.AddContent(43, L("Access denied.", "Không có quyền truy cập."));
            builder.CloseElement();
            return;
        }

        // A load failure shows the exception text and a retry button instead of the tools. No
        // character actions are available until the catalogs have loaded.
        if (_loadError)
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "alert alert-danger");
            builder.AddAttribute(46, "role", "alert");
            builder.OpenElement(47, "span");
            builder.AddContent(48, _error);
            builder.CloseElement();
            builder.AddMarkupContent(49, "\n        ");
            builder.OpenElement(50, "button");
            builder.AddAttribute(51, "id", "char-tools-retry");
            builder.AddAttribute(52, "type", "button");
            builder.AddAttribute(53, "class", "btn btn-sm btn-outline-danger ms-2");
            builder.AddAttribute(54, "title", Resources.PageHelpHintRefresh);
            // Retry runs LoadCatalogDataAsync directly. Its reset of the flags and _error decides
            // what the next render shows.
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadCatalogDataAsync));
            builder.AddContent(56, L("Retry", "Thử lại"));
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // Action failures appear here, above the lookup card. The load-error branch above has
        // already returned, so the two error displays never show at the same time.
        if (!string.IsNullOrEmpty(_error))
        {
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "alert alert-danger");
            builder.AddAttribute(59, "role", "alert");
            builder.AddContent(60, _error);
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(_status))
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "alert alert-success");
            builder.AddAttribute(63, "role", "status");
            builder.AddContent(64, _status);
            builder.CloseElement();
        }

        // Lookup card
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "card mb-3");
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "card-header fw-semibold");
        builder.AddContent(69, L("1. Find Character", "1. Tìm nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(70, "\n    ");
        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "card-body");
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "row g-2 align-items-end");
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "col-sm-6 col-md-4");
        builder.OpenElement(77, "label");
        builder.AddAttribute(78, "class", "form-label");
        builder.AddAttribute(79, "for", "charToolsLookupName");
        builder.AddContent(80, L("Character name", "Tên nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(81, "\n                ");
        builder.OpenElement(82, "input");
        builder.AddAttribute(83, "id", "charToolsLookupName");
        builder.AddAttribute(84, "type", "text");
        // The input limits the name to 10 characters in the browser. LoadCharacterAsync passes
        // whatever text the binder stores.
        builder.AddAttribute(85, "maxlength", "10");
        builder.AddAttribute(86, "class", "form-control");
        builder.AddAttribute(87, "placeholder", L("Exact character name", "Tên nhân vật chính xác"));
        builder.AddAttribute(88, "title", L("Enter the exact character name (max 10 characters)", "Nhập tên nhân vật chính xác (tối đa 10 ký tự)"));
        // Two-way binding: the value attribute shows the field, the change event stores the new
        // text, and SetUpdatesAttributeName tells the renderer that the element itself updates the
        // value attribute.
        builder.AddAttribute(89, "value", BindConverter.FormatValue(_characterName));
        builder.AddAttribute(90, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _characterName = value, _characterName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n            ");
        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "col-auto");
        builder.OpenElement(94, "button");
        builder.AddAttribute(95, "type", "button");
        builder.AddAttribute(96, "class", "btn btn-primary");
        // Disabled while any action is running, like every other action button.
        builder.AddAttribute(97, "disabled", _busy);
        builder.AddAttribute(98, "title", L("Load character position, stats, Zen, class, and online status", "Tải vị trí, chỉ số, Zen, lớp nhân vật và trạng thái trực tuyến"));
        builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadCharacterAsync));
        builder.AddContent(100, L("Load character", "Tải nhân vật"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The pattern match copies the snapshot into a non-null local. The rest of the method
        // reads that local, and the method stops here when no character is loaded.
        if (_snapshot is not { } snapshot)
        {
            return;
        }

        // Summary card
        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "card mb-3");
        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "card-header d-flex flex-wrap justify-content-between align-items-center");
        builder.OpenElement(105, "span");
        builder.AddAttribute(106, "class", "fw-semibold");
        builder.AddContent(107, snapshot.CharacterName);
        builder.AddContent(108, " (");
        builder.AddContent(109, snapshot.AccountLogin);
        builder.AddContent(110, ")");
        builder.CloseElement();
        // The online state decides the badge here, and it also enables or disables the buff and
        // offline-edit buttons further down.
        if (snapshot.IsOnline)
        {
            builder.OpenElement(111, "span");
            builder.AddAttribute(112, "class", "badge bg-success");
            builder.AddContent(113, L($"Online (Server {snapshot.OnlineServerId})", $"Đang trực tuyến (Máy chủ {snapshot.OnlineServerId})"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(114, "span");
            builder.AddAttribute(115, "class", "badge bg-secondary");
            builder.AddContent(116, L("Offline", "Ngoại tuyến"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(117, "\n        ");
        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "card-body");
        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "row g-2 small");

        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "col-6 col-md-3");
        builder.OpenElement(124, "strong");
        builder.AddContent(125, L("Class", "Lớp"));
        builder.AddContent(126, ":");
        builder.CloseElement();
        builder.AddContent(127, " ");
        builder.AddContent(128, snapshot.CharacterClassName);
        builder.CloseElement();
        builder.AddMarkupContent(129, "\n                ");

        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "col-6 col-md-3");
        builder.OpenElement(132, "strong");
        builder.AddContent(133, L("Map", "Bản đồ"));
        builder.AddContent(134, ":");
        builder.CloseElement();
        builder.AddContent(135, " ");
        builder.AddContent(136, snapshot.MapName);
        builder.AddContent(137, " (#");
        builder.AddContent(138, snapshot.MapNumber);
        builder.AddContent(139, ": ");
        builder.AddContent(140, snapshot.X);
        builder.AddContent(141, ", ");
        builder.AddContent(142, snapshot.Y);
        builder.AddContent(143, ")");
        builder.CloseElement();
        builder.AddMarkupContent(144, "\n                ");

        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "col-6 col-md-3");
        builder.OpenElement(147, "strong");
        builder.AddContent(148, L("Level / ML / Reset", "Cấp / ML / Reset"));
        builder.AddContent(149, ":");
        builder.CloseElement();
        builder.AddContent(150, " ");
        builder.AddContent(151, snapshot.Level);
        builder.AddContent(152, " / ");
        builder.AddContent(153, snapshot.MasterLevel);
        builder.AddContent(154, " / ");
        builder.AddContent(155, snapshot.Resets);
        builder.CloseElement();
        builder.AddMarkupContent(156, "\n                ");

        builder.OpenElement(157, "div");
        builder.AddAttribute(158, "class", "col-6 col-md-3");
        builder.AddMarkupContent(159, "<strong>Zen:</strong> ");
        // The "N0" format uses the current culture, not the page's language flag. Under en-US,
        // 1234567 is shown as "1,234,567".
        builder.AddContent(160, snapshot.Zen.ToString("N0"));
        builder.CloseElement();
        builder.AddMarkupContent(161, "\n                ");

        builder.OpenElement(162, "div");
        builder.AddAttribute(163, "class", "col-12");
        builder.AddMarkupContent(164, "<strong>STR / AGI / VIT / ENE / CMD:</strong> ");
        builder.AddContent(165, snapshot.Strength);
        builder.AddContent(166, " / ");
        builder.AddContent(167, snapshot.Agility);
        builder.AddContent(168, " / ");
        builder.AddContent(169, snapshot.Vitality);
        builder.AddContent(170, " / ");
        builder.AddContent(171, snapshot.Energy);
        builder.AddContent(172, " / ");
        builder.AddContent(173, snapshot.Leadership);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The move and buff cards sit side by side in this row on large screens. The offline edit
        // card follows below the row.
        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "row g-3");

        // Move card
        builder.OpenElement(176, "div");
        builder.AddAttribute(177, "class", "col-lg-6");
        builder.OpenElement(178, "div");
        builder.AddAttribute(179, "class", "card h-100");
        builder.OpenElement(180, "div");
        builder.AddAttribute(181, "class", "card-header fw-semibold");
        builder.AddContent(182, L("2. Unstuck / Move to Town", "2. Giải kẹt / Đưa về thành"));
        builder.CloseElement();
        builder.AddMarkupContent(183, "\n                ");
        builder.OpenElement(184, "div");
        builder.AddAttribute(185, "class", "card-body");
        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "mb-2");
        builder.OpenElement(188, "label");
        builder.AddAttribute(189, "class", "form-label");
        builder.AddAttribute(190, "for", "charToolsTown");
        builder.AddContent(191, L("Destination town", "Thành đích"));
        builder.CloseElement();
        builder.AddMarkupContent(192, "\n                        ");
        // Binds the raw option text to _selectedTownMap. MoveToTownAsync parses that text when the
        // button is clicked.
        builder.OpenElement(193, "select");
        builder.AddAttribute(194, "id", "charToolsTown");
        builder.AddAttribute(195, "class", "form-select");
        builder.AddAttribute(196, "title", L("Choose a town spawn map or Auto Home Town", "Chọn bản đồ thành hoặc Tự động về thành mặc định"));
        builder.AddAttribute(197, "value", BindConverter.FormatValue(_selectedTownMap));
        builder.AddAttribute(198, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _selectedTownMap = value, _selectedTownMap));
        builder.SetUpdatesAttributeName("value");
        // The first option carries an empty value, which becomes the automatic home-town case
        // after parsing.
        builder.OpenElement(199, "option");
        builder.AddAttribute(200, "value");
        builder.AddContent(201, L("Auto (class home town)", "Tự động (thành mặc định của lớp)"));
        builder.CloseElement();
        foreach (GameMapDefinition town in _towns)
        {
            builder.OpenElement(202, "option");
            // Writes the map number with invariant culture, so the text round-trips through the
            // invariant parse in MoveToTownAsync.
            builder.AddAttribute(203, "value", town.Number.ToString(CultureInfo.InvariantCulture));
            builder.AddContent(204, town.Name);
            builder.AddContent(205, " (#");
            builder.AddContent(206, town.Number);
            builder.AddContent(207, ")");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(208, "\n                    ");
        builder.OpenElement(209, "div");
        builder.AddAttribute(210, "class", "mb-3");
        builder.OpenElement(211, "label");
        builder.AddAttribute(212, "class", "form-label");
        builder.AddAttribute(213, "for", "charToolsMoveReason");
        builder.AddContent(214, L("Required reason", "Lý do bắt buộc"));
        builder.CloseElement();
        builder.AddMarkupContent(215, "\n                        ");
        builder.OpenElement(216, "input");
        builder.AddAttribute(217, "id", "charToolsMoveReason");
        builder.AddAttribute(218, "type", "text");
        builder.AddAttribute(219, "class", "form-control");
        builder.AddAttribute(220, "title", L("Explain why this character is being moved (saved in audit log)", "Giải thích lý do dịch chuyển (được lưu vào nhật ký kiểm toán)"));
        builder.AddAttribute(221, "value", BindConverter.FormatValue(_moveReason));
        builder.AddAttribute(222, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _moveReason = value, _moveReason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(223, "\n                    ");
        builder.OpenElement(224, "button");
        builder.AddAttribute(225, "type", "button");
        builder.AddAttribute(226, "class", "btn btn-warning");
        // Moving is allowed whether the character is online or offline. Only the busy flag
        // disables this button.
        builder.AddAttribute(227, "disabled", _busy);
        builder.AddAttribute(228, "title", L("Move character immediately to a safe walkable town tile", "Đưa nhân vật ngay tới ô an toàn trong thành"));
        builder.AddAttribute(229, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MoveToTownAsync));
        builder.AddContent(230, L("Move to safe town", "Đưa về thành an toàn"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(231, "\n\n        ");

        // Buff card
        builder.OpenElement(232, "div");
        builder.AddAttribute(233, "class", "col-lg-6");
        builder.OpenElement(234, "div");
        builder.AddAttribute(235, "class", "card h-100");
        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "card-header fw-semibold");
        builder.AddContent(238, L("3. Live Buffs (Online Only)", "3. Bùa hỗ trợ (Chỉ khi trực tuyến)"));
        builder.CloseElement();
        builder.AddMarkupContent(239, "\n                ");
        builder.OpenElement(240, "div");
        builder.AddAttribute(241, "class", "card-body");
        builder.OpenElement(242, "div");
        builder.AddAttribute(243, "class", "row g-2 mb-2");
        builder.OpenElement(244, "div");
        builder.AddAttribute(245, "class", "col-sm-8");
        builder.OpenElement(246, "label");
        builder.AddAttribute(247, "class", "form-label");
        builder.AddAttribute(248, "for", "charToolsBuff");
        builder.AddContent(249, L("Buff effect", "Hiệu ứng bùa"));
        builder.CloseElement();
        builder.AddMarkupContent(250, "\n                            ");
        builder.OpenElement(251, "select");
        builder.AddAttribute(252, "id", "charToolsBuff");
        builder.AddAttribute(253, "class", "form-select");
        builder.AddAttribute(254, "title", L("Choose a configured buff effect to grant live", "Chọn hiệu ứng bùa hỗ trợ để ban tặng trực tiếp"));
        // The binder converts the chosen option's text to a short. Options are written from each
        // buff's number, so the stored value is that number.
        builder.AddAttribute(255, "value", BindConverter.FormatValue(_selectedBuffNumber));
        builder.AddAttribute(256, "onchange", EventCallback.Factory.CreateBinder(this, (short value) => _selectedBuffNumber = value, _selectedBuffNumber));
        builder.SetUpdatesAttributeName("value");
        foreach (MagicEffectDefinition buff in _buffs)
        {
            builder.OpenElement(257, "option");
            builder.AddAttribute(258, "value", buff.Number);
            builder.AddContent(259, buff.Name);
            builder.AddContent(260, " (#");
            builder.AddContent(261, buff.Number);
            builder.AddContent(262, ")");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(263, "\n                        ");
        builder.OpenElement(264, "div");
        builder.AddAttribute(265, "class", "col-sm-4");
        builder.OpenElement(266, "label");
        builder.AddAttribute(267, "class", "form-label");
        builder.AddAttribute(268, "for", "charToolsBuffSec");
        builder.AddContent(269, L("Seconds", "Số giây"));
        builder.CloseElement();
        builder.AddMarkupContent(270, "\n                            ");
        builder.OpenElement(271, "input");
        builder.AddAttribute(272, "id", "charToolsBuffSec");
        builder.AddAttribute(273, "type", "number");
        builder.AddAttribute(274, "min", "10");
        builder.AddAttribute(275, "max", "86400");
        builder.AddAttribute(276, "class", "form-control");
        builder.AddAttribute(277, "title", L("Buff duration in seconds (10 to 86400)", "Thời gian hiệu lực bùa tính bằng giây (10 đến 86400)"));
        // Formats and parses with invariant culture, so number text is written and read the same
        // way whatever the server culture is.
        builder.AddAttribute(278, "value", BindConverter.FormatValue(_buffDurationSeconds, CultureInfo.InvariantCulture));
        builder.AddAttribute(279, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _buffDurationSeconds = value, _buffDurationSeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(280, "\n                    ");
        builder.OpenElement(281, "div");
        builder.AddAttribute(282, "class", "mb-3");
        builder.OpenElement(283, "label");
        builder.AddAttribute(284, "class", "form-label");
        builder.AddAttribute(285, "for", "charToolsBuffReason");
        builder.AddContent(286, L("Required reason", "Lý do bắt buộc"));
        builder.CloseElement();
        builder.AddMarkupContent(287, "\n                        ");
        builder.OpenElement(288, "input");
        builder.AddAttribute(289, "id", "charToolsBuffReason");
        builder.AddAttribute(290, "type", "text");
        builder.AddAttribute(291, "class", "form-control");
        builder.AddAttribute(292, "title", L("Reason for applying or clearing buffs (required)", "Lý do ban tặng hoặc xóa bùa hỗ trợ (bắt buộc)"));
        builder.AddAttribute(293, "value", BindConverter.FormatValue(_buffReason));
        builder.AddAttribute(294, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _buffReason = value, _buffReason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(295, "\n                    ");
        builder.OpenElement(296, "div");
        builder.AddAttribute(297, "class", "d-flex flex-wrap gap-2");
        builder.OpenElement(298, "button");
        builder.AddAttribute(299, "type", "button");
        builder.AddAttribute(300, "class", "btn btn-primary");
        // Both buff buttons are disabled while the loaded snapshot reports the character as
        // offline, as well as while busy.
        builder.AddAttribute(301, "disabled", _busy || !snapshot.IsOnline);
        builder.AddAttribute(302, "title", L("Apply selected buff to the online character", "Ban tặng bùa đã chọn cho nhân vật đang trực tuyến"));
        builder.AddAttribute(303, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyBuffAsync));
        builder.AddContent(304, L("Apply buff", "Ban tặng bùa"));
        builder.CloseElement();
        builder.AddMarkupContent(305, "\n                        ");
        builder.OpenElement(306, "button");
        builder.AddAttribute(307, "type", "button");
        builder.AddAttribute(308, "class", "btn btn-outline-danger");
        builder.AddAttribute(309, "disabled", _busy || !snapshot.IsOnline);
        builder.AddAttribute(310, "title", L("Clear active timed buffs on the online character", "Xóa các bùa hỗ trợ đang có hiệu lực trên nhân vật"));
        builder.AddAttribute(311, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearBuffsAsync));
        builder.AddContent(312, L("Clear buffs", "Xóa hết bùa"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Offline edit card
        builder.OpenElement(313, "div");
        builder.AddAttribute(314, "class", "card mt-3");
        builder.OpenElement(315, "div");
        builder.AddAttribute(316, "class", "card-header fw-semibold");
        builder.AddContent(317, L("4. Level, Stats, Zen & Class (Offline Only)", "4. Chỉnh Cấp, Chỉ số, Zen & Lớp (Chỉ ngoại tuyến)"));
        builder.CloseElement();
        builder.AddMarkupContent(318, "\n        ");
        builder.OpenElement(319, "div");
        builder.AddAttribute(320, "class", "card-body");
        // For an online character this warning is shown and the save button below is disabled. The
        // fields stay editable.
        if (snapshot.IsOnline)
        {
            builder.OpenElement(321, "div");
            builder.AddAttribute(322, "class", "alert alert-warning mb-3");
            builder.AddAttribute(323, "role", "status");
            builder.AddContent(324, L("Character is currently online. Unsafe edits (level, stats, Zen, class) are refused until the player disconnects.", "Nhân vật đang trực tuyến. Hệ thống từ chối chỉnh sửa cấp, chỉ số, Zen hoặc lớp cho tới khi người chơi thoát game."));
            builder.CloseElement();
        }

        builder.OpenElement(325, "div");
        builder.AddAttribute(326, "class", "row g-2 mb-2");

        builder.OpenElement(327, "div");
        builder.AddAttribute(328, "class", "col-6 col-md-2");
        builder.OpenElement(329, "label");
        builder.AddAttribute(330, "class", "form-label");
        builder.AddAttribute(331, "for", "editLevel");
        builder.AddContent(332, L("Level", "Cấp"));
        builder.CloseElement();
        builder.AddMarkupContent(333, "\n                    ");
        builder.OpenElement(334, "input");
        builder.AddAttribute(335, "id", "editLevel");
        builder.AddAttribute(336, "type", "number");
        builder.AddAttribute(337, "class", "form-control");
        builder.AddAttribute(338, "title", L("Regular level", "Cấp độ thường"));
        // The edit fields bind as nullable ints, so an emptied input stores null in the request
        // instead of a number.
        builder.AddAttribute(339, "value", BindConverter.FormatValue(_edit.Level, CultureInfo.InvariantCulture));
        builder.AddAttribute(340, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Level = value, _edit.Level, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(341, "\n                ");

        builder.OpenElement(342, "div");
        builder.AddAttribute(343, "class", "col-6 col-md-2");
        builder.AddMarkupContent(344, "<label class=\"form-label\" for=\"editMasterLevel\">Master</label>\n                    ");
        builder.OpenElement(345, "input");
        builder.AddAttribute(346, "id", "editMasterLevel");
        builder.AddAttribute(347, "type", "number");
        builder.AddAttribute(348, "class", "form-control");
        builder.AddAttribute(349, "title", L("Master level", "Cấp Master"));
        builder.AddAttribute(350, "value", BindConverter.FormatValue(_edit.MasterLevel, CultureInfo.InvariantCulture));
        builder.AddAttribute(351, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.MasterLevel = value, _edit.MasterLevel, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(352, "\n                ");

        builder.OpenElement(353, "div");
        builder.AddAttribute(354, "class", "col-6 col-md-2");
        builder.AddMarkupContent(355, "<label class=\"form-label\" for=\"editResets\">Resets</label>\n                    ");
        builder.OpenElement(356, "input");
        builder.AddAttribute(357, "id", "editResets");
        builder.AddAttribute(358, "type", "number");
        builder.AddAttribute(359, "class", "form-control");
        builder.AddAttribute(360, "title", L("Reset count", "Số lần Reset"));
        builder.AddAttribute(361, "value", BindConverter.FormatValue(_edit.Resets, CultureInfo.InvariantCulture));
        builder.AddAttribute(362, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Resets = value, _edit.Resets, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(363, "\n                ");

        builder.OpenElement(364, "div");
        builder.AddAttribute(365, "class", "col-6 col-md-3");
        builder.AddMarkupContent(366, "<label class=\"form-label\" for=\"editZen\">Zen</label>\n                    ");
        builder.OpenElement(367, "input");
        builder.AddAttribute(368, "id", "editZen");
        builder.AddAttribute(369, "type", "number");
        builder.AddAttribute(370, "class", "form-control");
        builder.AddAttribute(371, "title", L("Inventory Zen amount", "Lượng Zen trong hành trang"));
        builder.AddAttribute(372, "value", BindConverter.FormatValue(_edit.Zen, CultureInfo.InvariantCulture));
        builder.AddAttribute(373, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Zen = value, _edit.Zen, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(374, "\n                ");

        builder.OpenElement(375, "div");
        builder.AddAttribute(376, "class", "col-12 col-md-3");
        builder.OpenElement(377, "label");
        builder.AddAttribute(378, "class", "form-label");
        builder.AddAttribute(379, "for", "editClass");
        builder.AddContent(380, L("Class", "Lớp nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(381, "\n                    ");
        builder.OpenElement(382, "select");
        builder.AddAttribute(383, "id", "editClass");
        builder.AddAttribute(384, "class", "form-select");
        builder.AddAttribute(385, "title", L("Character class (requires offline)", "Lớp nhân vật (yêu cầu ngoại tuyến)"));
        builder.AddAttribute(386, "value", BindConverter.FormatValue(_selectedClassIdText));
        builder.AddAttribute(387, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _selectedClassIdText = value, _selectedClassIdText));
        builder.SetUpdatesAttributeName("value");
        foreach (CharacterClass characterClass in _classes)
        {
            builder.OpenElement(388, "option");
            // The option value is the class id in the default Guid text form, the same form
            // BindSnapshot produces. This lets the select match the loaded class.
            builder.AddAttribute(389, "value", IdentifiableExtensions.GetId(characterClass).ToString());
            builder.AddContent(390, characterClass.Name);
            builder.AddContent(391, " (#");
            builder.AddContent(392, characterClass.Number);
            builder.AddContent(393, ")");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(394, "\n            ");

        builder.OpenElement(395, "div");
        builder.AddAttribute(396, "class", "row g-2 mb-2");

        builder.OpenElement(397, "div");
        builder.AddAttribute(398, "class", "col-4 col-md-2");
        builder.AddMarkupContent(399, "<label class=\"form-label\" for=\"editStr\">STR</label>\n                    ");
        builder.OpenElement(400, "input");
        builder.AddAttribute(401, "id", "editStr");
        builder.AddAttribute(402, "type", "number");
        builder.AddAttribute(403, "class", "form-control");
        builder.AddAttribute(404, "title", L("Base Strength", "Sức mạnh gốc"));
        builder.AddAttribute(405, "value", BindConverter.FormatValue(_edit.Strength, CultureInfo.InvariantCulture));
        builder.AddAttribute(406, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Strength = value, _edit.Strength, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(407, "\n                ");

        builder.OpenElement(408, "div");
        builder.AddAttribute(409, "class", "col-4 col-md-2");
        builder.AddMarkupContent(410, "<label class=\"form-label\" for=\"editAgi\">AGI</label>\n                    ");
        builder.OpenElement(411, "input");
        builder.AddAttribute(412, "id", "editAgi");
        builder.AddAttribute(413, "type", "number");
        builder.AddAttribute(414, "class", "form-control");
        builder.AddAttribute(415, "title", L("Base Agility", "Nhanh nhẹn gốc"));
        builder.AddAttribute(416, "value", BindConverter.FormatValue(_edit.Agility, CultureInfo.InvariantCulture));
        builder.AddAttribute(417, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Agility = value, _edit.Agility, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(418, "\n                ");

        builder.OpenElement(419, "div");
        builder.AddAttribute(420, "class", "col-4 col-md-2");
        builder.AddMarkupContent(421, "<label class=\"form-label\" for=\"editVit\">VIT</label>\n                    ");
        builder.OpenElement(422, "input");
        builder.AddAttribute(423, "id", "editVit");
        builder.AddAttribute(424, "type", "number");
        builder.AddAttribute(425, "class", "form-control");
        builder.AddAttribute(426, "title", L("Base Vitality", "Thể lực gốc"));
        builder.AddAttribute(427, "value", BindConverter.FormatValue(_edit.Vitality, CultureInfo.InvariantCulture));
        builder.AddAttribute(428, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Vitality = value, _edit.Vitality, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(429, "\n                ");

        builder.OpenElement(430, "div");
        builder.AddAttribute(431, "class", "col-6 col-md-3");
        builder.AddMarkupContent(432, "<label class=\"form-label\" for=\"editEne\">ENE</label>\n                    ");
        builder.OpenElement(433, "input");
        builder.AddAttribute(434, "id", "editEne");
        builder.AddAttribute(435, "type", "number");
        builder.AddAttribute(436, "class", "form-control");
        builder.AddAttribute(437, "title", L("Base Energy", "Năng lượng gốc"));
        builder.AddAttribute(438, "value", BindConverter.FormatValue(_edit.Energy, CultureInfo.InvariantCulture));
        builder.AddAttribute(439, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Energy = value, _edit.Energy, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(440, "\n                ");

        builder.OpenElement(441, "div");
        builder.AddAttribute(442, "class", "col-6 col-md-3");
        builder.AddMarkupContent(443, "<label class=\"form-label\" for=\"editCmd\">CMD</label>\n                    ");
        builder.OpenElement(444, "input");
        builder.AddAttribute(445, "id", "editCmd");
        builder.AddAttribute(446, "type", "number");
        builder.AddAttribute(447, "class", "form-control");
        builder.AddAttribute(448, "title", L("Base Leadership", "Mệnh lệnh gốc"));
        builder.AddAttribute(449, "value", BindConverter.FormatValue(_edit.Leadership, CultureInfo.InvariantCulture));
        builder.AddAttribute(450, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _edit.Leadership = value, _edit.Leadership, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(451, "\n            ");

        // This reason belongs to the edit request itself and is sent with it. BindSnapshot keeps
        // it when the form is rebuilt.
        builder.OpenElement(452, "div");
        builder.AddAttribute(453, "class", "mb-3");
        builder.OpenElement(454, "label");
        builder.AddAttribute(455, "class", "form-label");
        builder.AddAttribute(456, "for", "editReason");
        builder.AddContent(457, L("Required reason", "Lý do bắt buộc"));
        builder.CloseElement();
        builder.AddMarkupContent(458, "\n                ");
        builder.OpenElement(459, "input");
        builder.AddAttribute(460, "id", "editReason");
        builder.AddAttribute(461, "type", "text");
        builder.AddAttribute(462, "class", "form-control");
        builder.AddAttribute(463, "placeholder", L("Audit reason for this offline edit", "Lý do kiểm toán cho thay đổi ngoại tuyến này"));
        builder.AddAttribute(464, "title", L("Required reason recorded in admin audit and activity logs", "Lý do bắt buộc được ghi vào nhật ký kiểm toán và hoạt động"));
        builder.AddAttribute(465, "value", BindConverter.FormatValue(_edit.Reason));
        builder.AddAttribute(466, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _edit.Reason = value, _edit.Reason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(467, "\n            ");
        builder.OpenElement(468, "button");
        builder.AddAttribute(469, "type", "button");
        builder.AddAttribute(470, "class", "btn btn-success");
        // Disabled while the character is online or while another action runs. The server-side
        // refusal described in the warning is a separate check.
        builder.AddAttribute(471, "disabled", _busy || snapshot.IsOnline);
        builder.AddAttribute(472, "title", L("Save offline character edits with audit reason", "Lưu chỉnh sửa nhân vật ngoại tuyến kèm lý do kiểm toán"));
        builder.AddAttribute(473, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveOfflineEditsAsync));
        builder.AddContent(474, L("Save offline changes", "Lưu thay đổi ngoại tuyến"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
