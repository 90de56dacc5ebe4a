/*
 * Renders an administrator-only page showing daily economy snapshots, jump anomalies and escrow
 * fee income. It also lets the admin edit anomaly thresholds, save them and capture a new
 * snapshot. After the first render, LoadAsync reads the stored economy and escrow plugin settings,
 * copies the economy settings into an editable _configuration, and loads the snapshot history and
 * the newest escrow fee entries; BuildRenderTree then draws everything from those fields. The Save
 * and Capture buttons call SaveAsync and CaptureNowAsync, which both work on that shared
 * _configuration and set _isSaving while they run. The tree is built by hand with fixed sequence
 * numbers, and three helpers wrap their markup in regions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.Economy;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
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

namespace RENVOLOR.Web.AdminPanel.Pages
{
    /// <summary>
    /// Dashboard for server economic statistics and abnormal activity anomalies.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "RENVOLOR.Administrator")]
    [Route("/economy-dashboard")]
    public class EconomyDashboard : ComponentBase
    {
        /// <summary>
        /// The persistence context provider.
        /// </summary>
        [Inject]
        private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

        /// <summary>
        /// Dispatches plugin configuration updates.
        /// </summary>
        [Inject]
        private PluginWriteOperations PluginOperations { get; set; } = null!;

        /// <summary>
        /// Dispatches economy snapshots and loads reports.
        /// </summary>
        [Inject]
        private EconomyDashboardOperations EconomyOperations { get; set; } = null!;

        /// <summary>
        /// Gets or sets the toast service.
        /// </summary>
        [Inject]
        private IToastService ToastService { get; set; } = null!;

        /// <summary>
        /// Logger.
        /// </summary>
        [Inject]
        private ILogger<EconomyDashboard> Logger { get; set; } = null!;

        /// <summary>
        /// Snapshot history as returned by LoadHistoryAsync. The page treats the last entry as the
        /// most recent, so Latest reads index ^1 and the rates table walks the list in reverse to
        /// put that entry on top. The chart and the anomaly list also read from here.
        /// </summary>
        private IReadOnlyList<EconomyDailySnapshot> _snapshots = Array.Empty<EconomyDailySnapshot>();
        /// <summary>
        /// Up to 20 fee entries taken from the front of the escrow store's fee ledger. The fee
        /// table lists only the first 10 of them, while the per-currency totals cover every loaded
        /// entry.
        /// </summary>
        private IReadOnlyList<EscrowFeeLedgerEntry> _escrowFeeLedger = Array.Empty<EscrowFeeLedgerEntry>();
        /// <summary>
        /// Per-currency fee sums and entry counts built from _escrowFeeLedger, largest sum first.
        /// An empty list switches the escrow card to its "no fees" message.
        /// </summary>
        private IReadOnlyList<(string Currency, long Amount, int Count)> _escrowFeeTotals = Array.Empty<(string Currency, long Amount, int Count)>();
        /// <summary>
        /// Starts true so the first render shows only the loading text, before OnAfterRenderAsync
        /// has fetched anything. LoadAsync clears it in its finally block, even when loading fails.
        /// </summary>
        private bool _isLoading = true;

        /// <inheritdoc />
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Loading runs once, after the first render, so the page appears at once with its
            // loading text instead of waiting for the storage reads.
            if (firstRender)
            {
                await LoadAsync();
                // OnAfterRenderAsync does not trigger another render by itself. Without this call
                // the page would stay on the loading text even though the data has arrived.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Null when no snapshot exists; BuildRenderTree then shows the empty-history message
        /// instead of the KPIs, chart and tables.
        /// </summary>
        private EconomyDailySnapshot? Latest => _snapshots.Count > 0 ? _snapshots[^1] : null;

        /// <summary>
        /// Flattens the anomalies of every loaded snapshot and sorts them by the DateSydney string
        /// in descending ordinal order. OrderByDescending is stable, so anomalies with equal dates
        /// keep their order from the snapshot list. The list is rebuilt on each access, which is
        /// why the render method reads it once into a local.
        /// </summary>
        private IReadOnlyList<EconomyAnomaly> AllAnomalies
            => _snapshots.SelectMany(s => s.Anomalies).OrderByDescending(a => a.DateSydney, StringComparer.Ordinal).ToList();

        /// <summary>
        /// Returns the Vietnamese text when the current UI culture is Vietnamese (<c>vi</c>), otherwise the English text.
        /// </summary>
        private static string L(string en, string vi)
        {
            // Compares only the two-letter language code, so any Vietnamese culture such as vi-VN
            // selects the Vietnamese text. Every other culture, including the invariant one, gets
            // English.
            return string.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase)
                ? vi
                : en;
        }

        /// <summary>
        /// Reloads all page data from storage: the economy settings, the snapshot history and the
        /// escrow fee ledger. It runs after the first render and again after a successful save.
        /// Because it replaces _configuration, any unsaved threshold edits are discarded.
        /// </summary>
        private async Task LoadAsync()
        {
            _isLoading = true;
            try
            {
                // Only the third tuple element, the stored settings object, is used here. When
                // nothing is stored it is null and defaults are used instead.
                var (_, _, stored) = await PlugInSettings.ReadStoredAsync<EconomyConfiguration>(
                    PersistenceContextProvider,
                    typeof(EconomyDashboardPlugIn));

                EconomyConfiguration? snapshot = stored ?? new EconomyConfiguration();
                // A JSON serialize/deserialize round trip gives the form its own
                // EconomyConfiguration instance, so the threshold inputs edit this object and not
                // the one ReadStoredAsync returned. Only what System.Text.Json serializes survives
                // the round trip. A null result falls back to defaults, so _configuration is never
                // null once this line completes.
                _configuration = System.Text.Json.JsonSerializer.Deserialize<EconomyConfiguration>(
                    System.Text.Json.JsonSerializer.Serialize(snapshot))
                    ?? new EconomyConfiguration();

                // The history file name comes from the economy settings just read, so a changed
                // FileName takes effect on the next load.
                _snapshots = await EconomyOperations.LoadHistoryAsync(_configuration.FileName, 30, default);

                var (_, _, escrowStored) = await PlugInSettings.ReadStoredAsync<RENVOLOR.GameLogic.PlugIns.Escrow.EscrowConfiguration>(
                    PersistenceContextProvider,
                    typeof(EscrowContractsPlugIn));
                // Uses the escrow plugin's stored file name, or the file name of a freshly
                // constructed default EscrowConfiguration when no escrow settings are stored.
                var escrowFileName = escrowStored?.FileName ?? new RENVOLOR.GameLogic.PlugIns.Escrow.EscrowConfiguration().FileName;
                var escrowStore = EscrowStore.Open(escrowFileName);
                // Take and ToList run inside the Read callback. The list is therefore materialised
                // while the store read is in progress, and only the first 20 ledger entries are
                // kept.
                _escrowFeeLedger =
                    escrowStore.Read(d => d.FeeLedger.Take(20).ToList());
                // Groups case-insensitively, so "zen" and "Zen" fall into one total, shown under
                // the spelling of the first entry seen. Example: entries (Zen, 100), (zen, 50),
                // (Coin, 200) give (Coin, 200, 1), then (Zen, 150, 2).
                _escrowFeeTotals = _escrowFeeLedger
                    .GroupBy(e => e.Currency, StringComparer.OrdinalIgnoreCase)
                    .Select(g => (g.Key, g.Sum(x => x.FeeAmount), g.Count()))
                    .OrderByDescending(x => x.Item2)
                    .ToList();
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as an error toast, including one in a later step
                // after the snapshots were already replaced. Fields assigned before the failure
                // keep their new values; the rest keep their old ones.
                Logger.LogError(ex, "Error loading Economy Dashboard.");
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                // Cleared in finally so that a failed load still leaves the loading state and the
                // page renders whatever was loaded.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Set while Save or Capture runs. Both buttons bind their disabled attribute to it, so
        /// neither action can be started from the page while the other is in progress.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Runs a capture with the current in-memory configuration, which includes threshold edits
        /// not yet saved. It then reloads the history so the new snapshot appears.
        /// </summary>
        private async Task CaptureNowAsync()
        {
            var cfg = _configuration;
            // Without a loaded configuration there is nothing to capture with. The buttons only
            // render once _configuration is set, so this is a guard rather than a normal path.
            if (cfg == null) return;
            _isSaving = true;

            try
            {
                // The second tuple element serves as the Jewel Bank enabled flag and the third as
                // its stored settings.
                var (_, jbEnabled, jbConfig) = await PlugInSettings.ReadStoredAsync<JewelBankConfiguration>(
                    PersistenceContextProvider,
                    typeof(JewelBankPlugIn));
                // Jewel Bank settings are passed only when that plugin is enabled: the stored
                // settings, or defaults when none are stored. When the plugin is disabled, null is
                // passed.
                var jb = jbEnabled ? (jbConfig ?? new JewelBankConfiguration()) : null;

                await EconomyOperations.CaptureNowAsync(cfg, CancellationToken.None, jb);

                // Only the snapshot history is refreshed; the configuration and the escrow fee
                // data stay as they are.
                var updatedHistory = await EconomyOperations.LoadHistoryAsync(cfg.FileName, 30, default);
                _snapshots = updatedHistory;

                ToastService.ShowSuccess(L("Captured economy snapshot.", "Đã cập nhật thống kê kinh tế."));
            }
            catch (Exception ex)
            {
                // The toast shows the raw exception message. _isSaving is still cleared in
                // finally, so the buttons become enabled again.
                Logger.LogError(ex, "Failed to capture economy snapshot.");
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }

        /// <summary>
        /// Persists the edited thresholds through a two-step panel update. A dry run may return a
        /// confirmation token; a confirmed write then sends that token. On success it reloads the
        /// page data from storage.
        /// </summary>
        private async Task SaveAsync()
        {
            var cfg = _configuration;
            if (cfg == null) return;
            _isSaving = true;

            try
            {
                var cfgStruct = new PlugInConfiguration();
                // SetConfiguration turns the settings object into the CustomConfiguration string
                // sent with both calls. "{}" is used when that string is null.
                cfgStruct.SetConfiguration(cfg);
                var customConfiguration = cfgStruct.CustomConfiguration ?? "{}";

                // The plugin is addressed by the GUID of the EconomyDashboardPlugIn type, the same
                // type LoadAsync reads its settings for.
                var id = typeof(EconomyDashboardPlugIn).GUID;

                // First update dry-run
                var dryRunResult = await PluginOperations.ReplaceFromPanelAsync(
                    id,
                    cfg,
                    customConfiguration,
                    false);

                // The dry-run result is indexed by key; a missing key or a null value leaves token
                // null.
                var token = dryRunResult["confirmationToken"]?.GetValue<string>();
                // The confirmed write happens only when the dry run handed back a token. Without
                // one, no second call is made and the code goes straight on to the success toast
                // and the reload.
                if (token != null)
                {
                    await PluginOperations.ReplaceFromPanelAsync(
                        id,
                        cfg,
                        customConfiguration,
                        true,
                        token);
                }

                ToastService.ShowSuccess(L("Saved economy dashboard settings.", "Đã lưu cài đặt bảng kinh tế."));
                // Reloading makes the form show the values as stored, and also refreshes the
                // snapshots and the escrow data.
                await LoadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error saving Economy Dashboard settings.");
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }

        /// <summary>
        /// The editable economy settings, null until the first LoadAsync reaches its copy step. The
        /// threshold inputs write straight into this instance, Capture uses it as it is, and Save
        /// sends it.
        /// </summary>
        private EconomyConfiguration? _configuration;

        /// <summary>
        /// Both chart lines follow the same scaling rules in BuildPolyline. Each line is scaled to
        /// its own maximum, so Zen and Jewels do not share a common vertical axis.
        /// </summary>
        private string ZenPolyline() => BuildPolyline(s => s.TotalZen);
        private string JewelPolyline() => BuildPolyline(s => s.TotalJewels);

        /// <summary>
        /// Builds the SVG points string for one metric across the snapshot list, in the 640 by 160
        /// view box drawn by BuildRenderTree. X runs from 40 to 600 across the snapshots; Y runs
        /// from 130 for zero up to 20 for the largest value.
        /// </summary>
        private string BuildPolyline(Func<EconomyDailySnapshot, double> selector)
        {
            // An empty string yields a polyline with no points.
            if (_snapshots.Count == 0) return string.Empty;
            // The maximum is at least 1, so an all-zero series does not divide by zero and draws
            // flat at y = 130.
            var max = Math.Max(1, _snapshots.Max(selector));
            // A single snapshot cannot be spread across the width, so it becomes a horizontal line
            // from x 40 to 600 at its own height. Because that value is also the maximum, the
            // height is y = 20 whenever the value is at least 1.
            if (_snapshots.Count == 1)
            {
                var y = 130 - (selector(_snapshots[0]) / max * 110);
                // Invariant culture keeps '.' as the decimal separator; a comma separator would
                // clash with the comma between x and y.
                return string.Create(CultureInfo.InvariantCulture, $"40,{y:F1} 600,{y:F1}");
            }

            var points = new List<string>(_snapshots.Count);
            for (var i = 0; i < _snapshots.Count; i++)
            {
                // Example with 3 snapshots: i = 0, 1, 2 gives x = 40, 320, 600.
                var x = 40 + (560d * i / (_snapshots.Count - 1));
                // Example with values 0, 50, 100 (max 100): y = 130, 75, 20, so the points become
                // "40.0,130.0 320.0,75.0 600.0,20.0".
                var y = 130 - (selector(_snapshots[i]) / max * 110);
                points.Add(string.Create(CultureInfo.InvariantCulture, $"{x:F1},{y:F1}"));
            }
            // Pairs are separated by single spaces, as the SVG points list expects.
            return string.Join(' ', points);
        }

        /// <summary>
        /// Picks the x positions and texts for the date labels under the chart. It uses the same x
        /// formula as BuildPolyline, so each label lines up with its point.
        /// </summary>
        private IReadOnlyList<(string X, string Label)> ChartLabels()
        {
            if (_snapshots.Count == 0) return Array.Empty<(string, string)>();
            if (_snapshots.Count == 1)
            {
                // A single snapshot is labelled at x 320, the centre of the 40 to 600 range, with
                // its full DateSydney text.
                return [("320", _snapshots[0].DateSydney)];
            }

            var list = new List<(string, string)>();
            // Integer division keeps the labels to about five or six. With 30 snapshots the step
            // is 6 and labels sit at indexes 0, 6, 12, 18, 24. With 12 snapshots the step is 2,
            // giving six labels. Below 10 snapshots the step is 1 and every one is labelled. The
            // last snapshot is labelled only when its index is a multiple of the step.
            var step = Math.Max(1, _snapshots.Count / 5);
            for (var i = 0; i < _snapshots.Count; i += step)
            {
                var x = 40 + (560d * i / (_snapshots.Count - 1));
                // The label drops the first five characters of DateSydney, so every date here must
                // be at least five characters long.
                list.Add((x.ToString("F0", CultureInfo.InvariantCulture), _snapshots[i].DateSydney[5..]));
            }
            return list;
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames across
            // renders. Loop bodies reuse the same numbers on each pass, and each helper call takes
            // a single caller number.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "RENVOLOR: ");
                title.AddContent(3, L("Economy dashboard", "Bảng điều khiển Kinh tế"));
            }));
            builder.CloseComponent();

            builder.OpenComponent<Breadcrumb>(4);
            builder.AddComponentParameter(5, "IsFirstFromRoot", true);
            builder.AddComponentParameter(6, "Caption", L("Economy dashboard", "Bảng điều khiển Kinh tế"));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex align-items-center gap-2 mb-2");
            builder.OpenElement(9, "h1");
            builder.AddAttribute(10, "class", "mb-0");
            builder.AddContent(11, L("Economy dashboard", "Bảng điều khiển Kinh tế"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<PageHelp>(12);
            builder.AddComponentParameter(13, "Text", Resources.PageHelpTextEconomyDashboard);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(help =>
            {
                help.OpenElement(15, "ul");
                help.AddAttribute(16, "class", "mb-0 mt-1");
                help.OpenElement(17, "li");
                help.AddContent(18, L("Click Capture today's snapshot to scan all accounts (inventories, vaults, and external hooks like Jewel Bank / Item Market) plus today's activity log drop and sink totals.", "Nhấn Chụp thống kê hôm nay để quét toàn bộ tài khoản (túi đồ, rương, ngân hàng ngọc / chợ đồ nếu có) và tổng hợp lượng rơi/tiêu thụ trong ngày."));
                help.CloseElement();
                help.OpenElement(19, "li");
                help.AddContent(20, L("Anomalies trigger automatically whenever Global or per-account Zen, Coins, or Jewels jump above your configured % and minimum delta thresholds compared to the prior day.", "Cảnh báo tự động kích hoạt khi Zen, Xu hoặc Ngọc toàn máy chủ hoặc từng tài khoản tăng vượt ngưỡng % và mức tối thiểu so với hôm trước."));
                help.CloseElement();
                help.OpenElement(21, "li");
                help.AddContent(22, L("Click any flagged account or top holder name to jump straight into /activity-log filtered for that account.", "Nhấn vào tên tài khoản để mở ngay trang Nhật ký hoạt động (/activity-log) đã lọc sẵn tài khoản đó."));
                help.CloseElement();
                help.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenElement(23, "p");
            builder.AddAttribute(24, "class", "text-muted");
            builder.AddContent(25, L("Track daily server totals of Zen, Coins, Jewels, and valuable items, daily drop vs. sink rates, top holders, and sudden jump anomalies linked to the Player Activity Log.", "Theo dõi tổng Zen, Xu, Ngọc, đồ giá trị theo ngày, tỷ lệ rơi/tiêu thụ, người giữ nhiều nhất và cảnh báo tăng đột biến liên kết trực tiếp sang Nhật ký hoạt động."));
            builder.CloseElement();

            // Returning here leaves only the title, breadcrumb, heading, help and intro paragraph
            // visible.
            if (_isLoading)
            {
                builder.OpenElement(26, "p");
                builder.AddContent(27, Resources.Loading);
                builder.CloseElement();
                return;
            }

            // Reached when loading failed before _configuration was set; the page then shows
            // nothing below the intro.
            if (_configuration is not { } configuration)
            {
                return;
            }

            builder.OpenElement(30, "section");
            builder.AddAttribute(31, "class", "card mb-3");
            builder.AddAttribute(32, "id", "ed-settings");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "card-body");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "row g-2 align-items-end");
            // Each threshold input writes the typed value straight into the configuration through
            // its setter lambda; nothing is stored until Save runs. The second argument is the
            // region's sequence number in this tree.
            RenderThresholdInput(
                builder,
                37,
                "ed-pct",
                L("Jump % threshold", "Ngưỡng tăng %"),
                L("Minimum day-over-day % jump before flagging an anomaly", "Tỷ lệ tăng % tối thiểu so với hôm trước để báo bất thường"),
                "5",
                "10000",
                configuration.AnomalyJumpPercentThreshold,
                value => configuration.AnomalyJumpPercentThreshold = value);
            // A null max leaves this input with no upper bound.
            RenderThresholdInput(
                builder,
                38,
                "ed-zen-delta",
                L("Min Zen delta", "Zen tối thiểu"),
                L("Minimum Zen delta required to flag an anomaly", "Lượng Zen tăng tối thiểu để báo bất thường"),
                "1",
                null,
                configuration.AnomalyMinZenDelta,
                value => configuration.AnomalyMinZenDelta = value);
            RenderThresholdInput(
                builder,
                39,
                "ed-jewel-delta",
                L("Min Jewel delta", "Ngọc tối thiểu"),
                L("Minimum jewel delta required to flag an anomaly", "Số Ngọc tăng tối thiểu để báo bất thường"),
                "1",
                null,
                configuration.AnomalyMinJewelDelta,
                value => configuration.AnomalyMinJewelDelta = value);
            RenderThresholdInput(
                builder,
                40,
                "ed-coin-delta",
                L("Min Coin delta", "Xu tối thiểu"),
                L("Minimum coin delta required to flag an anomaly", "Số Xu tăng tối thiểu để báo bất thường"),
                "1",
                null,
                configuration.AnomalyMinCoinDelta,
                value => configuration.AnomalyMinCoinDelta = value);
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-md-4 d-flex gap-2");
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "type", "button");
            builder.AddAttribute(45, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(46, "id", "ed-save");
            // Both buttons read _isSaving, so they are disabled together while either action runs.
            builder.AddAttribute(47, "disabled", _isSaving);
            builder.AddAttribute(48, "title", L("Save dashboard thresholds", "Lưu ngưỡng cảnh báo"));
            // Creating the callback with this as receiver makes Blazor re-render the component
            // after the handler's task completes. That is how the reloaded data and the cleared
            // _isSaving reach the screen without an explicit StateHasChanged.
            builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
            builder.AddContent(50, Resources.Save);
            builder.CloseElement();
            builder.OpenElement(51, "button");
            builder.AddAttribute(52, "type", "button");
            builder.AddAttribute(53, "class", "btn btn-sm btn-primary");
            builder.AddAttribute(54, "id", "ed-capture");
            builder.AddAttribute(55, "disabled", _isSaving);
            builder.AddAttribute(56, "title", L("Scan economy totals and update today's snapshot", "Quét kinh tế và cập nhật thống kê hôm nay"));
            builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CaptureNowAsync));
            builder.AddContent(58, L("Capture today's snapshot", "Chụp thống kê hôm nay"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Everything from the KPIs through the rates table needs at least one snapshot. The
            // escrow card further down is drawn in either case.
            var latest = Latest;
            if (latest != null)
            {
                builder.OpenElement(60, "h2");
                builder.AddAttribute(61, "class", "h6 text-muted mb-2");
                builder.AddContent(62, L("Total stock (on accounts)", "Tổng tồn kho (trên tài khoản)"));
                builder.CloseElement();
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "row g-3 mb-3");
                builder.AddAttribute(65, "id", "ed-kpis");
                // N0 with invariant culture groups thousands with commas and shows no decimals;
                // for example, 1234567 becomes "1,234,567".
                RenderKpiCard(builder, 66, L("Total Zen", "Tổng Zen"), "ed-kpi-zen", latest.TotalZen.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 67, L("Total Coins", "Tổng Xu"), "ed-kpi-coins", latest.TotalCoins.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 68, L("Total Jewels", "Tổng Ngọc"), "ed-kpi-jewels", latest.TotalJewels.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 69, L("Valuable items", "Đồ giá trị"), "ed-kpi-items", latest.TotalValuableItems.ToString("N0", CultureInfo.InvariantCulture));
                builder.CloseElement();

                builder.OpenElement(70, "h2");
                builder.AddAttribute(71, "class", "h6 text-muted mb-2");
                // The heading uses the latest snapshot's own date, so "today" means the most
                // recently captured day.
                builder.AddContent(72, L("Today's activity (" + latest.DateSydney + ")", "Hoạt động hôm nay (" + latest.DateSydney + ")"));
                builder.CloseElement();
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "row g-3 mb-3");
                builder.AddAttribute(75, "id", "ed-today-kpis");
                RenderKpiCard(builder, 76, L("Valuable drops today", "Nhặt đồ quý hôm nay"), "ed-today-drops", latest.DropsPickedPerDay.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 77, L("Chaos mixes today", "Xoay Chaos hôm nay"), "ed-today-chaos", latest.ChaosMixesPerDay.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 78, L("NPC Zen sink today", "Tiêu Zen NPC hôm nay"), "ed-today-sink", latest.NpcBuyZenSinkPerDay.ToString("N0", CultureInfo.InvariantCulture));
                RenderKpiCard(builder, 79, L("NPC Zen drop today", "Bán đồ NPC hôm nay"), "ed-today-sell", latest.NpcSellZenDropPerDay.ToString("N0", CultureInfo.InvariantCulture));
                builder.CloseElement();

                builder.OpenElement(80, "section");
                builder.AddAttribute(81, "class", "card mb-3");
                builder.AddAttribute(82, "id", "ed-chart-card");
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "card-body");
                builder.OpenElement(85, "h2");
                builder.AddAttribute(86, "class", "h5");
                builder.AddContent(87, L("Economy history chart (host timezone)", "Biểu đồ xu hướng theo ngày (múi giờ máy chủ)"));
                builder.CloseElement();
                builder.OpenElement(88, "svg");
                // The view box matches the coordinate ranges used by BuildPolyline and
                // ChartLabels. Labels sit at y 152, below the lowest plotted y of 130.
                builder.AddAttribute(89, "viewBox", "0 0 640 160");
                builder.AddAttribute(90, "class", "w-100 border rounded bg-light");
                builder.AddAttribute(91, "id", "ed-trend-svg");
                builder.AddAttribute(92, "role", "img");
                builder.AddAttribute(93, "aria-label", L("Economy daily chart", "Biểu đồ kinh tế theo ngày"));
                builder.OpenElement(94, "polyline");
                builder.AddAttribute(95, "fill", "none");
                builder.AddAttribute(96, "stroke", "#0d6efd");
                builder.AddAttribute(97, "stroke-width", "3");
                builder.AddAttribute(98, "points", ZenPolyline());
                builder.CloseElement();
                builder.OpenElement(99, "polyline");
                builder.AddAttribute(100, "fill", "none");
                builder.AddAttribute(101, "stroke", "#198754");
                builder.AddAttribute(102, "stroke-width", "2");
                builder.AddAttribute(103, "stroke-dasharray", "5,4");
                builder.AddAttribute(104, "points", JewelPolyline());
                builder.CloseElement();
                foreach (var label in ChartLabels())
                {
                    // Labels are written as raw markup, so the date text is HTML-encoded. The x
                    // value is already an invariant-culture number string.
                    builder.AddMarkupContent(105, $"<text x=\"{label.X}\" y=\"152\" font-size=\"10\" fill=\"#666\" text-anchor=\"middle\">{WebUtility.HtmlEncode(label.Label)}</text>");
                }
                builder.CloseElement();
                builder.OpenElement(106, "div");
                builder.AddAttribute(107, "class", "small text-muted mt-1");
                builder.AddContent(108, L("Blue solid = Total Zen | Green dashed = Total Jewels", "Đường xanh dương = Tổng Zen | Nét đứt xanh lá = Tổng Ngọc"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // Read once because AllAnomalies rebuilds and re-sorts its list on every access.
                var anomalies = AllAnomalies;
                if (anomalies.Count > 0)
                {
                    builder.OpenElement(110, "section");
                    builder.AddAttribute(111, "class", "card border-warning mb-3");
                    builder.AddAttribute(112, "id", "ed-anomalies");
                    builder.OpenElement(113, "div");
                    builder.AddAttribute(114, "class", "card-body");
                    builder.OpenElement(115, "h2");
                    builder.AddAttribute(116, "class", "h5 text-warning-emphasis");
                    builder.AddContent(117, L("Sudden jump anomalies", "Cảnh báo tăng đột biến"));
                    builder.CloseElement();
                    builder.OpenElement(118, "div");
                    builder.AddAttribute(119, "class", "table-responsive");
                    builder.OpenElement(120, "table");
                    builder.AddAttribute(121, "class", "table table-sm mb-0");
                    builder.AddAttribute(122, "id", "ed-anomalies-table");
                    builder.OpenElement(123, "thead");
                    builder.OpenElement(124, "tr");
                    RenderHeaderCell(builder, 125, L("Date (Sydney)", "Ngày (Sydney)"));
                    RenderHeaderCell(builder, 126, L("Scope", "Phạm vi"));
                    RenderHeaderCell(builder, 127, L("Account", "Tài khoản"));
                    RenderHeaderCell(builder, 128, L("Metric", "Chỉ số"));
                    RenderHeaderCell(builder, 129, L("Before -> After", "Trước -> Sau"));
                    RenderHeaderCell(builder, 130, L("Jump", "Mức tăng"));
                    RenderHeaderCell(builder, 131, L("Inspect", "Tra cứu"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(132, "tbody");
                    foreach (var anomaly in anomalies)
                    {
                        builder.OpenElement(133, "tr");
                        builder.OpenElement(134, "td");
                        builder.AddContent(135, anomaly.DateSydney);
                        builder.CloseElement();
                        builder.OpenElement(136, "td");
                        builder.AddContent(137, anomaly.Scope);
                        builder.CloseElement();
                        builder.OpenElement(138, "td");
                        // Anomalies without an account login show "-" here, and their inspect link
                        // below opens the unfiltered activity log.
                        builder.AddContent(139, string.IsNullOrEmpty(anomaly.AccountLogin) ? "-" : anomaly.AccountLogin);
                        builder.CloseElement();
                        builder.OpenElement(140, "td");
                        builder.AddContent(141, anomaly.Metric);
                        builder.CloseElement();
                        builder.OpenElement(142, "td");
                        // Both values use invariant N0 grouping, e.g. "1,000 -> 25,000".
                        builder.AddContent(143, anomaly.PreviousValue.ToString("N0", CultureInfo.InvariantCulture));
                        builder.AddMarkupContent(144, " -> ");
                        builder.AddContent(145, anomaly.NewValue.ToString("N0", CultureInfo.InvariantCulture));
                        builder.CloseElement();
                        builder.OpenElement(146, "td");
                        builder.OpenElement(147, "span");
                        builder.AddAttribute(148, "class", "badge bg-warning text-dark");
                        builder.AddContent(149, "+");
                        // One decimal with invariant culture, wrapped as "+" and "%"; for example,
                        // 12.34 shows as "+12.3%".
                        builder.AddContent(150, anomaly.PercentIncrease.ToString("F1", CultureInfo.InvariantCulture));
                        builder.AddContent(151, "%");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(152, "td");
                        if (!string.IsNullOrEmpty(anomaly.AccountLogin))
                        {
                            builder.OpenElement(153, "a");
                            // The login is escaped as a query value, so characters such as '&' or
                            // spaces keep the link intact.
                            builder.AddAttribute(154, "href", "activity-log?account=" + Uri.EscapeDataString(anomaly.AccountLogin));
                            builder.AddContent(155, L("View logs", "Xem nhật ký"));
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenElement(156, "a");
                            builder.AddAttribute(157, "href", "activity-log");
                            builder.AddContent(158, L("View logs", "Xem nhật ký"));
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "row g-3");

                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "col-lg-6");
                builder.OpenElement(164, "section");
                builder.AddAttribute(165, "class", "card h-100");
                builder.AddAttribute(166, "id", "ed-top-holders");
                builder.OpenElement(167, "div");
                builder.AddAttribute(168, "class", "card-body");
                builder.OpenElement(169, "h2");
                builder.AddAttribute(170, "class", "h5");
                builder.AddContent(171, L("Top holders", "Top tài khoản sở hữu"));
                builder.CloseElement();
                builder.OpenElement(172, "div");
                builder.AddAttribute(173, "class", "table-responsive");
                builder.OpenElement(174, "table");
                builder.AddAttribute(175, "class", "table table-sm table-striped mb-0");
                builder.AddAttribute(176, "id", "ed-holders-table");
                builder.OpenElement(177, "thead");
                builder.OpenElement(178, "tr");
                RenderHeaderCell(builder, 179, L("Account", "Tài khoản"));
                RenderHeaderCell(builder, 180, L("Zen", "Zen"), true);
                RenderHeaderCell(builder, 181, L("Jewels", "Ngọc"), true);
                RenderHeaderCell(builder, 182, L("Coins", "Xu"), true);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(183, "tbody");
                // Top holders come only from the latest snapshot, not from the whole history.
                foreach (var holder in latest.TopHolders)
                {
                    builder.OpenElement(184, "tr");
                    builder.OpenElement(185, "td");
                    builder.OpenElement(186, "a");
                    builder.AddAttribute(187, "href", "activity-log?account=" + Uri.EscapeDataString(holder.AccountLogin));
                    builder.AddContent(188, holder.AccountLogin);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(189, "td");
                    builder.AddAttribute(190, "class", "text-end");
                    builder.AddContent(191, holder.Zen.ToString("N0", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.OpenElement(192, "td");
                    builder.AddAttribute(193, "class", "text-end");
                    builder.AddContent(194, holder.Jewels);
                    builder.CloseElement();
                    builder.OpenElement(195, "td");
                    builder.AddAttribute(196, "class", "text-end");
                    builder.AddContent(197, holder.Coins);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(200, "div");
                builder.AddAttribute(201, "class", "col-lg-6");
                builder.OpenElement(202, "section");
                builder.AddAttribute(203, "class", "card h-100");
                builder.AddAttribute(204, "id", "ed-rates");
                builder.OpenElement(205, "div");
                builder.AddAttribute(206, "class", "card-body");
                builder.OpenElement(207, "h2");
                builder.AddAttribute(208, "class", "h5");
                builder.AddContent(209, L("Daily drop vs. sink rates", "Tỷ lệ rơi và tiêu thụ mỗi ngày"));
                builder.CloseElement();
                builder.OpenElement(210, "div");
                builder.AddAttribute(211, "class", "table-responsive");
                builder.OpenElement(212, "table");
                builder.AddAttribute(213, "class", "table table-sm table-striped mb-0");
                builder.AddAttribute(214, "id", "ed-rates-table");
                builder.OpenElement(215, "thead");
                builder.OpenElement(216, "tr");
                RenderHeaderCell(builder, 217, L("Date (Sydney)", "Ngày (Sydney)"));
                RenderHeaderCell(builder, 218, L("Valuable drops", "Nhặt đồ quý"), true);
                RenderHeaderCell(builder, 219, L("Chaos mixes", "Xoay Chaos"), true);
                RenderHeaderCell(builder, 220, L("NPC Zen sink", "Tiêu NPC"), true);
                RenderHeaderCell(builder, 221, L("NPC Zen drop", "Bán NPC"), true);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(222, "tbody");
                // Rows run from the last snapshot back to the first, which puts the newest day on
                // top under the page's oldest-first reading of the list.
                foreach (var day in Enumerable.Reverse(_snapshots))
                {
                    builder.OpenElement(223, "tr");
                    builder.OpenElement(224, "td");
                    builder.AddContent(225, day.DateSydney);
                    builder.CloseElement();
                    builder.OpenElement(226, "td");
                    builder.AddAttribute(227, "class", "text-end");
                    builder.AddContent(228, day.DropsPickedPerDay);
                    builder.CloseElement();
                    builder.OpenElement(229, "td");
                    builder.AddAttribute(230, "class", "text-end");
                    builder.AddContent(231, day.ChaosMixesPerDay);
                    builder.CloseElement();
                    builder.OpenElement(232, "td");
                    builder.AddAttribute(233, "class", "text-end");
                    builder.AddContent(234, day.NpcBuyZenSinkPerDay.ToString("N0", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.OpenElement(235, "td");
                    builder.AddAttribute(236, "class", "text-end");
                    builder.AddContent(237, day.NpcSellZenDropPerDay.ToString("N0", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(240, "p");
                builder.AddAttribute(241, "class", "text-muted");
                builder.AddAttribute(242, "id", "ed-no-snapshots");
                builder.AddContent(243, L("No daily economy snapshots recorded yet. Click Capture today's snapshot above.", "Chưa có dữ liệu thống kê kinh tế. Hãy nhấn Chụp thống kê hôm nay ở trên."));
                builder.CloseElement();
            }

            // The escrow card is built outside the snapshot branch, so it shows even when no
            // economy snapshots exist.
            builder.OpenElement(250, "section");
            builder.AddAttribute(251, "class", "card mt-3");
            builder.AddAttribute(252, "id", "ed-escrow-fees");
            builder.OpenElement(253, "div");
            builder.AddAttribute(254, "class", "card-body");
            builder.OpenElement(255, "div");
            builder.AddAttribute(256, "class", "d-flex justify-content-between align-items-center mb-2");
            builder.OpenElement(257, "h2");
            builder.AddAttribute(258, "class", "h5 mb-0");
            builder.AddContent(259, L("Escrow contract fee income", "Thu nhập phí hợp đồng ký gửi"));
            builder.CloseElement();
            builder.OpenElement(260, "a");
            builder.AddAttribute(261, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(262, "href", "escrow-contracts");
            builder.AddContent(263, L("Manage escrow", "Quản lý ký gửi"));
            builder.CloseElement();
            builder.CloseElement();
            // An empty totals list means the loaded ledger had no entries, or loading failed
            // before the ledger was read.
            if (_escrowFeeTotals.Count == 0)
            {
                builder.OpenElement(264, "p");
                builder.AddAttribute(265, "class", "text-muted mb-0");
                builder.AddAttribute(266, "id", "ed-escrow-fees-empty");
                builder.AddContent(267, L("No completed escrow fees recorded yet.", "Chưa có phí hợp đồng ký gửi nào được ghi nhận."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(268, "div");
                builder.AddAttribute(269, "class", "row g-2 mb-2");
                foreach (var total in _escrowFeeTotals)
                {
                    builder.OpenElement(270, "div");
                    builder.AddAttribute(271, "class", "col-md-3");
                    builder.OpenElement(272, "div");
                    builder.AddAttribute(273, "class", "border rounded p-2");
                    builder.OpenElement(274, "div");
                    builder.AddAttribute(275, "class", "small text-muted");
                    builder.AddContent(276, total.Currency);
                    builder.AddContent(277, " (");
                    // The count covers only the loaded ledger entries in this currency, not the
                    // whole ledger.
                    builder.AddContent(278, total.Count);
                    builder.AddContent(279, ")");
                    builder.CloseElement();
                    builder.OpenElement(280, "div");
                    builder.AddAttribute(281, "class", "fw-bold");
                    builder.AddContent(282, total.Amount.ToString("N0", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.OpenElement(283, "div");
                builder.AddAttribute(284, "class", "table-responsive");
                builder.OpenElement(285, "table");
                builder.AddAttribute(286, "class", "table table-sm mb-0");
                builder.AddAttribute(287, "id", "ed-escrow-fees-table");
                builder.OpenElement(288, "thead");
                builder.OpenElement(289, "tr");
                RenderHeaderCell(builder, 290, L("Time (Sydney)", "Thời gian (Sydney)"));
                RenderHeaderCell(builder, 291, L("Contract", "Hợp đồng"));
                RenderHeaderCell(builder, 292, L("Currency", "Loại tiền"));
                RenderHeaderCell(builder, 293, L("Fee", "Phí"), true);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(294, "tbody");
                // Only the first 10 of the up to 20 loaded entries are listed, while the totals
                // above cover every loaded entry.
                foreach (var entry in _escrowFeeLedger.Take(10))
                {
                    builder.OpenElement(295, "tr");
                    builder.OpenElement(296, "td");
                    builder.AddContent(297, entry.TimestampSydney);
                    builder.CloseElement();
                    builder.OpenElement(298, "td");
                    builder.OpenElement(299, "code");
                    builder.AddContent(300, entry.ContractId);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(301, "td");
                    builder.AddContent(302, entry.Currency);
                    builder.CloseElement();
                    builder.OpenElement(303, "td");
                    builder.AddAttribute(304, "class", "text-end");
                    builder.AddContent(305, entry.FeeAmount.ToString("N0", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one labelled number input bound two ways to a configuration value of type T. The
        /// caller's sequence opens a region, so the numbering inside restarts at 0 without clashing
        /// with the page's own numbers.
        /// </summary>
        private void RenderThresholdInput<T>(RenderTreeBuilder builder, int sequence, string id, string caption, string tooltip, string min, string? max, T value, Action<T> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-2");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "form-label");
            builder.AddAttribute(4, "for", id);
            builder.AddAttribute(5, "title", tooltip);
            builder.AddContent(6, caption);
            builder.CloseElement();
            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "class", "form-control form-control-sm");
            builder.AddAttribute(9, "id", id);
            builder.AddAttribute(10, "type", "number");
            builder.AddAttribute(11, "min", min);
            // Blazor omits an attribute whose value is null, so passing no max leaves the input
            // unbounded.
            builder.AddAttribute(12, "max", max);
            // Formatting and parsing both use invariant culture, so a decimal threshold
            // round-trips with '.' whatever the admin's UI culture is.
            builder.AddAttribute(13, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
            // CreateBinder parses the input's text back to T with invariant culture and hands the
            // result to the setter when the change event fires.
            builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
            // Marks value as an attribute the browser changes itself, so the diff keeps the
            // rendered value in step with what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one KPI card from a caption and an already formatted value. The region keeps its
        /// internal sequence numbers independent of the caller's.
        /// </summary>
        private static void RenderKpiCard(RenderTreeBuilder builder, int sequence, string caption, string id, string value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-muted small");
            builder.AddContent(8, caption);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "h4 mb-0");
            builder.AddAttribute(11, "id", id);
            builder.AddContent(12, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one table header cell. When alignEnd is false the class is null, so Blazor
        /// leaves the attribute out.
        /// </summary>
        private static void RenderHeaderCell(RenderTreeBuilder builder, int sequence, string text, bool alignEnd = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", alignEnd ? "text-end" : null);
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
