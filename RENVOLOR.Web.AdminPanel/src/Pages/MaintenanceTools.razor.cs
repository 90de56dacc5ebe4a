/*
 * Renders a page, guarded by an administrator authorization policy, that offers three maintenance
 * tools. Each tool has a preview step and an apply step. The preview step loads rows from
 * MaintenanceToolsOperations into a list field. The apply step calls the matching operation and
 * then reloads that same list. Every button handler goes through RunAsync, which sets the shared
 * busy flag that disables the buttons and turns any failure into a log entry plus an error toast.
 * BuildRenderTree draws the page from these fields: each apply button stays disabled while its
 * list is empty, and each results table or empty-result note appears only after that tool's
 * preview has succeeded once.
 */
using System.Globalization;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Administrator maintenance workflows with a dry-run preview before apply.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/maintenance-tools")]
public class MaintenanceTools : ComponentBase
{
    /// <summary>
    /// Resolved once, when the type is first used, and shared by every instance of the page, so
    /// later changes to what HostSettings.CurrentTimeZone returns do not reach this field.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    /// <summary>
    /// Rows from the last inactive-account preview or post-purge reload. It starts as an empty
    /// array rather than null, so the Count checks in BuildRenderTree need no null guard and the
    /// purge button starts disabled.
    /// </summary>
    private IReadOnlyList<MaintenanceAccountCandidate> _inactiveCandidates = Array.Empty<MaintenanceAccountCandidate>();
    /// <summary>
    /// Rows from the last duplicate-item preview or post-removal reload; it starts empty, so the
    /// remove button is disabled on first load.
    /// </summary>
    private IReadOnlyList<MaintenanceDuplicateItemOccurrence> _duplicateItems = Array.Empty<MaintenanceDuplicateItemOccurrence>();
    /// <summary>
    /// Rows from the last experience preview or post-fix reload; it starts empty, so the fix button
    /// is disabled on first load.
    /// </summary>
    private IReadOnlyList<MaintenanceExperienceIssue> _expIssues = Array.Empty<MaintenanceExperienceIssue>();

    /// <summary>
    /// Set by the first successful inactive-account preview and never cleared. It separates "not
    /// scanned yet" (nothing rendered) from "scanned and nothing matched" (the no-match note is
    /// rendered).
    /// </summary>
    private bool _inactivePreviewed;
    /// <summary>
    /// Same role as _inactivePreviewed, for the duplicate-item card.
    /// </summary>
    private bool _dupePreviewed;
    /// <summary>
    /// Same role as _inactivePreviewed, for the experience card.
    /// </summary>
    private bool _expPreviewed;
    /// <summary>
    /// True only while RunAsync is running an action. Every button's disabled attribute reads it,
    /// so all buttons render disabled while an operation is being awaited.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Passed unchanged to both the preview call and the purge call, so editing the input between
    /// the two changes what the purge matches.
    /// </summary>
    private int _minInactiveDays = 90;
    /// <summary>
    /// Bound to the checkbox and forwarded, together with _minInactiveDays, to both
    /// inactive-account operations.
    /// </summary>
    private bool _emptyOnly = true;

    /// <summary>
    /// Set by dependency injection before the component is used; the default! initializer only
    /// silences the nullable warning.
    /// </summary>
    [Inject] private MaintenanceToolsOperations Operations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<MaintenanceTools> Logger { get; set; } = default!;

    /// <summary>
    /// Picks the Vietnamese text when the current UI culture's two-letter language code equals
    /// "vi", ignoring case, and the English text otherwise. For example, vi-VN gives the Vietnamese
    /// text, while fr-FR or the invariant culture gives English. The culture is read on every call,
    /// so each render reflects the culture in effect at that moment.
    /// </summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>Format a UTC timestamp in the server time zone for display.</summary>
    private static string SydneyTime(DateTime utc)
        => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>
    /// Returns the zone from HostSettings.CurrentTimeZone. The static field above calls this once,
    /// and every registration date on the page is converted with that zone.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone()
    {
        return HostSettings.CurrentTimeZone();
    }

    // ---------- Workflow 1: Inactive / empty accounts ----------
    private async Task PreviewInactiveAsync() => await RunAsync(async () =>
    {
        // If the call throws, the assignment and the flag below never run and RunAsync handles the
        // exception, so the previous list and the flag stay as they were.
        _inactiveCandidates = await Operations.PreviewInactiveAccountsAsync(_minInactiveDays, _emptyOnly, CancellationToken.None).ConfigureAwait(true);
        // Set after the list is assigned, so the next render shows either the table or the
        // no-match note for this result.
        _inactivePreviewed = true;
    }).ConfigureAwait(true);

    /// <summary>
    /// The purge is driven by the current threshold and checkbox values, not by the rows held in
    /// _inactiveCandidates. The accounts listed in the preview and the accounts deleted can
    /// therefore differ if those inputs changed in between.
    /// </summary>
    private async Task PurgeInactiveAsync() => await RunAsync(async () =>
    {
        // The count returned by the operation, not the preview row count, is what the success
        // toast reports.
        int removed = await Operations.PurgeInactiveAccountsAsync(_minInactiveDays, _emptyOnly, CancellationToken.None).ConfigureAwait(true);
        // Re-running the preview after the purge refreshes both the table and the count on the
        // apply button. Rows that still match keep the button enabled; an empty result disables
        // it.
        _inactiveCandidates = await Operations.PreviewInactiveAccountsAsync(_minInactiveDays, _emptyOnly, CancellationToken.None).ConfigureAwait(true);
        // Reached only when both calls succeed. If the reload throws, RunAsync shows the error
        // toast instead, even though the purge has already run.
        ToastService.ShowSuccess(L($"Deleted {removed} inactive account(s).", $"Đã xóa {removed} tài khoản không hoạt động."));
    }).ConfigureAwait(true);

    // ---------- Workflow 2: Duplicate items ----------
    private async Task PreviewDuplicatesAsync() => await RunAsync(async () =>
    {
        // Takes no filter values from the page; the scope of the scan is decided entirely inside
        // the operation.
        _duplicateItems = await Operations.PreviewDuplicateItemIdsAsync(CancellationToken.None).ConfigureAwait(true);
        _dupePreviewed = true;
    }).ConfigureAwait(true);

    /// <summary>
    /// Like the purge, the removal does not send the previewed rows; it calls the operation without
    /// arguments and then reloads the list.
    /// </summary>
    private async Task RemoveDuplicatesAsync() => await RunAsync(async () =>
    {
        int removed = await Operations.RemoveDuplicateItemsAsync(CancellationToken.None).ConfigureAwait(true);
        // The reload makes the table and the count on the remove button show what is left. An
        // exception at this point replaces the success toast with an error toast after the removal
        // has already happened.
        _duplicateItems = await Operations.PreviewDuplicateItemIdsAsync(CancellationToken.None).ConfigureAwait(true);
        ToastService.ShowSuccess(L($"Removed {removed} duplicate item copy(ies).", $"Đã xóa {removed} bản sao vật phẩm trùng."));
    }).ConfigureAwait(true);

    // ---------- Workflow 3: Experience fixer ----------
    private async Task PreviewExpAsync() => await RunAsync(async () =>
    {
        // Same pattern as the other previews: the flag below is set only if this call returns.
        _expIssues = await Operations.PreviewExperienceIssuesAsync(CancellationToken.None).ConfigureAwait(true);
        _expPreviewed = true;
    }).ConfigureAwait(true);

    /// <summary>
    /// Same apply-then-reload pattern as the other two workflows.
    /// </summary>
    private async Task FixExpAsync() => await RunAsync(async () =>
    {
        // FixExperienceIssuesAsync receives none of the Fixed XP values shown in the table; only
        // its returned count reaches the toast.
        int fixedCount = await Operations.FixExperienceIssuesAsync(CancellationToken.None).ConfigureAwait(true);
        // The reload leaves only the characters that still report an issue, and the count on the
        // fix button follows that list.
        _expIssues = await Operations.PreviewExperienceIssuesAsync(CancellationToken.None).ConfigureAwait(true);
        ToastService.ShowSuccess(L($"Fixed experience on {fixedCount} character(s).", $"Đã sửa kinh nghiệm cho {fixedCount} nhân vật."));
    }).ConfigureAwait(true);

    /// <summary>Run an operation with busy flag and error logging/toast.</summary>
    private async Task RunAsync(Func<Task> action)
    {
        // Set before the action's first await, so the render Blazor performs when the handler
        // yields shows every button disabled.
        _isBusy = true;
        try
        {
            // ConfigureAwait(true) keeps continuations on the renderer's synchronization context,
            // which component field updates and the toast call require.
            await action().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            // Every exception type is caught, so no failure propagates out of the event handler.
            // The full exception goes to the log, and only its message is shown to the user.
            Logger.LogError(ex, "Maintenance operation failed.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared in finally so a failed operation cannot leave the buttons disabled; the
            // render that follows the completed handler re-enables them.
            _isBusy = false;
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Page title, breadcrumb and heading
        builder.OpenComponent<PageTitle>(0);
        // Each sequence number is a fixed literal tied to its position in this method, which is
        // how the diff matches frames between renders. Any new frame needs its own unused literal
        // rather than a renumbering of the others. The title text is built inside its own
        // RenderFragment builder.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Maintenance tools", "Công cụ bảo trì"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        // The breadcrumb gets its two values as typed component parameters; the caption uses the
        // same localized page name as the title and the heading.
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Maintenance tools", "Công cụ bảo trì"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, L("Maintenance tools", "Công cụ bảo trì"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n");

        // Help box
        builder.OpenComponent<PageHelp>(15);
        // The resource string is passed as Text and the bullet list as ChildContent; how the two
        // are arranged on screen is up to PageHelp.
        builder.AddComponentParameter(16, "Text", Resources.PageHelpTextMaintenanceTools);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(18, "ul");
            help.AddAttribute(19, "class", "mb-0 mt-1");
            help.OpenElement(20, "li");
            help.AddContent(21, L("Dry-run first: Click Preview on each tool to inspect exact rows that would change before clicking Apply.", "Xem trước trước: Nhấn Xem trước để kiểm tra chính xác các dòng sẽ thay đổi trước khi Áp dụng."));
            help.CloseElement();
            help.AddMarkupContent(22, "\n        ");
            help.OpenElement(23, "li");
            help.AddContent(24, L("Every Apply action executes through the admin audit trail and honors ReadOnly safety settings.", "Mọi thao tác Áp dụng đều đi qua hệ thống kiểm toán quản trị và tuân thủ chế độ Chỉ đọc."));
            help.CloseElement();
            help.AddMarkupContent(25, "\n        ");
            help.OpenElement(26, "li");
            help.AddContent(27, L("Timestamps are displayed in Sydney time. For full backup/restore schedules, use the Server Control page.", "Thời gian hiển thị theo giờ Sydney. Để sao lưu/khôi phục toàn phần, vào trang Điều khiển máy chủ."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\n");

        builder.OpenElement(29, "p");
        builder.AddAttribute(30, "class", "text-muted");
        builder.AddContent(31, L("Inspect inactive or empty accounts, duplicated item GUIDs, experience anomalies, and database backups. Always run a dry-run preview before applying changes; every apply writes an admin audit entry.", "Kiểm tra tài khoản không hoạt động/trống, vật phẩm trùng mã GUID, lỗi kinh nghiệm và sao lưu dữ liệu. Luôn chạy xem trước trước khi áp dụng; mọi thao tác đều ghi nhật ký kiểm toán."));
        builder.CloseElement();
        builder.AddMarkupContent(32, "\n\n");

        // Backup card
        builder.OpenElement(33, "section");
        builder.AddAttribute(34, "class", "card mb-3");
        builder.AddAttribute(35, "id", "mt-backup-card");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "card-body d-flex justify-content-between align-items-center flex-wrap gap-2");
        builder.OpenElement(38, "div");
        builder.OpenElement(39, "h2");
        builder.AddAttribute(40, "class", "h5 mb-1");
        builder.AddContent(41, L("Database backups & restore", "Sao lưu & Khôi phục dữ liệu"));
        builder.CloseElement();
        builder.AddMarkupContent(42, "\n            ");
        builder.OpenElement(43, "p");
        builder.AddAttribute(44, "class", "mb-0 text-muted small");
        builder.AddContent(45, L("Create a fresh database backup or restore an existing snapshot in Server Control before running destructive cleanups.", "Tạo bản sao lưu cơ sở dữ liệu hoặc khôi phục tại trang Điều khiển trước khi dọn dẹp dữ liệu."));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\n        ");
        builder.OpenElement(47, "a");
        builder.AddAttribute(48, "class", "btn btn-sm btn-outline-primary");
        // A relative href, so the link is resolved against the document's base address.
        builder.AddAttribute(49, "href", "server-control");
        builder.AddAttribute(50, "title", L("Open Server Control & Backups", "Mở trang Điều khiển & Sao lưu"));
        builder.AddContent(51, L("Open backup / restore", "Mở sao lưu / khôi phục"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(52, "\n\n");

        // Workflow 1 card
        builder.OpenElement(53, "section");
        builder.AddAttribute(54, "class", "card mb-3");
        builder.AddAttribute(55, "id", "mt-inactive-card");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "card-body");
        builder.OpenElement(58, "h2");
        builder.AddAttribute(59, "class", "h5");
        builder.AddContent(60, L("1. Inactive & empty accounts", "1. Tài khoản không hoạt động / trống"));
        builder.CloseElement();
        builder.AddMarkupContent(61, "\n        ");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "row g-2 align-items-end mb-2");

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "col-sm-3");
        builder.OpenElement(66, "label");
        builder.AddAttribute(67, "class", "form-label");
        builder.AddAttribute(68, "for", "mt-days");
        builder.AddAttribute(69, "title", L("Minimum days since account registration", "Số ngày tối thiểu kể từ khi đăng ký"));
        builder.AddContent(70, L("Inactive at least (days)", "Không hoạt động ít nhất (ngày)"));
        builder.CloseElement();
        builder.AddMarkupContent(71, "\n                ");
        builder.OpenElement(72, "input");
        builder.AddAttribute(73, "class", "form-control form-control-sm");
        builder.AddAttribute(74, "id", "mt-days");
        builder.AddAttribute(75, "type", "number");
        builder.AddAttribute(76, "min", "1");
        builder.AddAttribute(77, "max", "36500");
        // Formats the integer with the invariant culture, so the rendered text and the binder's
        // parsing on the next line follow the same rules.
        builder.AddAttribute(78, "value", BindConverter.FormatValue(_minInactiveDays, CultureInfo.InvariantCulture));
        // On change, CreateBinder parses the input string with the invariant culture and assigns
        // the result to _minInactiveDays. The min and max attributes above only guide the browser,
        // so the field receives whatever integer is parsed.
        builder.AddAttribute(79, "onchange", EventCallback.Factory.CreateBinder(this, value => _minInactiveDays = value, _minInactiveDays, CultureInfo.InvariantCulture));
        // Names value as the attribute this onchange updates, so the renderer keeps its copy in
        // step with the DOM instead of overwriting the user's edit on the next render.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(80, "\n            ");

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "col-sm-3");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "form-check");
        builder.OpenElement(85, "input");
        builder.AddAttribute(86, "class", "form-check-input");
        builder.AddAttribute(87, "id", "mt-empty-only");
        builder.AddAttribute(88, "type", "checkbox");
        // The checkbox is bound through checked rather than value. The bool overloads of
        // FormatValue and CreateBinder convert in both directions, and the SetUpdatesAttributeName
        // call below names checked as the attribute kept in step.
        builder.AddAttribute(89, "checked", BindConverter.FormatValue(_emptyOnly));
        builder.AddAttribute(90, "onchange", EventCallback.Factory.CreateBinder(this, value => _emptyOnly = value, _emptyOnly));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n                    ");
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "form-check-label");
        builder.AddAttribute(94, "for", "mt-empty-only");
        builder.AddAttribute(95, "title", L("Require zero characters and zero vault items", "Chỉ chọn tài khoản không có nhân vật và rương trống"));
        builder.AddContent(96, L("Empty accounts only", "Chỉ tài khoản trống"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(97, "\n            ");

        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "col-sm-6 d-flex gap-2");
        builder.OpenElement(100, "button");
        builder.AddAttribute(101, "type", "button");
        builder.AddAttribute(102, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(103, "id", "mt-inactive-preview");
        // Passing a bool to disabled makes Blazor add the attribute when it is true and omit it
        // when it is false.
        builder.AddAttribute(104, "disabled", _isBusy);
        builder.AddAttribute(105, "title", L("Scan matching accounts without deleting anything", "Quét tài khoản phù hợp mà không xóa gì"));
        // EventCallback.Factory.Create ties the handler to this component, so Blazor re-renders
        // the page when the async handler yields and again when it completes.
        builder.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviewInactiveAsync));
        builder.AddContent(107, L("Preview dry-run", "Xem trước"));
        builder.CloseElement();
        builder.AddMarkupContent(108, "\n                ");
        builder.OpenElement(109, "button");
        builder.AddAttribute(110, "type", "button");
        builder.AddAttribute(111, "class", "btn btn-sm btn-danger");
        builder.AddAttribute(112, "id", "mt-inactive-apply");
        // Enabled only after a preview or reload has left at least one row; the initial empty
        // array keeps it disabled on first load.
        builder.AddAttribute(113, "disabled", _isBusy || _inactiveCandidates.Count == 0);
        builder.AddAttribute(114, "title", L("Delete all previewed inactive accounts (audited)", "Xóa các tài khoản đã xem trước (có ghi kiểm toán)"));
        builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PurgeInactiveAsync));
        // The count is for display only and comes from the last preview or reload; the purge call
        // itself never reads this list.
        builder.AddContent(116, L($"Apply purge ({_inactiveCandidates.Count})", $"Xóa ({_inactiveCandidates.Count})"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Nothing renders below the buttons until the first successful preview.
        if (_inactivePreviewed)
        {
            // An empty result produces a short note instead of a table with only headers.
            if (_inactiveCandidates.Count == 0)
            {
                builder.OpenElement(117, "p");
                builder.AddAttribute(118, "class", "mb-0 text-muted small");
                builder.AddAttribute(119, "id", "mt-inactive-none");
                builder.AddContent(120, L("No inactive accounts match the current threshold.", "Không có tài khoản nào khớp điều kiện."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "table-responsive");
                builder.OpenElement(123, "table");
                builder.AddAttribute(124, "class", "table table-sm table-striped mb-0");
                builder.AddAttribute(125, "id", "mt-inactive-table");
                builder.OpenElement(126, "thead");
                builder.OpenElement(127, "tr");
                builder.OpenElement(128, "th");
                builder.AddContent(129, L("Login", "Tài khoản"));
                builder.CloseElement();
                builder.AddMarkupContent(130, "\n                                ");
                builder.OpenElement(131, "th");
                builder.AddContent(132, L("Registered (Sydney)", "Đăng ký (Giờ Sydney)"));
                builder.CloseElement();
                builder.AddMarkupContent(133, "\n                                ");
                builder.OpenElement(134, "th");
                builder.AddContent(135, L("Characters", "Nhân vật"));
                builder.CloseElement();
                builder.AddMarkupContent(136, "\n                                ");
                builder.OpenElement(137, "th");
                builder.AddContent(138, L("Vault items", "Đồ trong rương"));
                builder.CloseElement();
                builder.AddMarkupContent(139, "\n                                ");
                builder.OpenElement(140, "th");
                builder.AddContent(141, L("Coins", "Xu"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(142, "\n                        ");
                builder.OpenElement(143, "tbody");
                // No SetKey call is made, so the diff pairs rows by position; after a reload, the
                // remaining rows are patched in place.
                foreach (var candidate in _inactiveCandidates)
                {
                    builder.OpenElement(144, "tr");
                    builder.OpenElement(145, "td");
                    builder.AddContent(146, candidate.LoginName);
                    builder.CloseElement();
                    builder.AddMarkupContent(147, "\n                                    ");
                    builder.OpenElement(148, "td");
                    // Relabels the stored value as UTC with SpecifyKind, which does not shift the
                    // time, because ConvertTimeFromUtc rejects a Local kind. It then converts the
                    // value into SydneyZone and formats it with the invariant culture as
                    // yyyy-MM-dd HH:mm, so a 2:05 pm local time shows as 14:05.
                    builder.AddContent(149, SydneyTime(candidate.RegistrationDateUtc));
                    builder.CloseElement();
                    builder.AddMarkupContent(150, "\n                                    ");
                    builder.OpenElement(151, "td");
                    // Values that are not strings go through the object overload of AddContent and
                    // appear as their ToString text.
                    builder.AddContent(152, candidate.CharacterCount);
                    builder.CloseElement();
                    builder.AddMarkupContent(153, "\n                                    ");
                    builder.OpenElement(154, "td");
                    builder.AddContent(155, candidate.VaultItemCount);
                    builder.CloseElement();
                    builder.AddMarkupContent(156, "\n                                    ");
                    builder.OpenElement(157, "td");
                    builder.AddContent(158, candidate.TotalCoins);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // These three calls close the tbody, the table and the table-responsive wrapper,
                // in that order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes the card-body div and the section. They sit after the conditional block, so they
        // run whichever branch rendered.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(159, "\n\n");

        // Workflow 2 card
        builder.OpenElement(160, "section");
        builder.AddAttribute(161, "class", "card mb-3");
        builder.AddAttribute(162, "id", "mt-dupe-card");
        builder.OpenElement(163, "div");
        builder.AddAttribute(164, "class", "card-body");
        builder.OpenElement(165, "h2");
        builder.AddAttribute(166, "class", "h5");
        builder.AddContent(167, L("2. Duplicate item serial / GUID check", "2. Kiểm tra vật phẩm trùng mã GUID"));
        builder.CloseElement();
        builder.AddMarkupContent(168, "\n        ");
        builder.OpenElement(169, "div");
        builder.AddAttribute(170, "class", "d-flex gap-2 mb-2");
        builder.OpenElement(171, "button");
        builder.AddAttribute(172, "type", "button");
        builder.AddAttribute(173, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(174, "id", "mt-dupe-preview");
        // Like every preview button, this one is disabled only while an operation is running, so a
        // preview can be repeated at any time.
        builder.AddAttribute(175, "disabled", _isBusy);
        builder.AddAttribute(176, "title", L("Scan vaults and character inventories for identical item GUIDs", "Quét rương và túi đồ để tìm mã GUID vật phẩm bị trùng"));
        builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviewDuplicatesAsync));
        builder.AddContent(178, L("Preview dry-run", "Xem trước"));
        builder.CloseElement();
        builder.AddMarkupContent(179, "\n            ");
        builder.OpenElement(180, "button");
        builder.AddAttribute(181, "type", "button");
        builder.AddAttribute(182, "class", "btn btn-sm btn-warning");
        builder.AddAttribute(183, "id", "mt-dupe-apply");
        // Enabled only when the last preview or reload returned at least one occurrence.
        builder.AddAttribute(184, "disabled", _isBusy || _duplicateItems.Count == 0);
        builder.AddAttribute(185, "title", L("Keep first copy and remove extra duplicate items (audited)", "Giữ bản đầu tiên và xóa các bản sao trùng (có ghi kiểm toán)"));
        builder.AddAttribute(186, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveDuplicatesAsync));
        // The count is the number of occurrence rows listed, which is not necessarily the number
        // the removal will report.
        builder.AddContent(187, L($"Remove extra copies ({_duplicateItems.Count})", $"Xóa bản trùng ({_duplicateItems.Count})"));
        builder.CloseElement();
        builder.CloseElement();

        // Same three states as the first card: not previewed, previewed with no rows, or previewed
        // with a table.
        if (_dupePreviewed)
        {
            if (_duplicateItems.Count == 0)
            {
                builder.OpenElement(188, "p");
                builder.AddAttribute(189, "class", "mb-0 text-muted small");
                builder.AddAttribute(190, "id", "mt-dupe-none");
                builder.AddContent(191, L("No duplicate item GUIDs detected.", "Không phát hiện vật phẩm nào trùng GUID."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(192, "div");
                builder.AddAttribute(193, "class", "table-responsive");
                builder.OpenElement(194, "table");
                builder.AddAttribute(195, "class", "table table-sm table-striped mb-0");
                builder.AddAttribute(196, "id", "mt-dupe-table");
                builder.OpenElement(197, "thead");
                builder.OpenElement(198, "tr");
                builder.OpenElement(199, "th");
                builder.AddContent(200, L("Item GUID", "Mã GUID"));
                builder.CloseElement();
                builder.AddMarkupContent(201, "\n                                ");
                builder.OpenElement(202, "th");
                builder.AddContent(203, L("Account", "Tài khoản"));
                builder.CloseElement();
                builder.AddMarkupContent(204, "\n                                ");
                builder.OpenElement(205, "th");
                builder.AddContent(206, L("Location", "Vị trí"));
                builder.CloseElement();
                builder.AddMarkupContent(207, "\n                                ");
                builder.OpenElement(208, "th");
                builder.AddContent(209, L("Item", "Vật phẩm"));
                builder.CloseElement();
                builder.AddMarkupContent(210, "\n                                ");
                builder.OpenElement(211, "th");
                builder.AddContent(212, L("Slot", "Ô"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(213, "\n                        ");
                builder.OpenElement(214, "tbody");
                // One row per listed occurrence, matched by position on re-render because no key
                // is set.
                foreach (var occurrence in _duplicateItems)
                {
                    builder.OpenElement(215, "tr");
                    builder.OpenElement(216, "td");
                    builder.AddAttribute(217, "class", "small");
                    builder.AddContent(218, occurrence.ItemId.ToString("N"));
                    builder.CloseElement();
                    builder.AddMarkupContent(219, "\n                                    ");
                    builder.OpenElement(220, "td");
                    builder.AddContent(221, occurrence.AccountLogin);
                    builder.CloseElement();
                    builder.AddMarkupContent(222, "\n                                    ");
                    builder.OpenElement(223, "td");
                    builder.AddContent(224, occurrence.LocationLabel);
                    builder.CloseElement();
                    builder.AddMarkupContent(225, "\n                                    ");
                    builder.OpenElement(226, "td");
                    builder.AddContent(227, occurrence.ItemSummary);
                    builder.CloseElement();
                    builder.AddMarkupContent(228, "\n                                    ");
                    builder.OpenElement(229, "td");
                    builder.AddContent(230, occurrence.Slot);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Closes the tbody, the table and the wrapper; the card's div and section are
                // closed after the if block.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes this card's body div and section whether or not a table was rendered.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(231, "\n\n");

        // Workflow 3 card
        builder.OpenElement(232, "section");
        builder.AddAttribute(233, "class", "card");
        builder.AddAttribute(234, "id", "mt-exp-card");
        builder.OpenElement(235, "div");
        builder.AddAttribute(236, "class", "card-body");
        builder.OpenElement(237, "h2");
        builder.AddAttribute(238, "class", "h5");
        builder.AddContent(239, L("3. Character experience fixer", "3. Sửa lỗi kinh nghiệm nhân vật"));
        builder.CloseElement();
        builder.AddMarkupContent(240, "\n        ");
        builder.OpenElement(241, "div");
        builder.AddAttribute(242, "class", "d-flex gap-2 mb-2");
        builder.OpenElement(243, "button");
        builder.AddAttribute(244, "type", "button");
        builder.AddAttribute(245, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(246, "id", "mt-exp-preview");
        builder.AddAttribute(247, "disabled", _isBusy);
        builder.AddAttribute(248, "title", L("Find characters whose XP falls outside their level range", "Tìm nhân vật có điểm kinh nghiệm lệch khỏi khoảng của cấp hiện tại"));
        builder.AddAttribute(249, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviewExpAsync));
        builder.AddContent(250, L("Preview dry-run", "Xem trước"));
        builder.CloseElement();
        builder.AddMarkupContent(251, "\n            ");
        builder.OpenElement(252, "button");
        builder.AddAttribute(253, "type", "button");
        builder.AddAttribute(254, "class", "btn btn-sm btn-success");
        builder.AddAttribute(255, "id", "mt-exp-apply");
        // Enabled only when the last preview or reload returned at least one issue.
        builder.AddAttribute(256, "disabled", _isBusy || _expIssues.Count == 0);
        builder.AddAttribute(257, "title", L("Clamp mismatched experience into valid level bounds (audited)", "Chỉnh lại kinh nghiệm về đúng khoảng cấp (có ghi kiểm toán)"));
        builder.AddAttribute(258, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, FixExpAsync));
        builder.AddContent(259, L($"Apply fix ({_expIssues.Count})", $"Áp dụng sửa ({_expIssues.Count})"));
        builder.CloseElement();
        builder.CloseElement();

        // Same three states as the other cards, driven by _expPreviewed and the issue count.
        if (_expPreviewed)
        {
            if (_expIssues.Count == 0)
            {
                builder.OpenElement(260, "p");
                builder.AddAttribute(261, "class", "mb-0 text-muted small");
                builder.AddAttribute(262, "id", "mt-exp-none");
                builder.AddContent(263, L("All characters have consistent experience values.", "Tất cả nhân vật đều có điểm kinh nghiệm hợp lệ."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(264, "div");
                builder.AddAttribute(265, "class", "table-responsive");
                builder.OpenElement(266, "table");
                builder.AddAttribute(267, "class", "table table-sm table-striped mb-0");
                builder.AddAttribute(268, "id", "mt-exp-table");
                builder.OpenElement(269, "thead");
                builder.OpenElement(270, "tr");
                builder.OpenElement(271, "th");
                builder.AddContent(272, L("Account", "Tài khoản"));
                builder.CloseElement();
                builder.AddMarkupContent(273, "\n                                ");
                builder.OpenElement(274, "th");
                builder.AddContent(275, L("Character", "Nhân vật"));
                builder.CloseElement();
                builder.AddMarkupContent(276, "\n                                ");
                builder.OpenElement(277, "th");
                builder.AddContent(278, L("Level", "Cấp"));
                builder.CloseElement();
                builder.AddMarkupContent(279, "\n                                ");
                builder.OpenElement(280, "th");
                builder.AddContent(281, L("Current XP", "XP hiện tại"));
                builder.CloseElement();
                builder.AddMarkupContent(282, "\n                                ");
                builder.OpenElement(283, "th");
                builder.AddContent(284, L("Fixed XP", "XP sau sửa"));
                builder.CloseElement();
                builder.AddMarkupContent(285, "\n                                ");
                builder.OpenElement(286, "th");
                builder.AddContent(287, L("Reason", "Nguyên nhân"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(288, "\n                        ");
                builder.OpenElement(289, "tbody");
                // Each issue shows the stored experience next to the value the preview reports as
                // the fix, together with the reason.
                foreach (var issue in _expIssues)
                {
                    builder.OpenElement(290, "tr");
                    builder.OpenElement(291, "td");
                    builder.AddContent(292, issue.AccountLogin);
                    builder.CloseElement();
                    builder.AddMarkupContent(293, "\n                                    ");
                    builder.OpenElement(294, "td");
                    builder.AddContent(295, issue.CharacterName);
                    builder.CloseElement();
                    builder.AddMarkupContent(296, "\n                                    ");
                    builder.OpenElement(297, "td");
                    builder.AddContent(298, issue.Level);
                    builder.CloseElement();
                    builder.AddMarkupContent(299, "\n                                    ");
                    builder.OpenElement(300, "td");
                    builder.AddContent(301, issue.CurrentExperience);
                    builder.CloseElement();
                    builder.AddMarkupContent(302, "\n                                    ");
                    builder.OpenElement(303, "td");
                    // Display only: FixExpAsync does not send this value back, it just calls
                    // FixExperienceIssuesAsync.
                    builder.AddContent(304, issue.FixedExperience);
                    builder.CloseElement();
                    builder.AddMarkupContent(305, "\n                                    ");
                    builder.OpenElement(306, "td");
                    builder.AddContent(307, issue.Reason);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Closes the tbody, the table and the table-responsive wrapper.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes the last card's body div and section, which ends the page's markup.
        builder.CloseElement();
        builder.CloseElement();
    }
}
