/*
 * Admin page for the top-up milestone plug-in: it edits the plug-in's settings and reward steps,
 * records manual VND transfers, and lists the account totals kept in the plug-in's state store. On
 * first initialization it reads the stored plug-in settings, turns each step into an editable
 * draft whose items are held as text, and opens the state store named by the configuration to
 * build the accounts table. Saving checks the drafts and builds sorted steps from them, then
 * writes the configuration with a preview call followed by a confirm call; the active flag is
 * written the same way, but only when it differs from the stored one. Manual records go through a
 * milestone engine over a newly opened store, which is then saved under the store's lock. The
 * markup is built by hand with fixed sequence numbers and small helper methods, and every visible
 * text goes through L, which picks a translation from the UI language.
 */
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.TopUpMilestones;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Admin settings for <see cref="TopUpMilestonesPlugIn"/>.
/// </summary>
[Route("/topup-milestones")]
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public class TopUpMilestones : ComponentBase
{
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    /// <summary>
    /// Both write calls below are used in two steps: a preview call without confirmation, then a
    /// confirmed call that passes the token taken from the preview.
    /// </summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<TopUpMilestones> Logger { get; set; } = default!;

    /// <summary>
    /// Null before loading finishes and whenever the plug-in is not registered; rendering, saving
    /// and manual recording all stop early while it is null.
    /// </summary>
    private TopUpMilestonesConfiguration? _configuration;
    /// <summary>
    /// Opened from the configuration's FileName at load and again after each save, so an edited
    /// state key takes effect here only once settings are saved. RefreshAccounts is the only
    /// reader.
    /// </summary>
    private TopUpMilestoneStore? _store;
    /// <summary>
    /// Bound to the Active switch. Save compares it with the stored flag, and manual recording
    /// hands it to the engine as currently shown, whether or not it has been saved.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts true so the first render shows the loading text rather than an empty form; LoadAsync
    /// resets it in finally, so a failed load still leaves the loading state.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;
    /// <summary>
    /// One error list shared by load, save and manual recording. Save and manual recording clear it
    /// before they start; load only appends to it.
    /// </summary>
    private readonly List<string> _errors = new();

    /// <summary>
    /// Editable rows; they reach the configuration only when every draft passes validation in
    /// SaveSettingsAsync.
    /// </summary>
    private List<StepDraft> _stepDrafts = new();
    /// <summary>
    /// Holds at most 50 rows, rebuilt by RefreshAccounts after load, save and each successful
    /// manual record.
    /// </summary>
    private List<AccountSummaryRow> _accounts = new();

    private string _manualLogin = string.Empty;
    /// <summary>
    /// Default amount in the manual form; it is checked for being positive only when the record
    /// button is pressed.
    /// </summary>
    private long _manualVnd = 100_000;
    private string _manualReference = string.Empty;

    /// <summary>
    /// Mutable row for one step while it is being edited. Items are kept as raw text and parsed
    /// only on save, so bad item text is reported on save and not while typing.
    /// </summary>
    internal sealed class StepDraft
    {
        public string Id { get; set; } = string.Empty;
        public long ThresholdVnd { get; set; }
        public string TitleEn { get; set; } = string.Empty;
        public string TitleVi { get; set; } = string.Empty;
        public CashShopCoinType CoinType { get; set; }
        public int Coins { get; set; }
        public int Zen { get; set; }
        public string ItemsText { get; set; } = string.Empty;
    }

    /// <summary>
    /// Display-only snapshot of one account: Claimed is already sorted case-insensitively, and
    /// LastEventSydney is already formatted, or a dash when the account has no history.
    /// </summary>
    private sealed record AccountSummaryRow(string Login, long TotalVnd, List<string> Claimed, string LastEventSydney);

    /// <summary>
    /// Validates step drafts and builds sorted milestone steps. Returns validation error messages (empty when OK).
    /// </summary>
    internal static List<string> ValidateAndBuildSteps(IEnumerable<StepDraft> drafts, out List<TopUpMilestoneStep> steps)
    {
        // Each draft is checked on its own. A failing draft adds one message and is skipped, so
        // errors and valid steps come back together and the caller decides. Example: drafts 'a' at
        // 2,000,000 and 'b' at 0 give one step and one threshold error.
        var errors = new List<string>();
        steps = [];
        // IDs compare case-insensitively, so 'Step-1' after 'step-1' is reported as a duplicate. A
        // blank ID is rejected before this check and never enters the set.
        var seenIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var draft in drafts)
        {
            // The trimmed ID is both checked and stored, so ' a ' and 'a' clash as duplicates.
            var stepId = draft.Id.Trim();
            if (string.IsNullOrWhiteSpace(stepId))
            {
                errors.Add(L("Each milestone step needs a non-empty ID.", "Mỗi mốc cần mã không để trống.", "Für jede Aufladestufe ist eine Kennung erforderlich.", "每个里程碑都必须有编号。"));
                continue;
            }

            if (!seenIds.Add(stepId))
            {
                errors.Add(L($"Duplicate step ID '{stepId}'.", $"Trùng mã mốc '{stepId}'.", $"Die Stufenkennung '{stepId}' ist doppelt vorhanden.", $"等级编号“{stepId}”已存在。"));
                continue;
            }

            if (draft.ThresholdVnd <= 0)
            {
                errors.Add(L($"Step '{stepId}' threshold must be positive.", $"Số tiền mốc '{stepId}' phải dương.", $"Der Schwellenwert für Stufe '{stepId}' muss größer als null sein.", $"等级“{stepId}”的门槛必须大于零。"));
                continue;
            }

            // Item text is parsed last, so a draft with a bad ID or threshold reports only that
            // error and not its item error too.
            if (!TryParseItems(draft.ItemsText, out var items, out var itemError))
            {
                errors.Add(L($"Step '{stepId}': {itemError}", $"Mốc '{stepId}': {itemError}", $"Stufe '{stepId}': {itemError}", $"等级“{stepId}”：{itemError}"));
                continue;
            }

            // A blank title gets a default from the threshold formatted with N0 in the current
            // culture; for example 1500000 becomes '1,500,000 VND' under English. Negative coins
            // and zen are raised to 0 rather than rejected.
            steps.Add(new TopUpMilestoneStep
            {
                Id = stepId,
                ThresholdVnd = draft.ThresholdVnd,
                TitleEn = string.IsNullOrWhiteSpace(draft.TitleEn) ? $"{draft.ThresholdVnd:N0} VND" : draft.TitleEn.Trim(),
                TitleVi = string.IsNullOrWhiteSpace(draft.TitleVi) ? $"Mốc {draft.ThresholdVnd:N0} đ" : draft.TitleVi.Trim(),
                CoinType = draft.CoinType,
                Coins = Math.Max(0, draft.Coins),
                Zen = Math.Max(0, draft.Zen),
                Items = items
            });
        }

        // Steps are sorted by threshold whatever the row order; rows at 1,000,000 then 500,000 are
        // stored as 500,000 then 1,000,000. Equal thresholds pass and keep their row order, since
        // OrderBy is stable.
        steps = steps.OrderBy(s => s.ThresholdVnd).ToList();
        return errors;
    }

    /// <summary>
    /// Loading runs once, when the component is first initialized.
    /// </summary>
    protected override async Task OnInitializedAsync() => await LoadAsync();

    /// <summary>
    /// Picks a translation by the two-letter language of the current UI culture; 'vi-VN' gives 'vi'
    /// and so the Vietnamese text. Any language other than vi, de or zh falls back to English. All
    /// four strings are built before the choice is made.
    /// </summary>
    private static string L(string en, string vi, string de, string zh)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "vi" => vi,
            "de" => de,
            "zh" => zh,
            _ => en
        };

    /// <summary>
    /// Reads comma-separated entries of group:number with optional level and quantity; blank text
    /// is valid and gives no items. Parsing stops at the first bad entry with a localized message.
    /// Items parsed before that entry stay in the list, but the caller throws the list away when
    /// false is returned.
    /// </summary>
    private static bool TryParseItems(string text, out List<TopUpMilestoneItem> items, out string error)
    {
        items = [];
        error = string.Empty;

        if (string.IsNullOrWhiteSpace(text))
        {
            return true;
        }

        // Empty pieces are dropped after trimming, so a trailing comma or ',,' is accepted.
        foreach (var chunk in text.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
        {
            // Parts past the fourth are ignored; '1:2:3:4:9' gives level 3 and quantity 4.
            // Invariant culture makes parsing the same under any admin UI language.
            var parts = chunk.Split(':');
            if (parts.Length < 2
                || !short.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var group)
                || !short.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
            {
                error = L("Invalid item syntax (use group:number[:level[:qty]]).", "Cú pháp vật phẩm không hợp lệ (dùng nhóm:mã[:cấp[:sl]]).", "Ungültige Gegenstandsangabe (Gruppe:Nr.[:Stufe[:Menge]]).", "物品格式无效（请使用组:编号[:等级[:数量]]）。");
                return false;
            }

            // A missing level defaults to 0. A given level must fit in a byte, so '14:13:256'
            // fails.
            byte level = 0;
            if (parts.Length >= 3 && !byte.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out level))
            {
                error = L("Invalid item level.", "Cấp vật phẩm không hợp lệ.", "Ungültige Gegenstandsstufe.", "物品等级无效。");
                return false;
            }

            // A missing quantity defaults to 1, and a given quantity must be positive. '14:13'
            // gives level 0 and quantity 1; '14:13:0:0' fails.
            var quantity = 1;
            if (parts.Length >= 4
                && (!int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out quantity) || quantity <= 0))
            {
                error = L("Invalid item quantity.", "Số lượng vật phẩm không hợp lệ.", "Ungültige Gegenstandsmenge.", "物品数量无效。");
                return false;
            }

            items.Add(new TopUpMilestoneItem
            {
                Group = group,
                Number = number,
                Level = level,
                Quantity = quantity
            });
        }

        return true;
    }

    private async Task LoadAsync()
    {
        _isLoading = true;

        try
        {
            // One call reports whether the plug-in is registered, its active flag and its stored
            // configuration. When it is not registered, the configuration stays null and the page
            // shows the not-registered warning.
            var (registered, isActive, configuration) = await PlugInSettings.ReadStoredAsync<TopUpMilestonesConfiguration>(PersistenceContextProvider, typeof(TopUpMilestonesPlugIn), CancellationToken.None);
            if (!registered)
            {
                _configuration = null;
                return;
            }

            _isActive = isActive;
            // Registered but with no stored configuration, defaults are used, so the form can
            // still be filled in and saved.
            _configuration = configuration ?? new TopUpMilestonesConfiguration();
            _store = TopUpMilestoneStore.Open(_configuration.FileName);

            // Drafts are sorted by threshold, and their items are turned back into text by
            // FormatItems in a form TryParseItems reads again; an item with group 14, number 13,
            // level 0 and quantity 2 becomes '14:13:0:2'.
            _stepDrafts = _configuration.Steps
                .OrderBy(s => s.ThresholdVnd)
                .Select(s => new StepDraft
                {
                    Id = s.Id,
                    ThresholdVnd = s.ThresholdVnd,
                    TitleEn = s.TitleEn,
                    TitleVi = s.TitleVi,
                    CoinType = s.CoinType,
                    Coins = s.Coins,
                    Zen = s.Zen,
                    ItemsText = FormatItems(s.Items)
                })
                .ToList();

            RefreshAccounts();
        }
        catch (Exception ex)
        {
            // Any failure is logged and shown as one generic message. Fields set before the
            // failure keep their values, so the configuration may be set while the drafts are
            // still empty.
            Logger.LogError(ex, "Failed to load top-up milestone settings.");
            _errors.Add(L("Could not load top-up milestone settings. See the server log for details.", "Không tải được cài đặt thưởng mốc nạp. Xem chi tiết trong nhật ký máy chủ.", "Aufladestufen konnten nicht geladen werden. Details stehen im Serverprotokoll.", "无法加载充值里程碑设置。详情请查阅服务器日志。"));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Builds the accounts table from the store: highest TotalVnd first, at most 50 rows, claimed
    /// IDs sorted, and the first History entry shown in the configured time zone. With no store or
    /// configuration the table is emptied.
    /// </summary>
    private void RefreshAccounts()
    {
        if (_store is null || _configuration is null)
        {
            _accounts = [];
            return;
        }

        var zone = RenvolorStateStore.ResolveTimeZone(_configuration.TimeZone);
        // The store's Lock is held while reading Data, the same lock RecordManualTopUp takes
        // around saving. Each row is fully built inside it, with claimed IDs copied into a new
        // list.
        lock (_store.Lock)
        {
            _accounts = _store.Data.Accounts
                .OrderByDescending(kv => kv.Value.TotalVnd)
                .Take(50)
                .Select(kv => new AccountSummaryRow(
                    kv.Key,
                    kv.Value.TotalVnd,
                    kv.Value.ClaimedStepIds.OrderBy(id => id, StringComparer.OrdinalIgnoreCase).ToList(),
                    kv.Value.History.Count > 0
                        ? RenvolorStateStore.ToTimeZone(kv.Value.History[0].AtUtc, zone).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
                        : "—"))
                .ToList();
        }
    }

    /// <summary>
    /// Proposes a step 500,000 above the last row in the list, which need not be the largest
    /// threshold; with no rows it starts at 500,000. If the last row is at 1,000,000, the new step
    /// gets ID 'step-1500000', threshold 1,500,000 and 500 Coin1 coins. An ID that clashes with an
    /// existing row is reported on save.
    /// </summary>
    private void AddStep()
    {
        var nextThreshold = (_stepDrafts.LastOrDefault()?.ThresholdVnd ?? 0) + 500_000;
        _stepDrafts.Add(new StepDraft
        {
            Id = $"step-{nextThreshold}",
            ThresholdVnd = nextThreshold,
            TitleEn = $"{nextThreshold:N0} VND",
            TitleVi = $"Mốc {nextThreshold:N0} đ",
            CoinType = CashShopCoinType.Coin1,
            Coins = 500
        });
    }

    private async Task SaveSettingsAsync()
    {
        // Nothing is saved while the plug-in is unregistered or settings have not loaded.
        if (_configuration is null)
        {
            return;
        }

        _errors.Clear();

        // Validation runs before _isSaving is set, so a rejected form never disables the button.
        // Any error stops the whole save and leaves the stored settings as they were.
        var validationErrors = ValidateAndBuildSteps(_stepDrafts, out var steps);
        if (validationErrors.Count > 0)
        {
            _errors.AddRange(validationErrors);
            return;
        }

        // Steps go into the in-memory configuration before the write, so they stay there even if
        // the write below throws.
        _configuration.Steps = steps;

        _isSaving = true;
        try
        {
            // The configuration is serialized through PlugInConfiguration to get its JSON text;
            // '{}' is used when that text is null.
            var payload = new PlugInConfiguration();
            payload.SetConfiguration(_configuration);
            var configuration = payload.CustomConfiguration ?? "{}";
            // The plug-in type's GUID identifies the plug-in to both write operations.
            var pluginId = typeof(TopUpMilestonesPlugIn).GUID;

            // The first call, with confirm false and no token, returns a preview. Only when the
            // preview carries a confirmationToken is the write repeated with confirm true and that
            // token; without a token no second call is made.
            var configurePreview = await PluginOperations.ReplaceFromPanelAsync(pluginId, _configuration, configuration, false, null, CancellationToken.None);
            var configureToken = configurePreview["confirmationToken"]?.GetValue<string>();
            if (configureToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(
                    pluginId,
                    _configuration,
                    configuration,
                    true,
                    configureToken,
                    CancellationToken.None);
            }

            // The stored active flag is read again after the configuration write. The active state
            // is sent only when the switch differs from it, using the same preview-then-confirm
            // pair.
            var (registered, storedIsActive, _) = await PlugInSettings.ReadStoredAsync<TopUpMilestonesConfiguration>(PersistenceContextProvider, typeof(TopUpMilestonesPlugIn), CancellationToken.None);
            if (storedIsActive != _isActive)
            {
                var activePreview = await PluginOperations.SetActiveAsync(pluginId, _isActive, false, null, CancellationToken.None);
                var activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, true, activeToken, CancellationToken.None);
                }
            }

            // The store is reopened because FileName may have changed, so the accounts table
            // reflects the newly configured state key.
            _store = TopUpMilestoneStore.Open(_configuration.FileName);
            RefreshAccounts();
            ToastService.ShowSuccess(L("Top-up milestone settings saved.", "Đã lưu cài đặt thưởng mốc nạp.", "Aufladestufen gespeichert.", "已保存充值里程碑设置。"));
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to save top-up milestones configuration.");
            _errors.Add(L("Could not save top-up milestone settings. See the server log for details.", "Không lưu được cài đặt thưởng mốc nạp. Xem chi tiết trong nhật ký máy chủ.", "Aufladestufen konnten nicht gespeichert werden. Details stehen im Serverprotokoll.", "无法保存充值里程碑设置。详情请查阅服务器日志。"));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Always writes all four fields, so a step saved from '14:13' shows again as '14:13:0:1'.
    /// Entries are joined with ', ', which TryParseItems trims away when reading them back.
    /// </summary>
    private static string FormatItems(IEnumerable<TopUpMilestoneItem> items)
        => string.Join(", ", items.Select(i => $"{i.Group}:{i.Number}:{i.Level}:{i.Quantity}"));

    private void RecordManualTopUp()
    {
        if (_configuration is null)
        {
            return;
        }

        _errors.Clear();
        // All three fields are required; a login or reference made only of whitespace counts as
        // empty.
        if (string.IsNullOrWhiteSpace(_manualLogin) || _manualVnd <= 0 || string.IsNullOrWhiteSpace(_manualReference))
        {
            _errors.Add(L("Enter login name, positive VND amount, and a unique transfer reference.", "Nhập tên tài khoản, số tiền VND dương và mã giao dịch riêng.", "Kontoname, positiver VND-Betrag und eindeutige Überweisungsreferenz sind erforderlich.", "请输入登录账号、正数 VND 金额及唯一的转账编号。"));
            return;
        }

        // A store is opened from the current FileName for this call instead of reusing _store. The
        // engine also receives the Active switch value as shown on the page.
        var store = TopUpMilestoneStore.Open(_configuration.FileName);
        var engine = new TopUpMilestoneEngine(_configuration, store, _isActive);
        // The source tag 'admin-manual' and the current UTC time go with the record; the result's
        // Recorded flag and NewTotalVnd drive the messages below.
        var outcome = engine.RecordTopUp(_manualLogin, _manualVnd, _manualReference, "admin-manual", DateTime.UtcNow);
        // The save runs under the store's lock whether or not the top-up was recorded.
        lock (store.Lock)
        {
            store.SaveIfChanged();
        }

        // A false Recorded is shown to the admin as an already-used transfer reference.
        if (!outcome.Recorded)
        {
            _errors.Add(L("That transfer reference was already recorded.", "Mã giao dịch này đã được ghi nhận trước đó.", "Diese Überweisungsreferenz wurde bereits erfasst.", "该转账编号已登记。"));
            return;
        }

        RefreshAccounts();
        ToastService.ShowSuccess(L(
            $"Recorded {_manualVnd:N0} VND for {_manualLogin.Trim()} (total {outcome.NewTotalVnd:N0} VND).",
            $"Đã ghi nhận {_manualVnd:N0} đ cho {_manualLogin.Trim()} (tổng {outcome.NewTotalVnd:N0} đ).",
            $"Für {_manualLogin.Trim()} wurden {_manualVnd:N0} VND erfasst (insgesamt {outcome.NewTotalVnd:N0} VND).",
            $"已为 {_manualLogin.Trim()} 登记 {_manualVnd:N0} VND（总额 {outcome.NewTotalVnd:N0} VND）。"));

        // Only the reference is cleared after success; login and amount stay filled in for the
        // next transfer.
        _manualReference = string.Empty;
    }

    /// <summary>
    /// Each block uses fixed sequence numbers, and each helper takes a range that starts at the
    /// number passed: AddText uses sequence to sequence+2, AddSwitch sequence to sequence+12. The
    /// gaps between calls must cover those ranges or numbers would overlap.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var pageTitle = L("Top-up milestones", "Thưởng mốc nạp", "Aufladestufen", "充值里程碑");

        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, pageTitle)));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(3);
        builder.AddComponentParameter(4, "IsFirstFromRoot", true);
        builder.AddComponentParameter(5, "Caption", pageTitle);
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex align-items-center gap-2 mb-2");
        AddText(builder, 8, "h1", "mb-0", pageTitle);
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(11);
        builder.AddComponentParameter(12, "Text", Properties.Resources.PageHelpTextTopUpMilestones);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(helpBuilder => helpBuilder.AddContent(14, L(
            "Turn Active on to enable top-up milestone claims in the game and on the website. Add or edit VND steps below, then Save. Confirmed Casso/SePay bank transfers credit VND totals automatically; you can also confirm a manual transfer below using a unique transfer reference.",
            "Bật Hoạt động để mở nhận thưởng mốc nạp trong game và trên web. Thêm hoặc sửa các mốc VND rồi Lưu. Chuyển khoản Casso/SePay tự động cộng tổng VND; bạn cũng có thể xác nhận chuyển khoản thủ công bên dưới bằng mã giao dịch riêng.",
            "Aktivieren Sie die Aufladestufen, um Belohnungen im Spiel und auf der Website freizugeben. Legen Sie die VND-Stufen fest und speichern Sie sie. Bestätigte Casso-/SePay-Überweisungen werden automatisch angerechnet. Manuelle Überweisungen können Sie unten mit ihrer eindeutigen Referenz bestätigen.",
            "启用后即可在游戏内和网站领取充值奖励。添加或编辑 VND 等级后保存。经 Casso 或 SePay 确认的银行转账会自动计入总额，也可在下方使用唯一转账编号确认手动转账。"))));
        builder.CloseComponent();

        AddText(builder, 15, "p", "text-muted", L("Reward accounts once when their confirmed cumulative VND top-up reaches each threshold.", "Thưởng một lần cho tài khoản khi tổng tiền nạp VND tích lũy đạt từng mốc.", "Konten erhalten einmalig eine Belohnung, wenn ihre bestätigten VND-Aufladungen die jeweilige Stufe erreichen.", "账户累计确认充值金额达到每个越南盾门槛时可获得一次奖励。"));

        // The test panel is placed before the loading check, so it renders in every state of the
        // page.
        builder.OpenComponent<TestTopUpSettingsPanel>(18);
        builder.CloseComponent();

        // While loading, only the title, breadcrumb, help and test panel render.
        if (_isLoading)
        {
            AddText(builder, 19, "p", null, Properties.Resources.Loading);
            return;
        }

        var configuration = _configuration;
        if (configuration is null)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "alert alert-warning");
            builder.AddAttribute(24, "role", "status");
            builder.AddContent(25, L("Top-up milestones plug-in is not registered.", "Plug-in thưởng mốc nạp chưa được đăng ký.", "Das Add-on für Aufladestufen ist nicht registriert.", "充值里程碑插件未注册。"));
            builder.CloseElement();
            return;
        }

        if (_errors.Count > 0)
        {
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "alert alert-danger");
            builder.AddAttribute(28, "role", "alert");
            builder.AddAttribute(29, "id", "topup-milestones-errors");
            builder.OpenElement(30, "ul");
            builder.AddAttribute(31, "class", "mb-0");
            foreach (var error in _errors)
            {
                AddText(builder, 32, "li", null, error);
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Settings card
        builder.OpenElement(40, "section");
        builder.AddAttribute(41, "class", "card mb-3");
        builder.AddAttribute(42, "id", "topup-milestones-settings");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "card-body");
        AddText(builder, 45, "h2", "h5", L("Settings", "Cài đặt", "Einstellungen", "设置"));

        // The Active switch only sets _isActive; nothing is stored until Save.
        AddSwitch(
            builder,
            50,
            "topup-milestones-active",
            L("Turns top-up milestones ON or OFF.", "Bật hoặc tắt thưởng mốc nạp.", "Schaltet Aufladestufen ein oder aus.", "启用或停用充值里程碑。"),
            L("Active", "Hoạt động", "Aktiv", "启用"),
            _isActive,
            value => _isActive = value);

        // The website switch, time zone and state key write straight into the configuration object
        // and are stored only on Save.
        AddSwitch(
            builder,
            70,
            "topup-milestones-website",
            L("Allow players to view progress and claim coins on the website.", "Cho phép người chơi xem tiến độ và nhận mốc trên website.", "Spieler können auf der Website ihren Fortschritt sehen und Münzen abholen.", "允许玩家在网站查看进度并领取代币。"),
            L("Allow website claims", "Cho phép nhận trên web", "Abholung auf der Website erlauben", "允许在网站领取"),
            configuration.AllowWebsite,
            value => configuration.AllowWebsite = value);

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "row g-2 mb-3");

        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "col-sm-3");
        AddLabel(builder, 94, "topup-milestones-tz", L("Time zone (Sydney)", "Múi giờ (Sydney)", "Zeitzone (Sydney)", "时区（悉尼）"));
        AddTextInput(
            builder,
            100,
            "form-control",
            "topup-milestones-tz",
            L("IANA or Windows timezone id (default Australia/Sydney).", "Tên múi giờ (mặc định Australia/Sydney).", "IANA- oder Windows-Zeitzonenkennung (Standard: Australia/Sydney).", "IANA 或 Windows 时区标识符（默认 Australia/Sydney）。"),
            null,
            configuration.TimeZone,
            value => configuration.TimeZone = value);
        builder.CloseElement();

        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "col-sm-4");
        AddLabel(builder, 112, "topup-milestones-file", L("State key", "Khóa lưu trữ", "Statusschlüssel", "状态键"));
        AddTextInput(
            builder,
            120,
            "form-control",
            "topup-milestones-file",
            L("Mapped into save/renvolor-state.json (server counters) and PostgreSQL renvolor.player_feature_state (player rows).", "Ánh xạ vào save/renvolor-state.json (bộ đếm máy chủ) và PostgreSQL renvolor.player_feature_state (dữ liệu người chơi).", "Wird in save/renvolor-state.json und PostgreSQL renvolor.player_feature_state gespeichert.", "映射到 save/renvolor-state.json 和 PostgreSQL renvolor.player_feature_state。"),
            null,
            configuration.FileName,
            value => configuration.FileName = value);
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "d-flex justify-content-between align-items-center mb-2");
        AddText(builder, 132, "h3", "h6 mb-0", L("Milestone steps", "Các mốc nạp", "Aufladestufen", "里程碑等级"));
        builder.OpenElement(135, "button");
        builder.AddAttribute(136, "type", "button");
        builder.AddAttribute(137, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(138, "id", "topup-milestones-add-step");
        builder.AddAttribute(139, "title", L("Add a new milestone step.", "Thêm mốc nạp mới.", "Neue Aufladestufe hinzufügen.", "添加充值里程碑。"));
        builder.AddAttribute(140, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddStep));
        builder.AddMarkupContent(141, "+ ");
        builder.AddContent(142, L("Add step", "Thêm mốc", "Stufe hinzufügen", "添加等级"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "table-responsive");
        builder.OpenElement(152, "table");
        builder.AddAttribute(153, "class", "table table-sm align-middle");
        builder.AddAttribute(154, "id", "topup-milestones-steps");
        builder.OpenElement(155, "thead");
        builder.OpenElement(156, "tr");
        AddHeaderCells(
            builder,
            157,
            L("ID", "Mã", "Kennung", "编号"),
            L("Threshold (VND)", "Mốc (VND)", "Schwellenwert (VND)", "门槛（VND）"),
            L("English title", "Tên tiếng Anh", "Englischer Titel", "英文名称"),
            L("Vietnamese title", "Tên tiếng Việt", "Vietnamesischer Titel", "越南语名称"),
            L("Coin type", "Loại coin", "Münztyp", "代币类型"),
            L("Coins", "Coin", "Münzen", "代币"),
            L("Zen", "Zen", "Zen", "Zen"),
            L("Items (group:num:lvl:qty)", "Vật phẩm (nhóm:mã:cấp:sl)", "Gegenstände (Gruppe:Nr.:Stufe:Menge)", "物品（组:编号:等级:数量）"));
        builder.AddMarkupContent(159, "<th></th>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(160, "tbody");
        // Rows render in list order, and every row repeats the same sequence numbers.
        foreach (var draft in _stepDrafts)
        {
            builder.OpenElement(161, "tr");

            builder.OpenElement(162, "td");
            AddTextInput(builder, 163, "form-control form-control-sm", null, null, null, draft.Id, value => draft.Id = value);
            builder.CloseElement();

            builder.OpenElement(170, "td");
            // Threshold uses the long overload of AddNumberInput; Coins and Zen use the int
            // overload.
            AddNumberInput(builder, 171, "form-control form-control-sm", null, "1000", "1000", draft.ThresholdVnd, value => draft.ThresholdVnd = value);
            builder.CloseElement();

            builder.OpenElement(180, "td");
            AddTextInput(builder, 181, "form-control form-control-sm", null, null, null, draft.TitleEn, value => draft.TitleEn = value);
            builder.CloseElement();

            builder.OpenElement(190, "td");
            AddTextInput(builder, 191, "form-control form-control-sm", null, null, null, draft.TitleVi, value => draft.TitleVi = value);
            builder.CloseElement();

            builder.OpenElement(200, "td");
            builder.OpenElement(201, "select");
            builder.AddAttribute(202, "class", "form-select form-select-sm");
            // The enum value is formatted for 'value' and parsed back by the binder. Distinct
            // drops repeated values, so enum members that share a value produce one option.
            builder.AddAttribute(203, "value", BindConverter.FormatValue(draft.CoinType));
            builder.AddAttribute(204, "onchange", EventCallback.Factory.CreateBinder<CashShopCoinType>(this, value => draft.CoinType = value, draft.CoinType));
            // Marks 'value' as the attribute the browser changes, so the renderer keeps the shown
            // option in line with the bound value.
            builder.SetUpdatesAttributeName("value");
            foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
            {
                builder.OpenElement(205, "option");
                builder.AddAttribute(206, "value", coinType);
                builder.AddContent(207, coinType);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(210, "td");
            AddNumberInput(builder, 211, "form-control form-control-sm", null, "0", null, draft.Coins, value => draft.Coins = value);
            builder.CloseElement();

            builder.OpenElement(220, "td");
            AddNumberInput(builder, 221, "form-control form-control-sm", null, "0", null, draft.Zen, value => draft.Zen = value);
            builder.CloseElement();

            builder.OpenElement(230, "td");
            AddTextInput(builder, 231, "form-control form-control-sm", null, null, "14:13:0:2, 14:14:0:5", draft.ItemsText, value => draft.ItemsText = value);
            builder.CloseElement();

            builder.OpenElement(240, "td");
            builder.OpenElement(241, "button");
            builder.AddAttribute(242, "type", "button");
            builder.AddAttribute(243, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(244, "title", L("Remove step", "Xóa mốc", "Stufe entfernen", "删除等级"));
            // Removes this exact draft object by reference; the removal reaches the configuration
            // only on the next Save.
            builder.AddAttribute(245, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _stepDrafts.Remove(draft)));
            builder.AddMarkupContent(246, "×");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(250, "button");
        builder.AddAttribute(251, "type", "button");
        builder.AddAttribute(252, "class", "btn btn-primary");
        builder.AddAttribute(253, "id", "topup-milestones-save");
        // Disabled while a save is running, so a second click cannot start an overlapping save.
        builder.AddAttribute(254, "disabled", _isSaving);
        builder.AddAttribute(255, "title", L("Save plug-in settings and steps.", "Lưu cài đặt và các mốc.", "Add-on-Einstellungen und Stufen speichern.", "保存插件设置和等级。"));
        builder.AddAttribute(256, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSettingsAsync));
        builder.AddContent(257, Properties.Resources.Save);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Manual transfer card
        builder.OpenElement(260, "section");
        builder.AddAttribute(261, "class", "card mb-3");
        builder.AddAttribute(262, "id", "topup-milestones-manual");
        builder.OpenElement(263, "div");
        builder.AddAttribute(264, "class", "card-body");
        AddText(builder, 265, "h2", "h5", L("Confirm bank transfer / record VND", "Xác nhận chuyển khoản / cộng mốc VND", "Überweisung bestätigen / VND erfassen", "确认银行转账或登记 VND"));
        AddText(builder, 268, "p", "text-muted small", L("Use this to record a confirmed manual bank transfer once by its unique bank reference.", "Dùng để ghi nhận chuyển khoản thủ công đã kiểm tra (mỗi mã giao dịch chỉ tính 1 lần).", "Eine bestätigte manuelle Überweisung anhand ihrer eindeutigen Bankreferenz einmalig erfassen.", "使用唯一银行转账编号一次性登记已确认的手动转账。"));

        builder.OpenElement(271, "div");
        builder.AddAttribute(272, "class", "row g-2 align-items-end");

        builder.OpenElement(273, "div");
        builder.AddAttribute(274, "class", "col-sm-3");
        AddLabel(builder, 275, "manual-login", L("Account login", "Tài khoản", "Kontoname", "登录账号"));
        AddTextInput(builder, 280, "form-control", "manual-login", null, null, _manualLogin, value => _manualLogin = value);
        builder.CloseElement();

        builder.OpenElement(290, "div");
        builder.AddAttribute(291, "class", "col-sm-3");
        AddLabel(builder, 292, "manual-vnd", L("Amount (VND)", "Số tiền (VND)", "Betrag (VND)", "金额（VND）"));
        AddNumberInput(builder, 300, "form-control", "manual-vnd", "1000", "1000", _manualVnd, value => _manualVnd = value);
        builder.CloseElement();

        builder.OpenElement(310, "div");
        builder.AddAttribute(311, "class", "col-sm-3");
        AddLabel(builder, 312, "manual-ref", L("Unique transfer reference", "Mã giao dịch riêng", "Eindeutige Überweisungsreferenz", "唯一转账编号"));
        AddTextInput(builder, 320, "form-control", "manual-ref", null, "BANK-20261116-001", _manualReference, value => _manualReference = value);
        builder.CloseElement();

        builder.OpenElement(330, "div");
        builder.AddAttribute(331, "class", "col-sm-3");
        builder.OpenElement(332, "button");
        builder.AddAttribute(333, "type", "button");
        builder.AddAttribute(334, "class", "btn btn-outline-success w-100");
        builder.AddAttribute(335, "id", "manual-record-btn");
        builder.AddAttribute(336, "title", L("Record this confirmed VND top-up for milestone progress.", "Ghi nhận số tiền VND đã xác nhận vào mốc nạp.", "Diese bestätigte VND-Aufladung für die Aufladestufen erfassen.", "登记此笔已确认的 VND 充值以更新进度。"));
        builder.AddAttribute(337, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RecordManualTopUp));
        builder.AddContent(338, L("Record confirmed VND", "Ghi nhận đã nạp", "Bestätigten VND-Betrag erfassen", "登记已确认的 VND"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Accounts card
        builder.OpenElement(340, "section");
        builder.AddAttribute(341, "class", "card");
        builder.AddAttribute(342, "id", "topup-milestones-accounts");
        builder.OpenElement(343, "div");
        builder.AddAttribute(344, "class", "card-body");
        AddText(builder, 345, "h2", "h5", L("Recent accounts (Sydney time)", "Tài khoản gần đây (giờ Sydney)", "Kürzlich erfasste Konten (Sydney-Zeit)", "近期账户（悉尼时间）"));

        if (_accounts.Count == 0)
        {
            AddText(builder, 350, "p", "text-muted mb-0", L("No top-up milestone activity yet.", "Chưa có dữ liệu nạp mốc.", "Noch keine Aktivität bei den Aufladestufen.", "暂无充值里程碑活动。"));
        }
        else
        {
            builder.OpenElement(355, "table");
            builder.AddAttribute(356, "class", "table table-sm align-middle");
            builder.OpenElement(357, "thead");
            builder.OpenElement(358, "tr");
            AddHeaderCells(
                builder,
                359,
                L("Account", "Tài khoản", "Konto", "账户"),
                L("Total VND", "Tổng VND", "Gesamtbetrag (VND)", "总额（VND）"),
                L("Claimed steps", "Mốc đã nhận", "Abgeholte Stufen", "已领取等级"),
                L("Last event (Sydney)", "Lần cuối (Sydney)", "Letztes Ereignis (Sydney)", "最近活动（悉尼）"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(362, "tbody");
            foreach (var account in _accounts)
            {
                builder.OpenElement(363, "tr");
                AddText(builder, 364, "td", null, account.Login);
                builder.OpenElement(367, "td");
                // Totals use invariant grouping, so 1500000 shows as '1,500,000' in every UI
                // language.
                builder.AddContent(368, account.TotalVnd.ToString("N0", CultureInfo.InvariantCulture));
                builder.AddMarkupContent(369, " đ");
                builder.CloseElement();
                AddText(builder, 370, "td", null, account.Claimed.Count == 0 ? "—" : string.Join(", ", account.Claimed));
                AddText(builder, 373, "td", null, account.LastEventSydney);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence for the element, sequence+1 for the optional class and sequence+2 for the
    /// text; callers leave three numbers free.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, string elementName, string? cssClass, string text)
    {
        builder.OpenElement(sequence, elementName);
        if (cssClass is not null)
        {
            builder.AddAttribute(sequence + 1, "class", cssClass);
        }

        builder.AddContent(sequence + 2, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses four numbers, from sequence to sequence+3; 'for' links the label to the input with that
    /// id.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
    {
        builder.OpenElement(sequence, "label");
        builder.AddAttribute(sequence + 1, "class", "form-label");
        builder.AddAttribute(sequence + 2, "for", forId);
        builder.AddContent(sequence + 3, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Every header cell reuses the same two sequence numbers, as repeated output in a loop does,
    /// so callers need only two numbers free.
    /// </summary>
    private static void AddHeaderCells(RenderTreeBuilder builder, int sequence, params string[] headers)
    {
        foreach (var header in headers)
        {
            builder.OpenElement(sequence, "th");
            builder.AddContent(sequence + 1, header);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Two-way bound checkbox: 'checked' shows the current value, and the onchange binder parses
    /// the new state and passes it to setter. It spans thirteen sequence numbers.
    /// </summary>
    private void AddSwitch(RenderTreeBuilder builder, int sequence, string id, string title, string label, bool value, Action<bool> setter)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "form-check form-switch mb-2");
        builder.OpenElement(sequence + 2, "input");
        builder.AddAttribute(sequence + 3, "class", "form-check-input");
        builder.AddAttribute(sequence + 4, "type", "checkbox");
        builder.AddAttribute(sequence + 5, "id", id);
        builder.AddAttribute(sequence + 6, "title", title);
        builder.AddAttribute(sequence + 7, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(sequence + 8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(sequence + 9, "label");
        builder.AddAttribute(sequence + 10, "class", "form-check-label");
        builder.AddAttribute(sequence + 11, "for", id);
        builder.AddContent(sequence + 12, label);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Id, title and placeholder are skipped when null, but their numbers stay reserved, so the
    /// block always spans seven numbers. The setter runs on the change event, when the field
    /// commits its value, not on each keystroke.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string cssClass, string? id, string? title, string? placeholder, string value, Action<string> setter)
    {
        builder.OpenElement(sequence, "input");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        if (id is not null)
        {
            builder.AddAttribute(sequence + 2, "id", id);
        }

        if (title is not null)
        {
            builder.AddAttribute(sequence + 3, "title", title);
        }

        if (placeholder is not null)
        {
            builder.AddAttribute(sequence + 4, "placeholder", placeholder);
        }

        builder.AddAttribute(sequence + 5, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(sequence + 6, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }

    /// <summary>
    /// Formats and parses with invariant culture, so a value such as '1500000' sent by the browser
    /// parses the same under any UI culture. It spans eight sequence numbers.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, string cssClass, string? id, string min, string? step, long value, Action<long> setter)
    {
        builder.OpenElement(sequence, "input");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        if (id is not null)
        {
            builder.AddAttribute(sequence + 2, "id", id);
        }

        builder.AddAttribute(sequence + 3, "type", "number");
        builder.AddAttribute(sequence + 4, "min", min);
        if (step is not null)
        {
            builder.AddAttribute(sequence + 5, "step", step);
        }

        builder.AddAttribute(sequence + 6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(sequence + 7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }

    /// <summary>
    /// Same as the long overload, for int fields such as Coins and Zen.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, string cssClass, string? id, string min, string? step, int value, Action<int> setter)
    {
        builder.OpenElement(sequence, "input");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        if (id is not null)
        {
            builder.AddAttribute(sequence + 2, "id", id);
        }

        builder.AddAttribute(sequence + 3, "type", "number");
        builder.AddAttribute(sequence + 4, "min", min);
        if (step is not null)
        {
            builder.AddAttribute(sequence + 5, "step", step);
        }

        builder.AddAttribute(sequence + 6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(sequence + 7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }
}
