/*
 * Runs the admin page for the bug-report plug-in. It shows player bug reports and grouped
 * automatic error reports, and lets an administrator set statuses, reply, mark duplicates, forward
 * reports and edit the limits for automatic reports. LoadAsync reads the stored plug-in
 * configuration, then takes both lists from the plug-in instance that PlugIn() resolves. Each
 * action that reaches the plug-in calls LoadAsync afterwards, so the lists show its result. Text
 * typed for a report is kept in dictionaries keyed by report id, and visible strings are picked
 * from the current UI culture.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.BugReports;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
namespace RENVOLOR.Web.AdminPanel.Pages;
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/bug-reports")]
public partial class BugReports : ComponentBase
{
    /// <summary>
    /// Reply text typed for each report id. LoadAsync seeds it with empty entries, and successful
    /// replies clear it.
    /// </summary>
    private readonly Dictionary<string, string> _replies = new();

    /// <summary>
    /// Id of the repeated report, typed for each report id. SetStatusAsync passes it along for
    /// every status change.
    /// </summary>
    private readonly Dictionary<string, string> _duplicateOf = new();

    private List<BugReport> _reports = new();

    private BugReportsConfiguration _configuration = new();

    private bool _isLoading = true;

    /// <summary>
    /// Accepts "all", "open" (New or Confirmed), or a BugReportStatus name; any other value shows
    /// every report.
    /// </summary>
    private string _filter = "open";

    /// <summary>
    /// Shows an amount only when rewards are enabled and the amount is above zero: 50 with coin
    /// type X gives "50 X", while 0 gives "none".
    /// </summary>
    private string RewardText => _configuration.RewardConfirmedBugs && _configuration.RewardAmount > 0
        ? $"{_configuration.RewardAmount} {_configuration.RewardCoinType}"
        : L("none", "không");

    [Inject]
    private AdminPolicyGuard PolicyGuard { get; set; } = default!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = default!;

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    [Inject]
    private IServerProvider ServerProvider { get; set; } = default!;

    [Inject]
    private IToastService ToastService { get; set; } = default!;

    [Inject]
    private ILogger<BugReports> Logger { get; set; } = default!;

    protected override Task OnInitializedAsync() => this.LoadAsync();

    /// <summary>
    /// Returns Vietnamese only when the UI culture's two-letter code is "vi" (any case); every
    /// other culture gets English.
    /// </summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// Any culture other than vi, de or zh falls back to English.
    /// </summary>
    private static string L4(string en, string vi, string de, string zh)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "vi" => vi,
            "de" => de,
            "zh" => zh,
            _ => en
        };

    /// <summary>
    /// Every status other than Fixed and Ignored counts as open, and the Reopened flag then picks
    /// between "Back after a fix" and "Open".
    /// </summary>
    private static string AutoStatusLabel(AutoErrorGroup group)
        => group.Status switch
        {
            AutoErrorStatus.Fixed => L4("Fixed", "Đã sửa", "Behoben", "已修复"),
            AutoErrorStatus.Ignored => L4("Ignored", "Bỏ qua", "Ignoriert", "已忽略"),
            _ => group.Reopened ? L4("Back after a fix", "Gặp lại sau khi sửa", "Nach Behebung wieder da", "修复后再次出现") : L4("Open", "Đang mở", "Offen", "未处理")
        };

    private static string AutoStatusClass(AutoErrorGroup group)
        => group.Status switch
        {
            AutoErrorStatus.Fixed => "bg-success",
            AutoErrorStatus.Ignored => "bg-secondary",
            _ => group.Reopened ? "bg-danger" : "bg-warning text-dark"
        };

    /// <summary>
    /// Any unlisted status, Duplicate included, falls through to the last arm.
    /// </summary>
    private static string StatusLabel(BugReportStatus status)
        => status switch
        {
            BugReportStatus.New => L("New", "Mới"),
            BugReportStatus.Confirmed => L("Confirmed", "Đã xác nhận"),
            BugReportStatus.NotABug => L("Not a bug", "Không phải lỗi"),
            BugReportStatus.Fixed => L("Fixed", "Đã sửa"),
            _ => L("Duplicate", "Trùng")
        };

    /// <summary>
    /// NotABug, Duplicate and any other status share the grey badge.
    /// </summary>
    private static string StatusClass(BugReportStatus status)
        => status switch
        {
            BugReportStatus.New => "bg-warning text-dark",
            BugReportStatus.Confirmed => "bg-danger",
            BugReportStatus.Fixed => "bg-success",
            _ => "bg-secondary"
        };

    /// <summary>
    /// Unrecognised category strings are shown as Other.
    /// </summary>
    private static string CategoryLabel(string category)
        => category switch
        {
            "display" => L("Display", "Hiển thị"),
            "skill" => L("Skill", "Kỹ năng"),
            "item" => L("Item", "Vật phẩm"),
            "quest" => L("Quest / event", "Nhiệm vụ / sự kiện"),
            "connection" => L("Connection", "Kết nối"),
            "cheating" => L("Suspected cheating", "Nghi gian lận"),
            _ => L("Other", "Khác")
        };

    /// <summary>
    /// Enum.TryParse also accepts numeric strings, so a filter such as "1" selects by the enum's
    /// underlying value.
    /// </summary>
    private IEnumerable<BugReport> Shown()
        => this._filter switch
        {
            "all" => this._reports,
            "open" => this._reports.Where(r => r.Status is BugReportStatus.New or BugReportStatus.Confirmed),
            var filter when Enum.TryParse(filter, out BugReportStatus status)
                => this._reports.Where(r => r.Status == status),
            _ => this._reports
        };

    private string _tab = "players";

    private List<AutoErrorGroup> _autoGroups = new();

    private string _autoFilter = "open";

    /// <summary>
    /// "open" matches only the Open status; a reopened group still has status Open, so it stays in
    /// this view.
    /// </summary>
    private IEnumerable<AutoErrorGroup> AutoShown()
        => this._autoFilter switch
        {
            "all" => this._autoGroups,
            "open" => this._autoGroups.Where(g => g.Status == AutoErrorStatus.Open),
            var f when Enum.TryParse(f, out AutoErrorStatus status) => this._autoGroups.Where(g => g.Status == status),
            _ => this._autoGroups
        };

    /// <summary>
    /// Only servers that implement IGameServerContextProvider contribute a context.
    /// </summary>
    private IEnumerable<IGameContext> Contexts()
        => this.ServerProvider.Servers.OfType<IGameServerContextProvider>().Select(s => s.Context);

    /// <summary>
    /// Resolved again on every call: the first context whose BugReportsPlugIn.Get result is
    /// non-null wins. With no such context, a new instance carrying the loaded configuration is
    /// returned.
    /// </summary>
    private BugReportsPlugIn PlugIn()
        => this.Contexts().Select(BugReportsPlugIn.Get).FirstOrDefault(p => p is not null)
            ?? new BugReportsPlugIn { Configuration = this._configuration };

    /// <summary>
    /// Active flag of the stored plug-in configuration, set by LoadAsync.
    /// </summary>
    private bool _active;

    /// <summary>
    /// True when DeveloperHub.Url is non-empty or the configured webhook passes
    /// BugReportForwarder.IsDiscordWebhook.
    /// </summary>
    private bool _canForward;

    private async Task LoadAsync()
    {
        // Set before reading so the page can show a loading state; the finally block clears it
        // even when reading fails.
        this._isLoading = true;
        try
        {
            (_, this._active, BugReportsConfiguration? stored)
                = await PlugInSettings.ReadStoredAsync<BugReportsConfiguration>(
                    this.PersistenceContextProvider, typeof(BugReportsPlugIn), default).ConfigureAwait(true);
            // When nothing is stored, default settings are used for the page.
            this._configuration = stored ?? new BugReportsConfiguration();
            this._canForward = DeveloperHub.Url.Length > 0
                || BugReportForwarder.IsDiscordWebhook(this._configuration.DeveloperWebhookUrl);
            // The automatic error reports.
            this._autoOn = this._configuration.AutomaticReports;
            this._autoCapAccount = this._configuration.AutomaticDailyLimitPerAccount;
            this._autoCapServer = this._configuration.AutomaticDailyLimitPerServer;
            // Each of these two lines calls PlugIn() separately, so each resolves the instance
            // anew.
            this._reports = this.PlugIn().All();
            this._autoGroups = this.PlugIn().AutoGroups();
            foreach (BugReport report in this._reports)
            {
                // TryAdd keeps text already typed for a report that survives the reload.
                this._replies.TryAdd(report.Id, string.Empty);
                this._duplicateOf.TryAdd(report.Id, string.Empty);
            }
        }
        catch (Exception exception)
        {
            // On failure, both lists keep the values from the previous successful load.
            this.Logger.LogError(exception, "The bug reports couldn't be read.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            this._isLoading = false;
        }
    }

    private async Task SetStatusAsync(string id, BugReportStatus status)
    {
        // Materialised once, so the emptiness check and the plug-in call see the same servers.
        List<IGameContext> contexts = this.Contexts().ToList();
        // With no running server the method returns here and skips the reload.
        if (contexts.Count == 0)
        {
            this.ToastService.ShowError(L("No game server is running.", "Không có máy chủ game nào đang chạy."));
            return;
        }
        // The typed duplicate id, possibly empty, is sent with every status; the plug-in decides
        // whether it matters.
        string? duplicateOf = this._duplicateOf.TryGetValue(id, out string? typed) ? typed : null;
        bool done = await this.PlugIn().SetStatusAsync(contexts, id, status, duplicateOf).ConfigureAwait(true);
        if (done)
        {
            this.ToastService.ShowSuccess(L($"{id}: {StatusLabel(status)}.", $"{id}: {StatusLabel(status)}."));
        }
        else
        {
            // A false result for Duplicate is reported as a missing duplicate id; for other
            // statuses as an unknown report.
            this.ToastService.ShowError(status == BugReportStatus.Duplicate
                ? L("Write the id of the report it repeats (e.g. B3).", "Ghi mã báo lỗi bị trùng (vd. B3).")
                : L("The report wasn't found.", "Không tìm thấy báo lỗi."));
        }
        await this.LoadAsync().ConfigureAwait(true);
    }

    private async Task ReplyAsync(string id)
    {
        string text = this._replies.TryGetValue(id, out string? typed) ? typed : string.Empty;
        List<IGameContext> contexts = this.Contexts().ToList();
        // Blank text or no running server returns silently, without a toast or a reload.
        if (string.IsNullOrWhiteSpace(text) || contexts.Count == 0)
        {
            return;
        }
        if (await this.PlugIn().ReplyAsync(contexts, id, text).ConfigureAwait(true))
        {
            // Cleared only on success, so text for a failed reply stays in the box.
            this._replies[id] = string.Empty;
            this.ToastService.ShowSuccess(L("Answered: the player sees it in the game.", "Đã trả lời: người chơi thấy trong game."));
        }
        await this.LoadAsync().ConfigureAwait(true);
    }

    private async Task SetAutoStatusAsync(string id, AutoErrorStatus status)
    {
        // A false result shows no toast, but the reload still runs.
        if (this.PlugIn().SetAutoStatus(id, status))
        {
            // A throwaway group is built only to reuse the label. Reopened defaults to false, so
            // Open reads "Open".
            this.ToastService.ShowSuccess($"{id}: {AutoStatusLabel(new AutoErrorGroup { Status = status })}.");
        }
        await this.LoadAsync().ConfigureAwait(true);
    }

    private async Task ForwardAutoAsync(string id)
    {
        // The administrator policy is checked again when the action runs; an unauthorized call
        // returns without a reload.
        if (!await this.PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator").ConfigureAwait(true))
        {
            return;
        }
        (bool queued, string? error) = this.PlugIn().ForwardAuto(id);
        if (queued)
        {
            this.ToastService.ShowSuccess(L4(
                "It goes to the RENVOLOR developer with this server's weekly report.",
                "Lỗi sẽ gửi tới nhà phát triển RENVOLOR cùng báo cáo hằng tuần của server.",
                "Er geht mit dem Wochenbericht dieses Servers an den RENVOLOR-Entwickler.",
                "它将随本服务器的周报发给 RENVOLOR 开发者。"));
        }
        else
        {
            // A null error shows an empty error toast.
            this.ToastService.ShowError(error ?? string.Empty);
        }
        await this.LoadAsync().ConfigureAwait(true);
    }

    private bool _autoOn = true;

    /// <summary>
    /// Placeholder until LoadAsync copies the stored per-account daily limit.
    /// </summary>
    private int _autoCapAccount = 20;

    /// <summary>
    /// Placeholder until LoadAsync copies the stored per-server daily limit.
    /// </summary>
    private int _autoCapServer = 1000;

    private bool _saving;

    private async Task SaveAutoSettingsAsync()
    {
        this._saving = true;
        try
        {
            (_, _, BugReportsConfiguration? stored) = await PlugInSettings.ReadStoredAsync<BugReportsConfiguration>(this.PersistenceContextProvider, typeof(BugReportsPlugIn), default).ConfigureAwait(true);
            BugReportsConfiguration configuration = stored ?? new BugReportsConfiguration();
            configuration.AutomaticReports = this._autoOn;
            // Negative limits are clamped: -5 becomes 0.
            configuration.AutomaticDailyLimitPerAccount = Math.Max(0, this._autoCapAccount);
            configuration.AutomaticDailyLimitPerServer = Math.Max(0, this._autoCapServer);
            // The envelope serialises the configuration into the JSON string that
            // ReplaceFromPanelAsync takes.
            PlugInConfiguration envelope = new();
            envelope.SetConfiguration(configuration);
            string json = envelope.CustomConfiguration ?? "{}";
            Guid guid = typeof(BugReportsPlugIn).GUID;
            // The first call passes false with no token and returns a preview. When the preview
            // carries a confirmationToken, a second call passes true with that token.
            JsonObject preview = await this.PluginOperations.ReplaceFromPanelAsync(guid, configuration, json, false, null, default).ConfigureAwait(true);
            string? confirmation = preview["confirmationToken"]?.GetValue<string>();
            if (confirmation is not null)
            {
                await this.PluginOperations.ReplaceFromPanelAsync(guid, configuration, json, true, confirmation, default).ConfigureAwait(true);
            }
            // Shown whether or not the second, confirming call was made.
            this.ToastService.ShowSuccess(L4("Saved.", "Đã lưu.", "Gespeichert.", "已保存。"));
        }
        catch (Exception exception)
        {
            this.Logger.LogError(exception, "The automatic error report settings couldn't be saved.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            this._saving = false;
        }
        // Runs after the finally block, so the page reloads even when saving failed.
        await this.LoadAsync().ConfigureAwait(true);
    }

    private async Task ForwardAsync(string id)
    {
        (bool queued, string? error) = await this.PlugIn().ForwardAsync(id, LicensedPlayerLimit.Licensee).ConfigureAwait(true);
        // A queued result is announced as going out with the server's weekly report; otherwise the
        // plug-in's error text is shown.
        if (queued)
        {
            this.ToastService.ShowSuccess(L("It goes to the RENVOLOR developer with this server's weekly report.", "Báo lỗi sẽ gửi tới nhà phát triển RENVOLOR cùng báo cáo hằng tuần của server."));
        }
        else
        {
            this.ToastService.ShowError(L($"Not queued: {error}", $"Chưa xếp vào hàng gửi: {error}"));
        }
        await this.LoadAsync().ConfigureAwait(true);
    }
}
