/*
 * Renders the administrator page for game-master access: a switch for the enforcement policy, an
 * editor for one character's permission flags, the table of current assignments and the in-game
 * command audit log. ReloadAsync fetches assignments, the policy flag and audit entries in one
 * call to the injected operations service. Each save or revoke handler calls the service, then
 * ReloadAsync, then sets a status message. Form inputs write into private fields through binders,
 * and BuildRenderTree reads those same fields back, so these fields are the state the markup and
 * the handlers share. Loading starts only after the first render, and a disposed flag stops late
 * results from touching the component; most labels pass through L to pick English or Vietnamese.
 */
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.GameLogic.PlugIns.GmManager;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Both attributes apply, so a user must be signed in and must also satisfy the
/// "RENVOLOR.Administrator" policy.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/gm")]
public class GmManager : ComponentBase, IDisposable
{
    /// <summary>
    /// Set by dependency injection before any lifecycle method runs; the default! initializer only
    /// silences the nullable warning, so every handler relies on injection having happened.
    /// </summary>
    [Inject] private GmManagerOperations Operations { get; set; } = default!;

    /// <summary>
    /// Resolved once, when the type is first used, and shared by every instance of the page;
    /// FormatSydney uses it for both the assignments table and the audit table.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone =
        TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");

    /// <summary>
    /// Sets which flags get a checkbox and in what order they appear. Bits in _selectedPermissions
    /// that are not listed here have no checkbox, so toggles never clear them; a value loaded by
    /// SelectForEdit keeps such bits and sends them back on save.
    /// </summary>
    private static readonly GmPermission[] PermissionFlags =
    {
        GmPermission.CommandsAccess,
        GmPermission.Announce,
        GmPermission.Muting,
        GmPermission.Characters,
        GmPermission.GameEvents,
        GmPermission.Exp,
        GmPermission.ItemSpawn,
    };

    /// <summary>
    /// Both lists start empty rather than null so the Count reads and foreach loops in
    /// BuildRenderTree work before the first load finishes; ReloadAsync replaces them as whole
    /// lists.
    /// </summary>
    private IReadOnlyList<GmAssignment> _assignments = Array.Empty<GmAssignment>();
    private IReadOnlyList<GmCommandAuditEntry> _audits = Array.Empty<GmCommandAuditEntry>();
    /// <summary>
    /// Bound to the strict-allowlist checkbox. Ticking it only changes this field; the server sees
    /// it after Save policy, and any later ReloadAsync overwrites an unsaved change with the stored
    /// value.
    /// </summary>
    private bool _requireListed;
    /// <summary>
    /// Prefilled so the policy save has a reason even if the field is left alone; it is sent as
    /// typed and nothing here checks it for blank text.
    /// </summary>
    private string _policyReason = "Security policy update";

    /// <summary>
    /// Editor state for one assignment; SelectForEdit fills these three fields from a table row,
    /// and SaveAssignmentAsync sends them as they are.
    /// </summary>
    private string _characterName = string.Empty;
    private string _assignReason = string.Empty;
    /// <summary>
    /// Sent to both AssignGmAsync and RevokeGmAsync, so the single checkbox affects assigning and
    /// revoking alike.
    /// </summary>
    private bool _promoteOffline = true;
    /// <summary>
    /// Starting selection for a new assignment: three of the seven listed flags are ticked.
    /// </summary>
    private GmPermission _selectedPermissions = GmPermission.CommandsAccess | GmPermission.Announce | GmPermission.GameEvents;

    /// <summary>
    /// The first three flags choose what BuildRenderTree shows: _isLoading shows only the loading
    /// line, _accessDenied a warning, and _loadError the error with a retry button, in that order
    /// of priority. _busy disables the action buttons while a save or revoke runs.
    /// </summary>
    private bool _isVi;
    private bool _isLoading = true;
    private bool _busy;
    private bool _accessDenied;
    private bool _loadError;
    /// <summary>
    /// Set by Dispose and checked after each await in ReloadAsync so a response that arrives after
    /// the page is gone changes no fields and requests no render.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// _error serves two paths: a failed load shows it inside the retry alert, and a failed save or
    /// revoke shows it in an alert above the cards. _status holds the last success message.
    /// </summary>
    private string _error = string.Empty;
    private string _status = string.Empty;

    /// <summary>
    /// Runs before the first render, so the page's first output already uses the language taken
    /// from the current UI culture.
    /// </summary>
    protected override void OnInitialized()
    {
        // Compares only the two-letter code, so any Vietnamese culture, whatever its region,
        // starts in Vietnamese and every other culture starts in English. After this, only the
        // language buttons change the value.
        _isVi = string.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
            "vi",
            StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Data loads after the first render rather than in OnInitializedAsync, so the header and the
    /// loading line appear before the service call finishes.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // ConfigureAwait(true) keeps the continuation on the renderer's synchronization
            // context, which the field updates and StateHasChanged below need.
            await ReloadAsync().ConfigureAwait(true);
            // Blazor does not render again on its own after OnAfterRenderAsync, so this explicit
            // call is what replaces the loading line with the data; it is skipped if the page was
            // disposed during the load.
            if (!_disposed)
                StateHasChanged();
        }
    }

    /// <summary>
    /// Only raises the flag. The service calls already in flight keep running and their results are
    /// dropped by the checks in ReloadAsync.
    /// </summary>
    public void Dispose() => _disposed = true;

    /// <summary>
    /// SpecifyKind marks the stored value as UTC without shifting it, because ConvertTimeFromUtc
    /// rejects a value whose Kind is Local. Since Sydney is ahead of UTC, a value stored at 23:30
    /// shows on the following calendar day. The invariant culture keeps the digits and separators
    /// in the fixed pattern whatever the page culture is.
    /// </summary>
    private static string FormatSydney(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(
                DateTime.SpecifyKind(utc, DateTimeKind.Utc),
                SydneyZone)
            .ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// Both texts are built at each call, and the choice depends only on _isVi, so a language
    /// switch takes effect on the next render.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Called from an EventCallback tied to this component, which triggers the re-render after it
    /// returns; that is why no StateHasChanged call is needed here.
    /// </summary>
    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    /// <summary>
    /// True only when every bit of flag is set. For the default selection of CommandsAccess,
    /// Announce and GameEvents, checking Announce gives true and checking Muting gives false.
    /// </summary>
    private bool HasPermission(GmPermission flag) =>
        (_selectedPermissions & flag) == flag;

    /// <summary>
    /// Changes only the bits of flag. Starting from CommandsAccess | Announce | GameEvents,
    /// unticking Announce ANDs with its complement and leaves CommandsAccess | GameEvents; ticking
    /// it again ORs it back.
    /// </summary>
    private void TogglePermission(GmPermission flag, bool checkedState)
    {
        if (checkedState)
            _selectedPermissions |= flag;
        else
            _selectedPermissions &= ~flag;
    }

    /// <summary>
    /// Copies the row into the editor. Saving afterwards goes through AssignGmAsync with the stored
    /// notes as the reason unless the reason field is edited; the Edit button is not disabled while
    /// busy, so this can run during a save.
    /// </summary>
    private void SelectForEdit(GmAssignment gm)
    {
        _characterName = gm.CharacterName;
        _selectedPermissions = gm.Permissions;
        _assignReason = gm.Notes;
    }

    /// <summary>
    /// Shared by the first render, the retry button and the three action handlers. It does not
    /// clear _status, so a handler can set its message after calling it and still have it shown.
    /// </summary>
    private async Task ReloadAsync()
    {
        // The early return leaves _isLoading unchanged.
        if (_disposed)
            return;

        // Clears earlier failure flags first, so a retry after an error or a denial starts from a
        // clean state.
        _isLoading = true;
        _accessDenied = false;
        _loadError = false;
        _error = string.Empty;

        try
        {
            // One call brings all three pieces, so the page never shows assignments and audits
            // from different loads.
            var (assignments, requireListed, audits) = await Operations
                .LoadAsync(CancellationToken.None)
                .ConfigureAwait(true);

            // A disposed page keeps its old lists; the finally block still runs and clears
            // _isLoading.
            if (_disposed)
                return;

            _assignments = assignments;
            _requireListed = requireListed;
            _audits = audits;
        }
        catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.AccessDenied)
        {
            if (_disposed)
                return;

            _accessDenied = true;
        }
        catch (Exception ex)
        {
            if (_disposed)
                return;

            _loadError = true;
            _error = ex.Message;
        }
        finally
        {
            // Runs on success, on both catches and on the disposed returns, so the loading line
            // never stays up after a load has ended.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Sends the checkbox value and reason, then reloads so the shown flag matches what was stored.
    /// If the reload itself fails, the _loadError branch of BuildRenderTree returns before the
    /// status alert, so the success text is set but not shown.
    /// </summary>
    private async Task SavePolicyAsync()
    {
        _error = string.Empty;
        _status = string.Empty;
        // Disables the save, select-all, clear-all and revoke buttons; Edit, the language buttons
        // and the checkboxes stay usable.
        _busy = true;
        try
        {
            await Operations.SetRequireListedAsync(_requireListed, _policyReason, CancellationToken.None).ConfigureAwait(true);
            await ReloadAsync().ConfigureAwait(true);
            _status = L("Saved GM enforcement policy.", "Đã lưu chính sách kiểm tra GM.");
        }
        catch (Exception ex)
        {
            // Only the message is kept. The typed values stay in the form so the user can correct
            // them and try again.
            _error = ex.Message;
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Sends the editor fields as they are; the maxlength on the name input limits typing in the
    /// browser only, and this method does no trimming or length check.
    /// </summary>
    private async Task SaveAssignmentAsync()
    {
        _error = string.Empty;
        _status = string.Empty;
        _busy = true;
        try
        {
            var saved = await Operations.AssignGmAsync(
                    _characterName,
                    _selectedPermissions,
                    _promoteOffline,
                    _assignReason,
                    CancellationToken.None)
                .ConfigureAwait(true);
            // The reload puts the saved row into the table. The message uses the name returned by
            // the service rather than the typed text, so any change the service makes to the name
            // shows here.
            await ReloadAsync().ConfigureAwait(true);
            _status = L("Updated GM permissions for " + saved.CharacterName + ".",
                "Đã cập nhật quyền GM cho " + saved.CharacterName + ".");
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
    /// Takes the name from the table row, not from the editor, but the reason and the offline
    /// checkbox come from the editor fields.
    /// </summary>
    private async Task RevokeAsync(string characterName)
    {
        _error = string.Empty;
        _status = string.Empty;
        _busy = true;
        try
        {
            // A blank or whitespace-only reason field falls back to a fixed text, so a revoke is
            // never sent without a reason.
            var reason = string.IsNullOrWhiteSpace(_assignReason)
                ? "GM access revoked"
                : _assignReason;
            await Operations.RevokeGmAsync(
                    characterName,
                    _promoteOffline,
                    reason,
                    CancellationToken.None)
                .ConfigureAwait(true);
            // After the reload the revoked row is gone from the table; the editor fields are not
            // cleared, so the same name can still be saved back.
            await ReloadAsync().ConfigureAwait(true);
            _status = L("Revoked GM permissions for " + characterName + ".",
                "Đã thu hồi quyền GM của " + characterName + ".");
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
    /// Frame sequence numbers are fixed literals so the renderer's diff matches frames by their
    /// place in this method; each pass of a loop reuses the same numbers. Opens and closes must
    /// stay balanced on every path, including the early returns below.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, L("GM Manager", "Quản lý GM"));
        }));
        builder.CloseComponent();
        // The markup strings with newlines and spaces are literal whitespace text nodes between
        // elements; they affect spacing only.
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        // The breadcrumb and help text come from the resource file and do not follow the EN/VI
        // toggle, unlike the text passed through L.
        builder.AddComponentParameter(7, "Caption", Resources.GmManager);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, L("GM Manager & Command Permissions", "Quản lý GM & Phân quyền Lệnh"));
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n    ");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "btn-group btn-group-sm");
        builder.AddAttribute(17, "role", "group");
        builder.AddAttribute(18, "aria-label", "Language");
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "type", "button");
        // The active language gets the filled style and the other the outline style; the two
        // buttons below use opposite branches of the same check.
        builder.AddAttribute(21, "class", "btn " + (_isVi ? "btn-outline-secondary" : "btn-primary"));
        builder.AddAttribute(22, "title", "Switch interface to English");
        // The lambda passes a fixed value, so a click on the active language only re-renders the
        // page unchanged.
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
        builder.AddComponentParameter(36, "Text", Resources.PageHelpTextGmManager);
        builder.CloseComponent();
        builder.CloseElement();

        // The page header and help text are drawn before this point, so they show in every state;
        // the returns below skip all four cards.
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

        // Reached only after loading ended without an access denial, so this branch shows a failed
        // load with its message and a retry button.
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
            builder.AddAttribute(51, "id", "gm-retry");
            builder.AddAttribute(52, "type", "button");
            builder.AddAttribute(53, "class", "btn btn-sm btn-outline-danger ms-2");
            builder.AddAttribute(54, "title", Resources.PageHelpHintRefresh);
            // Binding ReloadAsync directly lets the EventCallback await it and then re-render, so
            // the result of the retry shows without an extra call.
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReloadAsync));
            builder.AddContent(56, L("Retry", "Thử lại"));
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // This alert is for failures in save or revoke. Load failures return above, so both alerts
        // never show on the same render.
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

        // Enforcement policy card
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "card mb-3");
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "card-header fw-semibold");
        builder.AddContent(69, L("Enforcement Policy", "Chính sách kiểm tra quyền"));
        builder.CloseElement();
        builder.AddMarkupContent(70, "\n    ");
        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "card-body");
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "form-check mb-2");
        builder.OpenElement(75, "input");
        builder.AddAttribute(76, "id", "gmStrictCheck");
        builder.AddAttribute(77, "type", "checkbox");
        builder.AddAttribute(78, "class", "form-check-input");
        builder.AddAttribute(79, "title", L("When enabled, any GameMaster character without an entry below is denied all GM commands", "Khi bật, mọi nhân vật GM không có trong danh sách bên dưới sẽ bị từ chối tất cả lệnh GM"));
        // Checkbox binding is split in two: FormatValue writes the checked attribute, and
        // CreateBinder converts the change event back to bool and stores it in the field.
        builder.AddAttribute(80, "checked", BindConverter.FormatValue(_requireListed));
        builder.AddAttribute(81, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _requireListed = value, _requireListed));
        // Tells the renderer that the browser itself updates checked, so its diff of that
        // attribute stays in step with what the user clicked; the same pattern follows each bound
        // input below.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(82, "\n            ");
        builder.OpenElement(83, "label");
        builder.AddAttribute(84, "class", "form-check-label");
        builder.AddAttribute(85, "for", "gmStrictCheck");
        builder.AddContent(86, L("Deny unlisted GameMaster characters by default (strict allowlist)", "Mặc định từ chối nhân vật GM chưa được liệt kê (kiểm tra chặt)"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(87, "\n        ");
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "row g-2 align-items-end");
        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "col-md-6");
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "form-label");
        builder.AddAttribute(94, "for", "gmPolicyReason");
        builder.AddContent(95, L("Required reason", "Lý do bắt buộc"));
        builder.CloseElement();
        builder.AddMarkupContent(96, "\n                ");
        builder.OpenElement(97, "input");
        builder.AddAttribute(98, "id", "gmPolicyReason");
        builder.AddAttribute(99, "type", "text");
        builder.AddAttribute(100, "class", "form-control");
        builder.AddAttribute(101, "title", L("Audit reason for changing GM enforcement mode", "Lý do kiểm toán khi đổi chính sách kiểm tra GM"));
        builder.AddAttribute(102, "value", BindConverter.FormatValue(_policyReason));
        // Text inputs bound on onchange update the field when the input loses focus or Enter is
        // pressed, not on each keystroke.
        builder.AddAttribute(103, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _policyReason = value, _policyReason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(104, "\n            ");
        builder.OpenElement(105, "div");
        builder.AddAttribute(106, "class", "col-auto");
        builder.OpenElement(107, "button");
        builder.AddAttribute(108, "type", "button");
        builder.AddAttribute(109, "class", "btn btn-secondary");
        // A false value makes Blazor omit the disabled attribute, so the button is enabled except
        // while _busy is true.
        builder.AddAttribute(110, "disabled", _busy);
        builder.AddAttribute(111, "title", L("Save GM enforcement mode", "Lưu chế độ kiểm tra quyền GM"));
        builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SavePolicyAsync));
        builder.AddContent(113, L("Save policy", "Lưu chính sách"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Assignment editor card
        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "class", "card mb-3");
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "card-header fw-semibold");
        builder.AddContent(118, L("Assign / Update GM Permissions", "Cấp / Cập nhật Quyền GM"));
        builder.CloseElement();
        builder.AddMarkupContent(119, "\n    ");
        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "card-body");
        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "row g-2 mb-3");
        builder.OpenElement(124, "div");
        builder.AddAttribute(125, "class", "col-sm-4");
        builder.OpenElement(126, "label");
        builder.AddAttribute(127, "class", "form-label");
        builder.AddAttribute(128, "for", "gmCharName");
        builder.AddContent(129, L("Character name", "Tên nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(130, "\n                ");
        builder.OpenElement(131, "input");
        builder.AddAttribute(132, "id", "gmCharName");
        builder.AddAttribute(133, "type", "text");
        // The limit applies in the browser only; the value is sent unchanged to the service.
        builder.AddAttribute(134, "maxlength", "10");
        builder.AddAttribute(135, "class", "form-control");
        builder.AddAttribute(136, "title", L("Exact character name (max 10 chars)", "Tên nhân vật chính xác (tối đa 10 ký tự)"));
        builder.AddAttribute(137, "value", BindConverter.FormatValue(_characterName));
        builder.AddAttribute(138, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _characterName = value, _characterName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(139, "\n            ");
        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "col-sm-4");
        builder.OpenElement(142, "label");
        builder.AddAttribute(143, "class", "form-label");
        builder.AddAttribute(144, "for", "gmReason");
        builder.AddContent(145, L("Required reason", "Lý do bắt buộc"));
        builder.CloseElement();
        builder.AddMarkupContent(146, "\n                ");
        builder.OpenElement(147, "input");
        builder.AddAttribute(148, "id", "gmReason");
        builder.AddAttribute(149, "type", "text");
        builder.AddAttribute(150, "class", "form-control");
        builder.AddAttribute(151, "title", L("Audit reason for assigning or changing GM permissions", "Lý do kiểm toán khi cấp hoặc đổi quyền GM"));
        builder.AddAttribute(152, "value", BindConverter.FormatValue(_assignReason));
        builder.AddAttribute(153, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _assignReason = value, _assignReason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(154, "\n            ");
        builder.OpenElement(155, "div");
        builder.AddAttribute(156, "class", "col-sm-4 d-flex align-items-end");
        builder.OpenElement(157, "div");
        builder.AddAttribute(158, "class", "form-check");
        builder.OpenElement(159, "input");
        builder.AddAttribute(160, "id", "gmPromoteOffline");
        builder.AddAttribute(161, "type", "checkbox");
        builder.AddAttribute(162, "class", "form-check-input");
        builder.AddAttribute(163, "title", L("Also set character status to GameMaster in persistence when offline", "Đồng thời đặt trạng thái nhân vật thành GameMaster trong CSDL khi ngoại tuyến"));
        builder.AddAttribute(164, "checked", BindConverter.FormatValue(_promoteOffline));
        builder.AddAttribute(165, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _promoteOffline = value, _promoteOffline));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(166, "\n                    ");
        builder.OpenElement(167, "label");
        builder.AddAttribute(168, "class", "form-check-label");
        builder.AddAttribute(169, "for", "gmPromoteOffline");
        builder.AddContent(170, L("Set CharacterStatus = GameMaster (if offline)", "Đặt CharacterStatus = GameMaster (nếu ngoại tuyến)"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(171, "\n\n        ");

        builder.OpenElement(172, "div");
        builder.AddAttribute(173, "class", "row g-2 mb-3");
        // One checkbox per entry of PermissionFlags; perm is a fresh variable on each pass, so
        // each change handler below toggles its own flag.
        foreach (var perm in PermissionFlags)
        {
            // The flag's enum name makes the id unique per checkbox and ties each label's for
            // attribute to it.
            var inputId = $"gmPerm_{perm}";
            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "col-sm-6 col-md-4");
            builder.OpenElement(176, "div");
            builder.AddAttribute(177, "class", "form-check");
            builder.OpenElement(178, "input");
            builder.AddAttribute(179, "id", inputId);
            builder.AddAttribute(180, "type", "checkbox");
            builder.AddAttribute(181, "class", "form-check-input");
            // Set from the field on each render without a binder, so changes made by Select all,
            // Clear all or Edit show up at once.
            builder.AddAttribute(182, "checked", HasPermission(perm));
            builder.AddAttribute(183, "title", GmCommandPermissionCatalog.FormatLabel(perm, _isVi));
            builder.AddAttribute(184, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                (ChangeEventArgs e) => TogglePermission(perm, e.Value is bool isChecked && isChecked)));
            builder.CloseElement();
            builder.AddMarkupContent(185, "\n                        ");
            builder.OpenElement(186, "label");
            builder.AddAttribute(187, "class", "form-check-label");
            builder.AddAttribute(188, "for", inputId);
            builder.AddContent(189, GmCommandPermissionCatalog.FormatLabel(perm, _isVi));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(190, "\n\n        ");

        builder.OpenElement(191, "div");
        builder.AddAttribute(192, "class", "d-flex flex-wrap gap-2");
        builder.OpenElement(193, "button");
        builder.AddAttribute(194, "type", "button");
        builder.AddAttribute(195, "class", "btn btn-primary");
        builder.AddAttribute(196, "disabled", _busy);
        builder.AddAttribute(197, "title", L("Save GM permission flags for this character", "Lưu bộ quyền GM cho nhân vật này"));
        builder.AddAttribute(198, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAssignmentAsync));
        builder.AddContent(199, L("Save GM permissions", "Lưu quyền GM"));
        builder.CloseElement();
        builder.AddMarkupContent(200, "\n            ");
        builder.OpenElement(201, "button");
        builder.AddAttribute(202, "type", "button");
        builder.AddAttribute(203, "class", "btn btn-outline-secondary");
        builder.AddAttribute(204, "disabled", _busy);
        builder.AddAttribute(205, "title", L("Grant all GM permissions", "Chọn tất cả quyền GM"));
        builder.AddAttribute(206, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // The same seven flags as PermissionFlags, so all checkboxes become ticked; flags
            // outside that list that were loaded by Edit are dropped by this assignment.
            _selectedPermissions = GmPermission.CommandsAccess
                | GmPermission.Announce
                | GmPermission.Muting
                | GmPermission.Characters
                | GmPermission.GameEvents
                | GmPermission.Exp
                | GmPermission.ItemSpawn;
        }));
        builder.AddContent(207, L("Select all", "Chọn hết"));
        builder.CloseElement();
        builder.AddMarkupContent(208, "\n            ");
        builder.OpenElement(209, "button");
        builder.AddAttribute(210, "type", "button");
        builder.AddAttribute(211, "class", "btn btn-outline-secondary");
        builder.AddAttribute(212, "disabled", _busy);
        builder.AddAttribute(213, "title", L("Clear all selected GM permissions", "Bỏ chọn tất cả quyền GM"));
        builder.AddAttribute(214, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // The zero value of the enum has no bits set, so every checkbox becomes unticked.
            _selectedPermissions = default;
        }));
        builder.AddContent(215, L("Clear all", "Bỏ chọn hết"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Assigned GMs card
        builder.OpenElement(216, "div");
        builder.AddAttribute(217, "class", "card mb-3");
        builder.OpenElement(218, "div");
        builder.AddAttribute(219, "class", "card-header fw-semibold");
        builder.AddContent(220, L("Assigned GMs", "Danh sách GM đã phân quyền"));
        builder.AddContent(221, " (");
        // Counts the loaded rows, so the number updates only when ReloadAsync replaces the list.
        builder.AddContent(222, _assignments.Count);
        builder.AddContent(223, ")");
        builder.CloseElement();
        builder.AddMarkupContent(224, "\n    ");
        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "table-responsive");
        builder.OpenElement(227, "table");
        builder.AddAttribute(228, "class", "table table-sm table-striped mb-0");
        builder.OpenElement(229, "thead");
        builder.OpenElement(230, "tr");
        builder.OpenElement(231, "th");
        builder.AddContent(232, L("Character", "Nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(233, "\n                    ");
        builder.OpenElement(234, "th");
        builder.AddContent(235, L("Account", "Tài khoản"));
        builder.CloseElement();
        builder.AddMarkupContent(236, "\n                    ");
        builder.OpenElement(237, "th");
        builder.AddContent(238, L("Permissions", "Quyền hạn"));
        builder.CloseElement();
        builder.AddMarkupContent(239, "\n                    ");
        builder.OpenElement(240, "th");
        builder.AddContent(241, L("Updated (Sydney)", "Cập nhật (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(242, "\n                    ");
        builder.OpenElement(243, "th");
        builder.AddContent(244, L("Reason", "Lý do"));
        builder.CloseElement();
        builder.AddMarkupContent(245, "\n                    ");
        builder.OpenElement(246, "th");
        builder.AddContent(247, L("Action", "Thao tác"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(248, "\n            ");
        builder.OpenElement(249, "tbody");
        // The colspan of 6 matches the six header cells above, so the empty-state row spans the
        // whole table.
        if (_assignments.Count == 0)
        {
            builder.OpenElement(250, "tr");
            builder.OpenElement(251, "td");
            builder.AddAttribute(252, "colspan", "6");
            builder.AddAttribute(253, "class", "text-muted text-center py-2");
            builder.AddContent(254, L("No explicit GM assignments yet.", "Chưa có phân quyền GM nào."));
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            foreach (var gm in _assignments)
            {
                builder.OpenElement(255, "tr");
                builder.OpenElement(256, "td");
                builder.AddAttribute(257, "class", "fw-semibold");
                builder.AddContent(258, gm.CharacterName);
                builder.CloseElement();
                builder.AddMarkupContent(259, "\n                            ");
                builder.OpenElement(260, "td");
                builder.AddContent(261, gm.AccountLogin);
                builder.CloseElement();
                builder.AddMarkupContent(262, "\n                            ");
                builder.OpenElement(263, "td");
                builder.AddAttribute(264, "class", "small");
                // The enum is rendered through its ToString, which is not the localized label used
                // for the checkboxes.
                builder.AddContent(265, gm.Permissions);
                builder.CloseElement();
                builder.AddMarkupContent(266, "\n                            ");
                builder.OpenElement(267, "td");
                builder.AddAttribute(268, "class", "small");
                // Timestamps are stored in UTC and converted on each render; the header names
                // Sydney to match.
                builder.AddContent(269, FormatSydney(gm.UpdatedAtUtc));
                builder.CloseElement();
                builder.AddMarkupContent(270, "\n                            ");
                builder.OpenElement(271, "td");
                builder.AddAttribute(272, "class", "small");
                builder.AddContent(273, gm.Notes);
                builder.CloseElement();
                builder.AddMarkupContent(274, "\n                            ");
                builder.OpenElement(275, "td");
                builder.AddAttribute(276, "class", "d-flex gap-1");
                builder.OpenElement(277, "button");
                builder.AddAttribute(278, "type", "button");
                builder.AddAttribute(279, "class", "btn btn-sm btn-outline-primary");
                builder.AddAttribute(280, "title", L("Load this GM into the editor above", "Nạp GM này vào khung chỉnh sửa phía trên"));
                // Each row's lambda captures its own gm, so Edit loads that row even after the
                // list has been replaced.
                builder.AddAttribute(281, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectForEdit(gm)));
                builder.AddContent(282, L("Edit", "Sửa"));
                builder.CloseElement();
                builder.AddMarkupContent(283, "\n                                ");
                builder.OpenElement(284, "button");
                builder.AddAttribute(285, "type", "button");
                builder.AddAttribute(286, "class", "btn btn-sm btn-outline-danger");
                // Revoke passes only the row's name; the reason and the offline checkbox are read
                // from the editor when the handler runs.
                builder.AddAttribute(287, "disabled", _busy);
                builder.AddAttribute(288, "title", L("Revoke GM permissions (uses the Reason field above)", "Thu hồi quyền GM (dùng ô Lý do ở trên)"));
                builder.AddAttribute(289, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevokeAsync(gm.CharacterName)));
                builder.AddContent(290, L("Revoke", "Thu hồi"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // In-game audit log card
        builder.OpenElement(291, "div");
        builder.AddAttribute(292, "class", "card");
        builder.OpenElement(293, "div");
        builder.AddAttribute(294, "class", "card-header fw-semibold");
        builder.AddContent(295, L("In-Game GM Command Audit Log", "Nhật ký Kiểm toán Lệnh GM trong Game"));
        builder.AddContent(296, " (");
        builder.AddContent(297, _audits.Count);
        builder.AddContent(298, ")");
        builder.CloseElement();
        builder.AddMarkupContent(299, "\n    ");
        builder.OpenElement(300, "div");
        builder.AddAttribute(301, "class", "table-responsive");
        builder.OpenElement(302, "table");
        builder.AddAttribute(303, "class", "table table-sm table-striped mb-0");
        builder.OpenElement(304, "thead");
        builder.OpenElement(305, "tr");
        builder.OpenElement(306, "th");
        builder.AddContent(307, L("Time (Sydney)", "Thời gian (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(308, "\n                    ");
        // This header is fixed markup and stays the same in both languages.
        builder.AddMarkupContent(309, "<th>GM</th>\n                    ");
        builder.OpenElement(310, "th");
        builder.AddContent(311, L("Command", "Lệnh"));
        builder.CloseElement();
        builder.AddMarkupContent(312, "\n                    ");
        builder.OpenElement(313, "th");
        builder.AddContent(314, L("Permission", "Quyền cần"));
        builder.CloseElement();
        builder.AddMarkupContent(315, "\n                    ");
        builder.OpenElement(316, "th");
        builder.AddContent(317, L("Outcome", "Kết quả"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(318, "\n            ");
        builder.OpenElement(319, "tbody");
        if (_audits.Count == 0)
        {
            builder.OpenElement(320, "tr");
            builder.OpenElement(321, "td");
            // The colspan of 5 matches the five header cells of the audit table.
            builder.AddAttribute(322, "colspan", "5");
            builder.AddAttribute(323, "class", "text-muted text-center py-2");
            builder.AddContent(324, L("No in-game GM command audits recorded yet.", "Chưa ghi nhận lệnh GM nào."));
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            foreach (var audit in _audits)
            {
                builder.OpenElement(325, "tr");
                builder.OpenElement(326, "td");
                builder.AddAttribute(327, "class", "small");
                builder.AddContent(328, FormatSydney(audit.TimestampUtc));
                builder.CloseElement();
                builder.AddMarkupContent(329, "\n                            ");
                builder.OpenElement(330, "td");
                builder.AddAttribute(331, "class", "fw-semibold");
                builder.AddContent(332, audit.GmCharacter);
                builder.AddContent(333, " (");
                builder.AddContent(334, audit.Account);
                builder.AddContent(335, ")");
                builder.CloseElement();
                builder.AddMarkupContent(336, "\n                            ");
                builder.OpenElement(337, "td");
                builder.AddAttribute(338, "class", "small font-monospace");
                builder.AddContent(339, audit.CommandText);
                builder.CloseElement();
                builder.AddMarkupContent(340, "\n                            ");
                builder.OpenElement(341, "td");
                builder.AddAttribute(342, "class", "small");
                // Uses the same localized label as the permission checkboxes, so the required
                // permission reads the same way in both places.
                builder.AddContent(343, GmCommandPermissionCatalog.FormatLabel(audit.RequiredPermission, _isVi));
                builder.CloseElement();
                builder.AddMarkupContent(344, "\n                            ");
                builder.OpenElement(345, "td");
                builder.OpenElement(346, "span");
                // The badge colour follows Allowed while its text is Outcome, so colour and text
                // come from two separate fields of the entry.
                builder.AddAttribute(347, "class", "badge " + (audit.Allowed ? "bg-success" : "bg-danger"));
                builder.AddContent(348, audit.Outcome);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // These four closes end the tbody, table, table-responsive wrapper and card opened for the
        // audit log.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
