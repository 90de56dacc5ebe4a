/*
 * Builds a Blazor admin page in code with RenderTreeBuilder to edit the Jewel Bank plug-in
 * configuration, preview and run a JSON import, and list recent asset receipts. After the first
 * render, LoadAsync reads the stored configuration and active flag, makes a private JSON copy of
 * the configuration, and fetches the receipts and an import preview for the configured FileName.
 * Form inputs write straight into that copy through the BindValue and BindChecked helpers, and
 * _isActive is kept in a separate field. SaveAsync sends the copy in two steps, an unconfirmed
 * call and then a confirmed call with the returned token, and then syncs the active flag the same
 * way. Both save and import end by calling LoadAsync, which replaces the edited copy with what is
 * stored.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Admin page for the Jewel Bank plug-in settings, its JSON import preview and the asset receipts.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/jewel-bank")]
public class JewelBank : ComponentBase
{
    /// <summary>
    /// Starts true, so the first render shows only the loading text until OnAfterRenderAsync has
    /// run LoadAsync.
    /// </summary>
    private bool _isLoading = true;
    private JewelBankConfiguration? _configuration;
    /// <summary>
    /// Bound to the first switch and persisted through SetActiveAsync in SaveAsync, not as part of
    /// _configuration.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Set only while SaveAsync runs and used to disable the Save button.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Disables the import button and makes RunImportAsync return early while an import is already
    /// running.
    /// </summary>
    private bool _isImporting;

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private JewelBankOperations JewelBankOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<JewelBank> Logger { get; set; } = null!;
    /// <summary>
    /// Starts as an empty list, so RenderReceipts can read Count before any load and shows the
    /// empty message.
    /// </summary>
    private IReadOnlyList<AssetOperationSummary> _receipts = [];
    /// <summary>
    /// Stays null until a preview loads, and RenderImport skips the whole preview block while it is
    /// null.
    /// </summary>
    private JewelBankImportReport? _importPreview;

    /// <summary>
    /// Loads only once, after the first render, then calls StateHasChanged because the fields
    /// LoadAsync set are not rendered until something asks for a new render. Later renders return
    /// at once.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            return;
        }

        await LoadAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Picks between the two strings by the current UI culture's two-letter name, ignoring case.
    /// For example vi-VN yields the vi text, while en-AU or any other culture yields the en text.
    /// </summary>
    private static string L(string en, string vi) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// Captured once in a static field when the type is first used, so every render formats times
    /// with the same zone object.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    /// <summary>
    /// Forces the Kind to Utc before converting, so stored values are read as UTC whatever their
    /// Kind. ConvertTimeFromUtc would also reject a value marked Local. The result has minute
    /// precision, for example 2024-01-31 09:05.
    /// </summary>
    private static string SydneyTime(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone)
            .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>
    /// Uses whatever zone HostSettings.CurrentTimeZone returns, despite the field name.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone() => HostSettings.CurrentTimeZone();

    /// <summary>
    /// Does nothing when no configuration is loaded. Otherwise it appends an enabled row whose key
    /// comes from the current row count: with three rows the new key is jewel4. The new row appears
    /// on the next render, which the click callback triggers.
    /// </summary>
    private void AddJewel() => _configuration?.Jewels.Add(new JewelBankEntryConfig
    {
        Key = $"jewel{(_configuration.Jewels.Count + 1)}",
        NameEn = "Custom Jewel",
        NameVi = "Ngọc mới",
        Group = 14,
        Number = 43,
        Enabled = true,
        MaxCapacity = 10000,
    });

    /// <summary>
    /// Shared by the first render, a successful import and a successful save. Each call discards
    /// the current form state and rebuilds _configuration, _receipts and _importPreview from
    /// storage.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // Item2 carries the stored active flag and Item3 the typed configuration, which may be
            // null when nothing has been stored yet.
            var read = await PlugInSettings.ReadStoredAsync<JewelBankConfiguration>(PersistenceContextProvider, typeof(JewelBankPlugIn));
            _isActive = read.Item2;
            // A missing stored configuration falls back to a fresh default object, so the page can
            // still render an editable form.
            var loaded = read.Item3 ?? new JewelBankConfiguration();
            // Deep-copy so cancel/reload does not share references with a half-edited tree.
            var json = JsonSerializer.Serialize(loaded);
            // The second fallback covers a round-trip that yields null, so _configuration is never
            // left null after a successful read.
            _configuration = JsonSerializer.Deserialize<JewelBankConfiguration>(json) ?? new JewelBankConfiguration();
            // Asks for 100 receipts, and RenderReceipts shows whatever list comes back.
            _receipts = await JewelBankOperations.LoadReceiptsAsync(100);
            // Runs after the copy is made, so the preview uses the stored FileName, not any
            // unsaved edit.
            _importPreview = await JewelBankOperations.PreviewImportAsync(_configuration.FileName);
        }
        catch (Exception exception)
        {
            // On failure, fields already assigned before the throw keep their new values. For
            // example, if loading receipts throws, _configuration is already replaced but
            // _importPreview keeps its previous value.
            Logger.LogError(exception, "Error loading Jewel Bank settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Cleared even on failure, so the page leaves the loading state and either shows the
            // form or the unavailable warning.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Imports using the FileName currently in the form, which may be an unsaved edit, then reloads
    /// to refresh the receipts and preview.
    /// </summary>
    private async Task RunImportAsync()
    {
        var cfg = _configuration;
        // Copying the field to a local first means a reload during the await cannot change which
        // configuration this call reads.
        if (cfg is null || _isImporting)
        {
            return;
        }

        _isImporting = true;
        try
        {
            // The returned report gives the three counts shown in the success toast: imported
            // entries, already imported and conflicts.
            var report = await JewelBankOperations.RunImportAsync(cfg.FileName);
            ToastService.ShowSuccess(string.Format(CultureInfo.CurrentUICulture, Resources.JewelBankImportDone, report.Imported.Count, report.AlreadyImported, report.Conflicts.Count));
            // Reloads only on success. This also replaces any unsaved settings edits with the
            // stored configuration.
            await LoadAsync();
        }
        catch (AdminOperationException exception)
        {
            // AdminOperationException messages are shown without logging. Any other exception is
            // logged and then shown.
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error importing Jewel Bank JSON data.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Reset in finally so a failed import re-enables the button.
            _isImporting = false;
        }
    }

    /// <summary>
    /// Persists the edited copy, syncs the active flag only if it differs from storage, then
    /// reloads. Confirmation tokens returned by the first call of each pair are sent back on the
    /// second call.
    /// </summary>
    private async Task SaveAsync()
    {
        var cfg = _configuration;
        if (cfg is null)
        {
            return;
        }

        // Drop blank keys before persisting.
        cfg.Jewels = cfg.Jewels.Where(j => !string.IsNullOrWhiteSpace(j.Key)).ToList();
        // The filtered list replaces cfg.Jewels before the try block, so blank or whitespace-only
        // rows disappear from the form even if the save then fails.
        _isSaving = true;
        try
        {
            // Build the ReplaceFromPanel body from the typed configuration.
            var holder = new PlugInConfiguration();
            holder.SetConfiguration(cfg);
            // CustomConfiguration supplies the JSON body, and "{}" is sent when the holder leaves
            // it null.
            var panelJson = holder.CustomConfiguration ?? "{}";
            // The plug-in is identified by the Type.GUID of JewelBankPlugIn, the same value in
            // both calls.
            var pluginId = typeof(JewelBankPlugIn).GUID;
            // The first call passes false and reads confirmationToken from the returned JSON node.
            // A missing key or a null result of the indexer leaves token null.
            var token = (await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, panelJson, false))["confirmationToken"]?.GetValue<string>();
            // The confirmed second call is made only when a token came back. Without one, only the
            // first call is made.
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, panelJson, true, token);
            }

            // Sync the active state, also confirmed.
            var active = await PlugInSettings.ReadStoredAsync<JewelBankConfiguration>(PersistenceContextProvider, typeof(JewelBankPlugIn));
            // Compares the freshly stored flag with the switch, so SetActiveAsync runs only when
            // the admin changed it.
            if (active.Item2 != _isActive)
            {
                // Uses the same unconfirmed-then-confirmed pattern as the configuration replace
                // above.
                var activeToken = (await PluginOperations.SetActiveAsync(pluginId, _isActive, false))["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, true, activeToken);
                }
            }

            ToastService.ShowSuccess(L("Saved Jewel Bank settings.", "Đã lưu cài đặt Ngân hàng ngọc."));
            // Reloads so the form shows what storage now holds.
            await LoadAsync();
        }
        catch (AdminOperationException exception)
        {
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving Jewel Bank settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Uses fixed sequence numbers, as Blazor's diff requires. Each section renders inside its own
    /// region, so helper methods can number their frames from 0 without clashing with this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Jewel bank & clear master", "Ngân hàng ngọc & tẩy master"));
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", L("Jewel bank", "Ngân hàng ngọc"));
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(9, "h1");
        builder.AddAttribute(10, "class", "mb-0");
        builder.AddContent(11, L("Jewel bank & master skill clearing", "Ngân hàng ngọc & tẩy điểm master"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextJewelBank);
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(15, "ul");
            help.AddAttribute(16, "class", "mb-0 mt-1");
            help.OpenElement(17, "li");
            help.AddContent(18, L("Enable the plug-in when ready (OFF by default). Players press F7 in-game to deposit or withdraw jewels.", "Bật plug-in khi sẵn sàng (mặc định TẮT). Người chơi bấm F7 trong game để gửi hoặc rút ngọc."));
            help.CloseElement();
            help.OpenElement(19, "li");
            help.AddContent(20, L("Withdrawals on the website queue items for automatic delivery when the player next enters the world (or presses F7).", "Khi rút ngọc trên website, hệ thống tự động giao vào túi khi vào game (hoặc bấm F7)."));
            help.CloseElement();
            help.OpenElement(21, "li");
            help.AddContent(22, L("Clearing master skill points refunds spent points back to MasterLevelUpPoints, both via F7 / /clearmaster and offline via Resets & relife.", "Tẩy điểm master hoàn trả toàn bộ điểm đã cộng qua phím F7 / lệnh /clearmaster hoặc ngoại tuyến trên website."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();

        // The title, breadcrumb and help render in every state. Only the page body waits for
        // loading to finish.
        if (_isLoading)
        {
            builder.OpenElement(23, "p");
            builder.AddContent(24, Resources.Loading);
            builder.CloseElement();
            return;
        }

        var cfg = _configuration;
        // Reached when the first LoadAsync threw before _configuration was assigned.
        if (cfg is null)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "alert alert-warning");
            builder.AddAttribute(27, "role", "status");
            builder.AddContent(28, L("Jewel Bank configuration is unavailable.", "Không tìm thấy cấu hình Ngân hàng ngọc."));
            builder.CloseElement();
            return;
        }

        // Region 29 isolates RenderSettings, whose internal sequences restart at 0.
        builder.OpenRegion(29);
        RenderSettings(builder, cfg);
        builder.CloseRegion();

        builder.OpenRegion(30);
        RenderImport(builder);
        builder.CloseRegion();

        builder.OpenRegion(31);
        RenderReceipts(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Every input here writes directly into cfg, the copy held in _configuration, except the first
    /// switch, which writes _isActive. Nothing is persisted until SaveAsync.
    /// </summary>
    private void RenderSettings(RenderTreeBuilder builder, JewelBankConfiguration cfg)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "jb-settings");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, L("General & master clear settings", "Cài đặt chung & tẩy điểm master"));
        builder.CloseElement();

        // Each RenderSwitch call takes one sequence number and opens its own region, so
        // consecutive numbers 8 to 11 are enough.
        RenderSwitch(builder, 8, "jb-active", "form-check form-switch mb-2",
            L("Turn Jewel Bank on or off across game and website.", "Bật/tắt Ngân hàng ngọc."),
            L("Enable Jewel Bank", "Bật Ngân hàng ngọc"),
            _isActive, value => _isActive = value);
        RenderSwitch(builder, 9, "jb-website", "form-check form-switch mb-2",
            L("Allow players to check balances, withdraw jewels, and clear master skills on the website.", "Cho phép rút ngọc và tẩy master trên website."),
            L("Allow website withdrawals & clear master", "Cho phép thao tác trên website"),
            cfg.AllowWebsite, value => cfg.AllowWebsite = value);
        RenderSwitch(builder, 10, "jb-safezone", "form-check form-switch mb-2",
            L("Require players to stand inside a town safe zone in-game.", "Yêu cầu đứng trong vùng an toàn khi gửi/rút ngọc."),
            L("Require safe zone in-game", "Yêu cầu vùng an toàn trong game"),
            cfg.SafeZoneOnly, value => cfg.SafeZoneOnly = value);
        RenderSwitch(builder, 11, "jb-clearmaster", "form-check form-switch mb-3",
            L("Allow clearing spent master skill points back to MasterLevelUpPoints.", "Cho phép tẩy và hoàn lại điểm master."),
            L("Allow clearing master skill points", "Cho phép tẩy điểm kỹ năng master"),
            cfg.AllowClearMasterSkills, value => cfg.AllowClearMasterSkills = value);

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row g-2 mb-3");
        RenderNumberField(builder, 14, "jb-depfee",
            L("Flat Zen charged on deposit.", "Phí Zen khi gửi ngọc."),
            L("Deposit Zen fee", "Phí gửi (Zen)"),
            cfg.DepositZenFee, value => cfg.DepositZenFee = value);
        RenderNumberField(builder, 15, "jb-wdfee",
            L("Flat Zen charged on withdrawal.", "Phí Zen khi rút ngọc."),
            L("Withdraw Zen fee", "Phí rút (Zen)"),
            cfg.WithdrawZenFee, value => cfg.WithdrawZenFee = value);
        RenderNumberField(builder, 16, "jb-mzen",
            L("Zen fee to clear master skill tree.", "Phí Zen để tẩy bảng master."),
            L("Clear master (Zen)", "Phí tẩy master (Zen)"),
            cfg.ClearMasterZen, value => cfg.ClearMasterZen = value);
        RenderNumberField(builder, 17, "jb-mcoins",
            L("Coin cost to clear master skill tree.", "Phí Coin để tẩy bảng master."),
            L("Clear master (Coins)", "Phí tẩy master (Coin)"),
            cfg.ClearMasterCoins, value => cfg.ClearMasterCoins = value);

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "col-sm-2");
        builder.OpenElement(20, "label");
        builder.AddAttribute(21, "class", "form-label");
        builder.AddAttribute(22, "for", "jb-mtype");
        builder.AddContent(23, L("Coin type", "Loại coin"));
        builder.CloseElement();
        builder.OpenElement(24, "select");
        builder.AddAttribute(25, "class", "form-select");
        builder.AddAttribute(26, "id", "jb-mtype");
        // BindValue takes two sequence numbers, 27 and 28, so the option elements start at 29. The
        // enum is formatted and parsed with no culture.
        BindValue(builder, 27, cfg.ClearMasterCoinType, value => cfg.ClearMasterCoinType = value, null);
        // Distinct drops repeated values that GetValues returns when enum names share a value, so
        // each value gets one option. The option value must format the same way as the bound value
        // for the browser to select it.
        foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
        {
            builder.OpenElement(29, "option");
            builder.AddAttribute(30, "value", coinType);
            builder.AddContent(31, CashShopCoinCaption.Get(coinType));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col-sm-2");
        builder.OpenElement(34, "label");
        builder.AddAttribute(35, "class", "form-label");
        builder.AddAttribute(36, "for", "jb-file");
        builder.AddContent(37, L("State key", "Khóa lưu trữ"));
        builder.CloseElement();
        builder.OpenElement(38, "input");
        builder.AddAttribute(39, "class", "form-control");
        builder.AddAttribute(40, "id", "jb-file");
        // Uses 41 and 42, which is why the heading after it starts at 43.
        BindValue(builder, 41, cfg.FileName, value => cfg.FileName = value, null);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(43, "h3");
        builder.AddAttribute(44, "class", "h6 mt-3");
        builder.AddContent(45, L("Supported jewels", "Danh sách ngọc hỗ trợ"));
        builder.CloseElement();

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "table-responsive");
        builder.OpenElement(48, "table");
        builder.AddAttribute(49, "class", "table table-sm align-middle");
        builder.OpenElement(50, "thead");
        builder.OpenElement(51, "tr");
        RenderHeaderCell(builder, 52, L("Enabled", "Bật"));
        RenderHeaderCell(builder, 53, L("Key", "Mã"));
        RenderHeaderCell(builder, 54, L("English name", "Tên tiếng Anh"));
        RenderHeaderCell(builder, 55, L("Vietnamese name", "Tên tiếng Việt"));
        RenderHeaderCell(builder, 56, L("Group", "Nhóm"));
        RenderHeaderCell(builder, 57, L("Number", "Số hiệu"));
        RenderHeaderCell(builder, 58, L("Max/account", "Tối đa/TK"));
        builder.AddMarkupContent(59, "<th></th>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(60, "tbody");
        // Rows are matched by position because no key is set. Removing a middle row makes the rows
        // below it reuse the frames above.
        foreach (var jewel in cfg.Jewels)
        {
            builder.OpenElement(61, "tr");
            builder.OpenElement(62, "td");
            builder.OpenElement(63, "input");
            builder.AddAttribute(64, "class", "form-check-input");
            builder.AddAttribute(65, "type", "checkbox");
            // BindChecked takes sequences 66 and 67, so the first RenderCellInput starts at 68.
            BindChecked(builder, 66, jewel.Enabled, value => jewel.Enabled = value);
            builder.CloseElement();
            builder.CloseElement();

            // Text cells bind with no culture. The numeric cells below use InvariantCulture, so
            // values such as 10000 parse the same in every UI language.
            RenderCellInput(builder, 68, null, "width: 100px", jewel.Key, value => jewel.Key = value, null);
            RenderCellInput(builder, 69, null, null, jewel.NameEn, value => jewel.NameEn = value, null);
            RenderCellInput(builder, 70, null, null, jewel.NameVi, value => jewel.NameVi = value, null);
            RenderCellInput(builder, 71, "number", "width: 70px", jewel.Group, value => jewel.Group = value, CultureInfo.InvariantCulture);
            RenderCellInput(builder, 72, "number", "width: 80px", jewel.Number, value => jewel.Number = value, CultureInfo.InvariantCulture);
            RenderCellInput(builder, 73, "number", "width: 100px", jewel.MaxCapacity, value => jewel.MaxCapacity = value, CultureInfo.InvariantCulture);

            builder.OpenElement(74, "td");
            builder.OpenElement(75, "button");
            builder.AddAttribute(76, "type", "button");
            builder.AddAttribute(77, "class", "btn btn-sm btn-outline-danger");
            // Removes by reference, using the jewel captured for this row. The EventCallback
            // triggers a re-render afterwards.
            builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => cfg.Jewels.Remove(jewel)));
            builder.AddAttribute(79, "title", Resources.PageHelpHintDelete);
            builder.AddMarkupContent(80, "×");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "d-flex gap-2");
        builder.OpenElement(83, "button");
        builder.AddAttribute(84, "type", "button");
        builder.AddAttribute(85, "class", "btn btn-outline-secondary btn-sm");
        // Clicking the Add button calls AddJewel, which appends a new row to cfg.Jewels.
        builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddJewel));
        builder.AddAttribute(87, "title", Resources.PageHelpHintAdd);
        builder.AddContent(88, L("+ Add jewel", "+ Thêm ngọc"));
        builder.CloseElement();
        builder.OpenElement(89, "button");
        builder.AddAttribute(90, "type", "button");
        builder.AddAttribute(91, "class", "btn btn-primary");
        builder.AddAttribute(92, "id", "jb-save");
        // Disables Save only while a save runs. A render during the awaits in SaveAsync shows the
        // button disabled.
        builder.AddAttribute(93, "disabled", _isSaving);
        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(95, "title", Resources.PageHelpHintSave);
        builder.AddContent(96, Resources.Save);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the preview loaded by LoadAsync and the Run button. The preview reflects the stored
    /// FileName, not an unsaved edit.
    /// </summary>
    private void RenderImport(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "jb-import");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, Resources.JewelBankImportHeading);
        builder.CloseElement();
        builder.OpenElement(8, "p");
        builder.AddAttribute(9, "class", "text-muted mb-2");
        builder.AddContent(10, Resources.JewelBankImportDescription);
        builder.CloseElement();

        var preview = _importPreview;
        // Copying to a local keeps the null check and the reads below on one object.
        if (preview is not null)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "small mb-2");

            builder.OpenElement(13, "div");
            RenderCaption(builder, 14, Resources.JewelBankImportChecksum);
            builder.AddContent(15, " ");
            builder.OpenElement(16, "code");
            builder.AddContent(17, preview.InputChecksum);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            RenderCaption(builder, 19, Resources.JewelBankImportWouldImport);
            builder.AddContent(20, " ");
            builder.AddContent(21, preview.WouldImport.Count);
            builder.AddMarkupContent(22, " &nbsp;|&nbsp; ");
            RenderCaption(builder, 23, Resources.JewelBankImportAlready);
            builder.AddContent(24, " ");
            builder.AddContent(25, preview.AlreadyImported);
            builder.AddMarkupContent(26, " &nbsp;|&nbsp; ");
            RenderCaption(builder, 27, Resources.JewelBankImportConflicts);
            builder.AddContent(28, " ");
            builder.AddContent(29, preview.Conflicts.Count);
            builder.AddMarkupContent(30, " &nbsp;|&nbsp; ");
            RenderCaption(builder, 31, Resources.JewelBankImportUnknownAccounts);
            builder.AddContent(32, " ");
            builder.AddContent(33, preview.UnknownAccounts.Count);
            builder.CloseElement();

            // Totals and pending amounts render only when non-empty. Each is joined as key: value
            // pairs, so a map holding a with 3 and b with 5 renders as "a: 3, b: 5".
            if (preview.JsonTotals.Count > 0)
            {
                builder.OpenElement(34, "div");
                RenderCaption(builder, 35, Resources.JewelBankImportTotals);
                builder.AddContent(36, " ");
                builder.AddContent(37, string.Join(", ", preview.JsonTotals.Select(kv => $"{kv.Key}: {kv.Value}")));
                builder.CloseElement();
            }

            if (preview.JsonPending.Count > 0)
            {
                builder.OpenElement(38, "div");
                RenderCaption(builder, 39, Resources.JewelBankImportPending);
                builder.AddContent(40, " ");
                builder.AddContent(41, string.Join(", ", preview.JsonPending.Select(kv => $"{kv.Key}: {kv.Value}")));
                builder.CloseElement();
            }

            if (preview.WouldImport.Count > 0)
            {
                builder.OpenElement(42, "ul");
                builder.AddAttribute(43, "class", "mt-1 mb-0");
                // Lists at most 20 entries. The full count is already shown in the counts line
                // above.
                foreach (var entry in preview.WouldImport.Take(20))
                {
                    builder.OpenElement(44, "li");
                    builder.OpenElement(45, "code");
                    builder.AddContent(46, entry);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "text-muted");
                builder.AddContent(49, Resources.JewelBankImportNothing);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(50, "button");
        builder.AddAttribute(51, "type", "button");
        builder.AddAttribute(52, "class", "btn btn-outline-primary btn-sm");
        builder.AddAttribute(53, "id", "jb-run-import");
        builder.AddAttribute(54, "disabled", _isImporting);
        builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunImportAsync));
        builder.AddAttribute(56, "title", Resources.JewelBankImportRunHint);
        builder.AddContent(57, Resources.JewelBankImportRunButton);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the receipts as a table, one row per receipt, or an empty-state message when there
    /// are none.
    /// </summary>
    private void RenderReceipts(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card");
        builder.AddAttribute(2, "id", "jb-log");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, Resources.JewelBankReceiptsHeading);
        builder.CloseElement();

        // Shows the empty-state text instead of the table when nothing was loaded, including
        // before the first load.
        if (_receipts.Count == 0)
        {
            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "text-muted mb-0");
            builder.AddContent(10, Resources.JewelBankReceiptsEmpty);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "table-responsive");
            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "table table-sm align-middle");
            builder.OpenElement(15, "thead");
            builder.OpenElement(16, "tr");
            RenderHeaderCell(builder, 17, Resources.JewelBankColTime);
            RenderHeaderCell(builder, 18, Resources.JewelBankColAccount);
            RenderHeaderCell(builder, 19, Resources.JewelBankColKind);
            RenderHeaderCell(builder, 20, Resources.JewelBankColDetail);
            RenderHeaderCell(builder, 21, Resources.JewelBankColPending);
            RenderHeaderCell(builder, 22, Resources.JewelBankColSource);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "tbody");
            foreach (var receipt in _receipts)
            {
                builder.OpenElement(24, "tr");
                builder.OpenElement(25, "td");
                // Times are shown in the zone held by SydneyZone with minute precision.
                builder.AddContent(26, SydneyTime(receipt.CreatedAt));
                builder.CloseElement();
                builder.OpenElement(27, "td");
                builder.AddContent(28, receipt.LoginName);
                builder.CloseElement();
                builder.OpenElement(29, "td");
                builder.AddContent(30, receipt.Kind);
                builder.CloseElement();
                builder.OpenElement(31, "td");
                builder.OpenElement(32, "code");
                builder.AddContent(33, receipt.Detail);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(34, "td");
                // Shows key × count only when the count is positive and the key is present. For
                // example, key x with count 2 shows "x × 2", while count 0 or a null key shows
                // "-".
                builder.AddContent(35, receipt.PendingCount > 0 && receipt.PendingKey != null ? $"{receipt.PendingKey} × {receipt.PendingCount}" : "-");
                builder.CloseElement();
                builder.OpenElement(36, "td");
                builder.AddContent(37, receipt.Source);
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
    /// Wraps the switch in a region at the caller's sequence so its inner numbering can restart at
    /// 0. The setter writes either a page field or a configuration property.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string id, string cssClass, string title, string caption, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, "title", title);
        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "id", id);
        // Uses sequences 7 and 8, so the label starts at 9.
        BindChecked(builder, 7, value, setter);
        builder.CloseElement();
        builder.OpenElement(9, "label");
        builder.AddAttribute(10, "class", "form-check-label");
        builder.AddAttribute(11, "for", id);
        builder.AddContent(12, caption);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one Bootstrap column with a label and a numeric input bound with InvariantCulture,
    /// so parsing does not depend on the UI language.
    /// </summary>
    private void RenderNumberField(RenderTreeBuilder builder, int sequence, string id, string title, string caption, int value, Action<int> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-sm-2");
        builder.AddAttribute(2, "title", title);
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", "form-label");
        builder.AddAttribute(5, "for", id);
        builder.AddContent(6, caption);
        builder.CloseElement();
        builder.OpenElement(7, "input");
        builder.AddAttribute(8, "class", "form-control");
        builder.AddAttribute(9, "type", "number");
        // The min attribute limits only the browser control. Nothing in the binding rejects a
        // negative value.
        builder.AddAttribute(10, "min", "0");
        builder.AddAttribute(11, "id", id);
        // Uses sequences 12 and 13 inside the region.
        BindValue(builder, 12, value, setter, CultureInfo.InvariantCulture);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic so one helper serves the string and int columns. T is inferred from the value and
    /// setter passed in, and culture controls both formatting and parsing.
    /// </summary>
    private void RenderCellInput<T>(RenderTreeBuilder builder, int sequence, string? type, string? style, T value, Action<T> setter, CultureInfo? culture)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "class", "form-control form-control-sm");
        builder.AddAttribute(3, "type", type);
        builder.AddAttribute(4, "style", style);
        BindValue(builder, 5, value, setter, culture);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The region lets each caller pass any sequence while the th frames inside keep fixed numbers.
    /// </summary>
    private static void RenderHeaderCell(RenderTreeBuilder builder, int sequence, string caption)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        builder.AddContent(1, caption);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the caption in bold with a trailing colon. Callers add their own space and value
    /// after it.
    /// </summary>
    private static void RenderCaption(RenderTreeBuilder builder, int sequence, string caption)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "strong");
        builder.AddContent(1, caption);
        builder.AddContent(2, ":");
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BindChecked(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter)
    {
        builder.AddAttribute(sequence, "checked", BindConverter.FormatValue(value));
        // The binder receives the current value and calls setter with the parsed bool when the
        // input changes.
        builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        // Must come right after the onchange attribute. It tells the renderer that this handler
        // updates checked, so the element's state and the field stay in step.
        builder.SetUpdatesAttributeName("checked");
    }

    /// <summary>
    /// Same pairing as BindChecked, but for the value attribute, and it formats and parses with the
    /// given culture. Callers must leave sequence + 1 unused.
    /// </summary>
    private void BindValue<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setter, CultureInfo? culture)
    {
        // A null culture leaves the choice of culture to BindConverter's own default.
        builder.AddAttribute(sequence, "value", BindConverter.FormatValue(value, culture));
        builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, culture));
        builder.SetUpdatesAttributeName("value");
    }
}
