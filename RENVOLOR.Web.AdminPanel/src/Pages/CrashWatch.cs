/*
 * Renders an admin page that lists recorded game-server crash incidents and edits the auto-restart
 * part of the maintenance settings, all read from and written to the directory holding the host
 * settings file. Refresh is the single reload path: it loads settings and incidents from that
 * directory, recounts unread incidents and rebuilds the banner text. It runs on initialization,
 * after each save or acknowledgement, and from the Refresh button. The render methods only read
 * the page's fields, while the bound inputs write into the _settings copy until SaveSettingsAsync
 * persists it. Both write actions first pass the administrator policy check, and every visible
 * string goes through L so the English/Vietnamese toggle takes effect on the next render.
 */
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Blazor Server page for monitoring recent game-server crashes, Sydney timestamps, exit codes,
/// and managing the auto-restart policy.
/// </summary>
[Authorize]
[Route("/crash-watch")]
public class CrashWatch : ComponentBase
{
    /// <summary>
    /// Policy name passed to AdminPolicyGuard. The page's [Authorize] attribute names no policy, so
    /// this stricter check is applied per write action instead of at page entry.
    /// </summary>
    private const string AdministratorPolicy = "RENVOLOR.Administrator";

    [Inject] private IHostSettingsService HostSettingsService { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private AdminPolicyGuard PolicyGuard { get; set; } = null!;

    /// <summary>
    /// Editable copy bound to the policy inputs. It is replaced wholesale on each Refresh, so
    /// unsaved edits are lost whenever Refresh runs.
    /// </summary>
    private MaintenanceSettings _settings = new();
    private IReadOnlyList<CrashIncident> _incidents = [];
    private int _unacknowledgedCount;
    private string _latestSummary = string.Empty;
    /// <summary>
    /// Holds only a newly typed webhook. The saved URL is never put into the input, and an empty
    /// value here means keep the current one.
    /// </summary>
    private string _newWebhookUrl = string.Empty;
    /// <summary>
    /// Drives the webhook placeholder text and is recomputed from the loaded settings on every
    /// Refresh.
    /// </summary>
    private bool _hasExistingWebhook;
    private bool _isVi;

    protected override void OnInitialized()
    {
        // The two-letter name of a culture such as vi-VN is vi, so any Vietnamese UI culture
        // starts the page in Vietnamese. The header buttons can switch it afterwards for this
        // component only.
        _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
        Refresh();
    }

    /// <summary>
    /// Recomputed on every access from the settings file path, e.g. /data/host/settings.json gives
    /// /data/host. When GetDirectoryName returns null, such as for a root path, the application
    /// base directory is used. Settings and incident records share this directory.
    /// </summary>
    private string SaveDir => Path.GetDirectoryName(HostSettingsService.SettingsFilePath)
        ?? AppContext.BaseDirectory;

    /// <summary>
    /// Returns true only when the guard accepts the administrator policy. Otherwise it shows a
    /// localized error toast and returns false, so callers return early without changing anything.
    /// </summary>
    private async Task<bool> EnsureAdministratorAsync()
    {
        if (await PolicyGuard.IsAuthorizedAsync(AdministratorPolicy))
        {
            return true;
        }

        ToastService.ShowError(L("The operation is not allowed for this caller.",
            "Bạn không có quyền thực hiện thao tác này."));
        return false;
    }

    /// <summary>
    /// Picks the language at call time, so strings built during render follow the current toggle.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Only the banner summary is cached text; everything else calls L during render. The event
    /// callback re-renders the component after this returns, and nothing is reloaded from disk.
    /// </summary>
    private void SetLanguage(bool vi)
    {
        _isVi = vi;
        UpdateBannerSummary();
    }

    private void Refresh()
    {
        // Reads settings from disk each time, so a change saved elsewhere shows up on the next
        // Refresh.
        var loaded = MaintenanceSettings.Load(SaveDir);
        _hasExistingWebhook = !string.IsNullOrWhiteSpace(loaded.CrashDiscordWebhookUrl);
        // Copies each field from the loaded settings into a fresh instance. Because Save writes
        // this object, any settings property not copied here would be saved with the value new
        // MaintenanceSettings() gives it, not the stored one.
        _settings = new MaintenanceSettings
        {
            MaxLogDays = loaded.MaxLogDays,
            MaxLogTotalMb = loaded.MaxLogTotalMb,
            MaxLogFileMb = loaded.MaxLogFileMb,
            DbLogRetentionDays = loaded.DbLogRetentionDays,
            AutoBackupEnabled = loaded.AutoBackupEnabled,
            AutoBackupHourSydney = loaded.AutoBackupHourSydney,
            BackupKeepDaily = loaded.BackupKeepDaily,
            BackupKeepWeekly = loaded.BackupKeepWeekly,
            BackupKeepMonthly = loaded.BackupKeepMonthly,
            VacuumIntervalHours = loaded.VacuumIntervalHours,
            LowDiskWarningMb = loaded.LowDiskWarningMb,
            AutoRestartOnCrash = loaded.AutoRestartOnCrash,
            MaxCrashRestartsPerHour = loaded.MaxCrashRestartsPerHour,
            CrashRestartDelaySeconds = loaded.CrashRestartDelaySeconds,
            CrashDiscordWebhookUrl = loaded.CrashDiscordWebhookUrl
        };

        // Incidents are read from the same directory as the settings.
        _incidents = CrashWatchStore.ListIncidents(SaveDir);
        // This count decides whether the red alert is rendered and supplies the number on its
        // acknowledge button.
        _unacknowledgedCount = _incidents.Count(i => !i.Acknowledged);
        UpdateBannerSummary();
    }

    private void UpdateBannerSummary()
    {
        // Takes the first unread incident in the order ListIncidents returns. With none unread the
        // summary is empty, and the alert is not rendered anyway because the count is zero. The
        // text is the Sydney timestamp, an em dash, then the summary in the current language.
        var latest = _incidents.FirstOrDefault(i => !i.Acknowledged);
        _latestSummary = latest is null
            ? string.Empty
            : latest.OccurredAtSydney + " — " + (_isVi ? latest.SummaryVi : latest.SummaryEn);
    }

    private async Task AcknowledgeAllAsync()
    {
        if (!await EnsureAdministratorAsync())
        {
            return;
        }

        // Marks the stored incidents read, then Refresh reloads them so the alert disappears and
        // the Status column updates.
        CrashWatchStore.AcknowledgeAll(SaveDir);
        Refresh();
        // The success toast appears only after the store update and the reload have both returned.
        ToastService.ShowSuccess(L("Crash watch notices acknowledged.", "Đã xác nhận cảnh báo sự cố."));
    }

    private async Task SaveSettingsAsync()
    {
        if (!await EnsureAdministratorAsync())
        {
            return;
        }

        if (!string.IsNullOrWhiteSpace(_newWebhookUrl))
        {
            _settings.CrashDiscordWebhookUrl = _newWebhookUrl.Trim();
        }

        // Persists every field of _settings, including values from other maintenance sections that
        // this page only carried through from Refresh.
        MaintenanceSettings.Save(SaveDir, _settings);
        // Clears the password box after saving. Refresh then shows the saved-webhook placeholder
        // if a webhook is now present.
        _newWebhookUrl = string.Empty;
        Refresh();
        ToastService.ShowSuccess(L("Crash watch policy saved.", "Đã lưu chính sách Giám sát sự cố."));
    }

    /// <summary>
    /// Sequence numbers are fixed per call site and increase down the page: the policy card ends at
    /// 142, the separator uses 143 and the incidents card starts at 144. This lets the renderer's
    /// diff match elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, L("Crash Watch & Auto-Restart", "Giám Sát Sự Cố & Tự Khởi Động"))));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        RenderHeader(builder);

        // The alert section is skipped entirely when no incident is unread.
        if (_unacknowledgedCount > 0)
        {
            RenderCrashAlert(builder);
        }

        RenderPolicyCard(builder);
        builder.AddMarkupContent(143, "\n\n");
        RenderIncidentsCard(builder);
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // Header row holding the title, the help popover and the language toggle, laid out with
        // flex wrapping.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(8, "h3");
        builder.AddAttribute(9, "class", "mb-0");
        builder.AddContent(10, L("Crash Watch & Auto-Restart", "Giám Sát Sự Cố & Tự Khởi Động"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");

        // Help popover built from a resource string plus a localized bullet list passed as child
        // content.
        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextCrashWatch);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(15, "ul");
            help.AddAttribute(16, "class", "mb-0 mt-1");
            help.OpenElement(17, "li");
            help.AddContent(18, L(
                "When RENVOLOR runs via /control (Start RENVOLOR), any unexpected exit of the game server process is recorded with its Sydney timestamp, exit code, and trailing server.log lines.",
                "Khi chạy RENVOLOR qua /control (Start RENVOLOR), mọi lần máy chủ game thoát bất thường sẽ được ghi lại cùng thời gian Sydney, mã thoát và các dòng cuối của server.log."));
            help.CloseElement();
            help.AddMarkupContent(19, "\n        ");
            help.OpenElement(20, "li");
            help.AddContent(21, L(
                "Auto-restart uses escalating backoff up to the hourly restart limit to avoid crash loops, and optionally notifies a Discord webhook URL.",
                "Chế độ tự khởi động lại dùng độ trễ tăng dần theo giới hạn mỗi giờ để tránh vòng lặp lỗi, và có thể gửi cảnh báo qua Discord webhook."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(22, "\n    ");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "btn-group btn-group-sm");
        builder.AddAttribute(25, "role", "group");
        builder.AddAttribute(26, "aria-label", L("Language", "Ngôn ngữ"));

        builder.OpenElement(27, "button");
        builder.AddAttribute(28, "type", "button");
        // The active language button is filled and the other is outlined. Clicking calls
        // SetLanguage, which needs no reload from disk.
        builder.AddAttribute(29, "class", "btn " + (!_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddAttribute(31, "title", Resources.PageHelpHintLanguageEn);
        builder.AddContent(32, "English");
        builder.CloseElement();
        builder.AddMarkupContent(33, "\n        ");

        builder.OpenElement(34, "button");
        builder.AddAttribute(35, "type", "button");
        builder.AddAttribute(36, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddAttribute(38, "title", Resources.PageHelpHintLanguageVi);
        builder.AddMarkupContent(39, "Tiếng Việt");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderCrashAlert(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "alert alert-danger d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.AddAttribute(42, "role", "alert");

        builder.OpenElement(43, "div");
        builder.OpenElement(44, "strong");
        builder.AddContent(45, L("Unexpected server crash detected!", "Phát hiện sự cố sập máy chủ!"));
        builder.CloseElement();
        builder.AddMarkupContent(46, "\n            ");
        builder.OpenElement(47, "span");
        builder.AddAttribute(48, "class", "ms-2");
        builder.AddContent(49, _latestSummary);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(50, "\n        ");

        builder.OpenElement(51, "button");
        builder.AddAttribute(52, "type", "button");
        builder.AddAttribute(53, "class", "btn btn-sm btn-light");
        builder.AddAttribute(54, "title", L("Dismiss unread crash notice alerts.", "Đánh dấu đã xem các cảnh báo sự cố."));
        // The button label ends with the unread count, e.g. Acknowledge Notice (3).
        builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AcknowledgeAllAsync));
        builder.AddContent(56, L("Acknowledge Notice", "Đã Xem Cảnh Báo"));
        builder.AddContent(57, " (");
        builder.AddContent(58, _unacknowledgedCount);
        builder.AddMarkupContent(59, ")\n        ");
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderPolicyCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "card mb-3");

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "card-header fw-semibold");
        builder.AddContent(64, L("Auto-Restart Policy (/control)", "Chính Sách Tự Khởi Động Lại (/control)"));
        builder.CloseElement();
        builder.AddMarkupContent(65, "\n    ");

        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "card-body");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "row g-3 align-items-end");

        // Auto-restart switch
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "col-md-3");
        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "form-check form-switch");
        builder.OpenElement(74, "input");
        builder.AddAttribute(75, "class", "form-check-input");
        builder.AddAttribute(76, "type", "checkbox");
        builder.AddAttribute(77, "id", "cwAutoRestart");
        builder.AddAttribute(78, "title", L("Automatically restart the game server after an unexpected crash.",
            "Tự động khởi động lại máy chủ game khi gặp sự cố đột ngột."));
        // Two-way binding pattern: the current value is formatted into checked, and the onchange
        // binder writes the parsed bool back into _settings. SetUpdatesAttributeName tells the
        // renderer this handler updates checked, so the element's state stays in step. Nothing is
        // persisted until Save.
        builder.AddAttribute(79, "checked", BindConverter.FormatValue(_settings.AutoRestartOnCrash));
        builder.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this,
            value => _settings.AutoRestartOnCrash = value, _settings.AutoRestartOnCrash));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(81, "\n                    ");
        builder.OpenElement(82, "label");
        builder.AddAttribute(83, "class", "form-check-label");
        builder.AddAttribute(84, "for", "cwAutoRestart");
        builder.AddContent(85, L("Auto-Restart on Crash", "Tự Khởi Động Lại"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(86, "\n            ");

        // Hourly restart limit
        builder.OpenElement(87, "div");
        builder.AddAttribute(88, "class", "col-md-2");
        builder.OpenElement(89, "label");
        builder.AddAttribute(90, "class", "form-label mb-1");
        builder.AddAttribute(91, "for", "cwMaxHour");
        builder.AddContent(92, L("Max Restarts / Hour", "Tối Đa / Giờ"));
        builder.CloseElement();
        builder.AddMarkupContent(93, "\n                ");
        builder.OpenElement(94, "input");
        builder.AddAttribute(95, "id", "cwMaxHour");
        builder.AddAttribute(96, "type", "number");
        // min and max are attributes of the browser's number input; the binder itself writes
        // whatever int it parses into MaxCrashRestartsPerHour.
        builder.AddAttribute(97, "min", "1");
        builder.AddAttribute(98, "max", "60");
        builder.AddAttribute(99, "class", "form-control form-control-sm");
        // Invariant culture keeps the number format independent of the UI language.
        builder.AddAttribute(100, "value", BindConverter.FormatValue(_settings.MaxCrashRestartsPerHour, CultureInfo.InvariantCulture));
        builder.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this,
            value => _settings.MaxCrashRestartsPerHour = value, _settings.MaxCrashRestartsPerHour, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(102, "\n            ");

        // Restart delay
        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "col-md-2");
        builder.OpenElement(105, "label");
        builder.AddAttribute(106, "class", "form-label mb-1");
        builder.AddAttribute(107, "for", "cwDelay");
        builder.AddContent(108, L("Delay (sec)", "Độ Trễ (giây)"));
        builder.CloseElement();
        builder.AddMarkupContent(109, "\n                ");
        // Same binding pattern as the hourly limit, here with a browser range of 1 to 300 seconds
        // for CrashRestartDelaySeconds.
        builder.OpenElement(110, "input");
        builder.AddAttribute(111, "id", "cwDelay");
        builder.AddAttribute(112, "type", "number");
        builder.AddAttribute(113, "min", "1");
        builder.AddAttribute(114, "max", "300");
        builder.AddAttribute(115, "class", "form-control form-control-sm");
        builder.AddAttribute(116, "value", BindConverter.FormatValue(_settings.CrashRestartDelaySeconds, CultureInfo.InvariantCulture));
        builder.AddAttribute(117, "onchange", EventCallback.Factory.CreateBinder(this,
            value => _settings.CrashRestartDelaySeconds = value, _settings.CrashRestartDelaySeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(118, "\n            ");

        // Discord webhook
        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "col-md-3");
        builder.OpenElement(121, "label");
        builder.AddAttribute(122, "class", "form-label mb-1");
        builder.AddAttribute(123, "for", "cwDiscord");
        builder.AddContent(124, L("Discord Webhook URL (Optional)", "Discord Webhook (Tùy chọn)"));
        builder.CloseElement();
        builder.AddMarkupContent(125, "\n                ");
        builder.OpenElement(126, "input");
        builder.AddAttribute(127, "id", "cwDiscord");
        // Password type with autocomplete off keeps the typed URL masked. The input binds to
        // _newWebhookUrl, not to the saved URL.
        builder.AddAttribute(128, "type", "password");
        builder.AddAttribute(129, "autocomplete", "off");
        builder.AddAttribute(130, "class", "form-control form-control-sm");
        // When a webhook is already saved, the placeholder says so instead of showing an example
        // URL.
        builder.AddAttribute(131, "placeholder", _hasExistingWebhook
            ? L("(saved — enter to replace)", "(đã lưu — nhập để đổi)")
            : "https://discord.com/api/webhooks/...");
        builder.AddAttribute(132, "value", BindConverter.FormatValue(_newWebhookUrl));
        builder.AddAttribute(133, "onchange", EventCallback.Factory.CreateBinder(this,
            value => _newWebhookUrl = value, _newWebhookUrl));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(134, "\n            ");

        // Save button
        builder.OpenElement(135, "div");
        builder.AddAttribute(136, "class", "col-md-2 text-md-end");
        builder.OpenElement(137, "button");
        builder.AddAttribute(138, "type", "button");
        builder.AddAttribute(139, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(140, "title", L("Save Crash Watch settings.", "Lưu cài đặt Giám sát sự cố."));
        // Runs SaveSettingsAsync, which does the policy check before writing anything.
        builder.AddAttribute(141, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSettingsAsync));
        builder.AddContent(142, L("Save", "Lưu"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderIncidentsCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "card");

        builder.OpenElement(146, "div");
        builder.AddAttribute(147, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(148, "span");
        builder.AddAttribute(149, "class", "fw-semibold");
        builder.AddContent(150, L("Recent Crash Incidents", "Lịch Sử Sự Cố Gần Đây"));
        // This suffix is appended in English for both languages.
        builder.AddContent(151, " (Sydney Time)");
        builder.CloseElement();
        builder.AddMarkupContent(152, "\n        ");
        builder.OpenElement(153, "button");
        builder.AddAttribute(154, "type", "button");
        builder.AddAttribute(155, "class", "btn btn-sm btn-outline-secondary");
        // Refresh is synchronous. The callback re-renders after reloading settings and incidents,
        // which discards any unsaved policy edits.
        builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
        builder.AddAttribute(157, "title", Resources.PageHelpHintRefresh);
        builder.AddContent(158, L("Refresh", "Làm mới"));
        builder.CloseElement();
        builder.CloseElement();

        // An empty incident list shows a muted note instead of the table.
        if (_incidents.Count == 0)
        {
            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "card-body text-muted small");
            builder.AddContent(161, L("No unexpected server crashes recorded.", "Chưa ghi nhận sự cố máy chủ nào."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(162, "div");
            builder.AddAttribute(163, "class", "table-responsive");
            builder.OpenElement(164, "table");
            builder.AddAttribute(165, "class", "table table-sm mb-0");

            builder.OpenElement(166, "thead");
            builder.OpenElement(167, "tr");
            builder.OpenElement(168, "th");
            builder.AddContent(169, L("Time (Sydney)", "Thời Gian (Sydney)"));
            builder.CloseElement();
            builder.AddMarkupContent(170, "\n                        ");
            builder.OpenElement(171, "th");
            builder.AddContent(172, L("Exit Code", "Mã Thoát"));
            builder.CloseElement();
            builder.AddMarkupContent(173, "\n                        ");
            builder.OpenElement(174, "th");
            builder.AddContent(175, L("Auto-Restarted", "Tự Khởi Động"));
            builder.CloseElement();
            builder.AddMarkupContent(176, "\n                        ");
            builder.OpenElement(177, "th");
            builder.AddContent(178, L("Summary", "Chi Tiết"));
            builder.CloseElement();
            builder.AddMarkupContent(179, "\n                        ");
            builder.OpenElement(180, "th");
            builder.AddContent(181, L("Status", "Trạng Thái"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(182, "\n                ");

            builder.OpenElement(183, "tbody");
            // Every row reuses the same sequence numbers from RenderIncidentRow, so rows are
            // matched by position when the list changes.
            foreach (var incident in _incidents)
            {
                RenderIncidentRow(builder, incident);
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Renders one table row with five cells in the header's order: time, exit code, auto-restart,
    /// summary with an optional log tail, and status.
    /// </summary>
    private void RenderIncidentRow(RenderTreeBuilder builder, CrashIncident incident)
    {
        builder.OpenElement(184, "tr");

        builder.OpenElement(185, "td");
        builder.AddContent(186, incident.OccurredAtSydney);
        builder.CloseElement();
        builder.AddMarkupContent(187, "\n                            ");

        builder.OpenElement(188, "td");
        builder.OpenElement(189, "code");
        // The exit code is shown inside a code element exactly as the incident holds it.
        builder.AddContent(190, incident.ExitCode);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(191, "\n                            ");

        builder.OpenElement(192, "td");
        // Shows the delay used for that restart, e.g. Yes (15s) when DelaySeconds is 15; otherwise
        // No.
        builder.AddContent(193, incident.AutoRestarted
            ? $"{L("Yes", "Có")} ({incident.DelaySeconds}s)"
            : L("No", "Không"));
        builder.CloseElement();
        builder.AddMarkupContent(194, "\n                            ");

        builder.OpenElement(195, "td");
        builder.OpenElement(196, "div");
        builder.AddContent(197, _isVi ? incident.SummaryVi : incident.SummaryEn);
        builder.CloseElement();
        // The log tail sits in a collapsed details element and is left out when empty or
        // whitespace. AddContent renders it as text, so log lines are not interpreted as markup.
        if (!string.IsNullOrWhiteSpace(incident.TailExcerpt))
        {
            builder.OpenElement(198, "details");
            builder.AddAttribute(199, "class", "mt-1");
            builder.OpenElement(200, "summary");
            builder.AddAttribute(201, "class", "small text-muted");
            builder.AddContent(202, L("server.log tail", "server.log cuối"));
            builder.CloseElement();
            builder.AddMarkupContent(203, "\n                                        ");
            builder.OpenElement(204, "pre");
            builder.AddAttribute(205, "class", "small bg-dark text-light p-2 rounded mt-1 mb-0");
            builder.AddContent(206, incident.TailExcerpt);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(207, "\n                            ");

        builder.OpenElement(208, "td");
        // Status reflects the stored Acknowledged flag, which the acknowledge button changes
        // through CrashWatchStore.
        builder.AddContent(209, incident.Acknowledged ? L("Read", "Đã xem") : L("Unread", "Chưa xem"));
        builder.CloseElement();

        builder.CloseElement();
    }
}
