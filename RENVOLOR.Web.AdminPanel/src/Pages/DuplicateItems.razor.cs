/*
 * Shows the duplicate-item plug-in's stored cases and lets an admin close them, run a scan and
 * save the plug-in's active state. LoadAsync reads the stored plug-in settings, opens the case
 * store named by the configuration's FileName and snapshots its data into _data; BuildRenderTree
 * only renders that snapshot. ScanNowAsync, ResolveAsync and SaveAsync each change stored state
 * and then call LoadAsync again, so the page always re-reads the store instead of patching _data
 * in place. Per-case note text lives in _notes, keyed by serial, and is seeded during loading so
 * rendering can index it directly.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using RENVOLOR.GameLogic.PlugIns.DuplicateItems;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The admin page for the duplicate item plug-in: shows the cases it found (each
/// with the accounts, characters and items involved), lets the admin mark a case
/// decided after removing the copies in the account editor, and scans the database
/// right now. The plug-in settings are saved through the panel operations.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/duplicate-items")]
public class DuplicateItems : ComponentBase
{
    /// <summary>
    /// Holds the note typed for each open case, keyed by its serial. LoadAsync seeds an empty entry
    /// for every open case, so the indexer in BuildRenderTree finds each open serial. TryAdd keeps
    /// text that is already typed across reloads.
    /// </summary>
    private readonly Dictionary<Guid, string> _notes = new();

    /// <summary>
    /// This is the store snapshot from the last load. Rendering reads only this object, so changes
    /// to the store show up only after LoadAsync runs again.
    /// </summary>
    private DuplicateItemsData _data = new();
    /// <summary>
    /// This is the switch's local value. It reaches the plug-in only when SaveAsync compares it
    /// with the stored active flag.
    /// </summary>
    private bool _isActive = true;
    /// <summary>
    /// It starts true, so the first render shows only the header and the loading text until
    /// OnInitializedAsync finishes.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isScanning;
    private bool _hasDatabase;
    /// <summary>
    /// The loaded plug-in configuration. Its FileName selects the case store file for every read,
    /// scan and resolve, and FreezeDuplicates is passed on to Refresh.
    /// </summary>
    private DuplicateItemsConfiguration _configuration = new();

    /// <summary>
    /// Gets or sets the persistence context provider.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    /// <summary>
    /// Gets or sets the plug-in operations.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = default!;

    /// <summary>
    /// Gets or sets the toast service.
    /// </summary>
    [Inject]
    private RENVOLOR.Web.Shared.Components.Toast.IToastService ToastService { get; set; } = default!;

    /// <summary>
    /// Gets or sets the logger.
    /// </summary>
    [Inject]
    private ILogger<DuplicateItems> Logger { get; set; } = default!;

    /// <summary>
    /// Gets or sets the authentication state (the admin's name is recorded on each
    /// decision).
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationState { get; set; }

    /// <inheritdoc />
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per call site, and the ones inside the loops repeat on every
        // iteration. Blazor's diffing relies on this, so new calls need new unique constants
        // rather than computed values.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Duplicate items", "Đồ nhân bản"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Duplicate items", "Đồ nhân bản"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");
        builder.OpenElement(9, "h1");
        builder.AddContent(10, L("Duplicate items", "Đồ nhân bản"));
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");
        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextDuplicateItems);
        builder.CloseComponent();

        // While loading, only the title, breadcrumb and help are emitted, and the method returns
        // before any _data-dependent markup.
        if (this._isLoading)
        {
            builder.OpenElement(14, "p");
            builder.AddContent(15, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Switch and save button.
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex flex-wrap gap-3 align-items-center mb-3");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "form-check form-switch mb-0");
        // This follows the standard bind pattern. FormatValue renders the bool, the binder writes
        // the new checked value into _isActive, and SetUpdatesAttributeName keeps the checked
        // attribute in sync. Nothing is persisted here.
        builder.OpenElement(20, "input");
        builder.AddAttribute(21, "class", "form-check-input");
        builder.AddAttribute(22, "id", "duplicate-active");
        builder.AddAttribute(23, "type", "checkbox");
        builder.AddAttribute(24, "checked", BindConverter.FormatValue(this._isActive));
        builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => this._isActive = value, this._isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n            ");
        builder.OpenElement(27, "label");
        builder.AddAttribute(28, "class", "form-check-label");
        builder.AddAttribute(29, "for", "duplicate-active");
        builder.AddContent(30, L("Enabled", "Bật kiểm tra đồ nhân bản"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(31, "\n        ");
        builder.OpenElement(32, "button");
        builder.AddAttribute(33, "type", "button");
        builder.AddAttribute(34, "class", "btn btn-sm btn-primary");
        builder.AddAttribute(35, "id", "duplicate-save");
        builder.AddAttribute(36, "title", Resources.PageHelpHintSave);
        builder.AddAttribute(37, "disabled", this._isSaving);
        // Blazor re-renders after the handler's first await and again when it completes, so the
        // disabled state from _isSaving shows while saving.
        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.SaveAsync));
        builder.AddContent(39, Resources.Save);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(40, "\n    ");

        // Scan status.
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "d-flex flex-wrap gap-2 align-items-center mb-3");
        builder.AddAttribute(43, "id", "duplicate-status");
        builder.OpenElement(44, "span");
        builder.AddContent(45, L("Last scan (Sydney):", "Lần quét gần nhất (giờ Sydney):"));
        builder.AddContent(46, " ");
        builder.OpenElement(47, "strong");
        // A null LastScanUtc shows the "not yet" text. Otherwise the time from
        // HostSettings.ConvertFromUtc is shown.
        builder.AddContent(48, this._data.LastScanUtc is { } lastScan ? SydneyTime(lastScan) : L("not yet", "chưa có"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\n        ");
        builder.OpenElement(50, "span");
        builder.AddAttribute(51, "class", "ms-2");
        builder.AddContent(52, L($"Serials given then: {this._data.LastScanSerialsGiven}", $"Số serial gắn lần đó: {this._data.LastScanSerialsGiven}"));
        builder.CloseElement();
        builder.AddMarkupContent(53, "\n        ");
        builder.OpenElement(54, "button");
        builder.AddAttribute(55, "type", "button");
        builder.AddAttribute(56, "class", "btn btn-sm btn-outline-primary ms-auto");
        // Scanning needs ItemSerials.Database, so the button is disabled when there is none, and
        // also while a scan started here is still running.
        builder.AddAttribute(57, "disabled", this._isScanning || !this._hasDatabase);
        builder.AddAttribute(58, "title", L("Scan the database for duplicates now (otherwise it runs every hour).", "Quét cơ sở dữ liệu tìm đồ nhân bản ngay (bình thường chạy mỗi giờ)."));
        builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.ScanNowAsync));
        builder.AddContent(60, L("Scan now", "Quét ngay"));
        builder.CloseElement();
        builder.CloseElement();

        // _hasDatabase is captured in LoadAsync, so this notice reflects the database state at the
        // last load.
        if (!this._hasDatabase)
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "alert alert-secondary");
            builder.AddAttribute(63, "role", "status");
            builder.AddContent(64, L("This server has no database (demo): there's nothing to scan.", "Máy chủ này không có cơ sở dữ liệu (bản demo): không có gì để quét."));
            builder.CloseElement();
        }

        // Open cases.
        List<DuplicateItemCase> openCases = this._data.Cases
            .Where(c => !c.Resolved)
            .OrderByDescending(c => c.FoundAtUtc)
            .ToList();
        // The heading count comes from the unresolved cases, which are ordered newest FoundAtUtc
        // first.
        builder.OpenElement(65, "h2");
        builder.AddAttribute(66, "class", "h5");
        builder.AddContent(67, L($"Frozen, waiting for a decision ({openCases.Count})", $"Đang đóng băng, chờ quyết định ({openCases.Count})"));
        builder.CloseElement();
        // With zero open cases, only this paragraph appears under the heading, and the loop below
        // adds nothing.
        if (openCases.Count == 0)
        {
            builder.OpenElement(68, "p");
            builder.AddAttribute(69, "class", "text-muted");
            builder.AddAttribute(70, "id", "duplicate-none");
            builder.AddContent(71, L("No duplicates found.", "Không có đồ nhân bản."));
            builder.CloseElement();
        }

        foreach (DuplicateItemCase duplicateCase in openCases)
        {
            builder.OpenElement(72, "section");
            builder.AddAttribute(73, "class", "card mb-3 duplicate-case");
            // The serial is a Guid written as an attribute, so each case section can be found by
            // its serial in the markup.
            builder.AddAttribute(74, "data-serial", duplicateCase.Serial);
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "card-body");

            builder.OpenElement(77, "p");
            builder.AddAttribute(78, "class", "mb-1");
            builder.OpenElement(79, "strong");
            // The item name shown is the first entry's name. A case with no entries renders
            // nothing here.
            builder.AddContent(80, duplicateCase.Items.FirstOrDefault()?.ItemName);
            builder.CloseElement();
            builder.AddMarkupContent(81, " · ");
            builder.AddContent(82, L("serial", "serial"));
            builder.AddContent(83, " ");
            builder.OpenElement(84, "code");
            builder.AddContent(85, duplicateCase.Serial);
            builder.CloseElement();
            builder.AddMarkupContent(86, " · ");
            builder.AddContent(87, L("found", "phát hiện"));
            builder.AddContent(88, " ");
            builder.AddContent(89, SydneyTime(duplicateCase.FoundAtUtc));
            builder.CloseElement();
            builder.AddMarkupContent(90, "\n                ");

            builder.OpenElement(91, "table");
            builder.AddAttribute(92, "class", "table table-sm mb-2");
            builder.OpenElement(93, "thead");
            builder.OpenElement(94, "tr");
            builder.OpenElement(95, "th");
            builder.AddContent(96, L("Account", "Tài khoản"));
            builder.CloseElement();
            builder.OpenElement(97, "th");
            builder.AddContent(98, L("Character", "Nhân vật"));
            builder.CloseElement();
            builder.OpenElement(99, "th");
            builder.AddContent(100, L("Where", "Ở đâu"));
            builder.CloseElement();
            builder.OpenElement(101, "th");
            builder.AddContent(102, L("Level", "Cấp"));
            builder.CloseElement();
            builder.OpenElement(103, "th");
            builder.AddContent(104, L("Item id", "Mã vật phẩm"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(105, "\n                    ");
            builder.OpenElement(106, "tbody");
            // There is one row per entry, so a serial held by three items gives three rows.
            foreach (DuplicateItemCaseEntry entry in duplicateCase.Items)
            {
                builder.OpenElement(107, "tr");
                builder.OpenElement(108, "td");
                builder.AddContent(109, entry.AccountLogin);
                builder.CloseElement();
                builder.OpenElement(110, "td");
                builder.AddContent(111, entry.CharacterName);
                builder.CloseElement();
                builder.OpenElement(112, "td");
                // PlaceLabel turns the stored place string into a readable label. Unknown values
                // fall back to the held label.
                builder.AddContent(113, PlaceLabel(entry.Place));
                builder.CloseElement();
                builder.OpenElement(114, "td");
                // Level is rendered after a literal plus sign, so level 7 shows as "+7".
                builder.AddContent(115, "+");
                builder.AddContent(116, entry.Level);
                builder.CloseElement();
                builder.OpenElement(117, "td");
                builder.OpenElement(118, "code");
                builder.AddContent(119, entry.ItemId);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(120, "\n                ");

            builder.OpenElement(121, "p");
            builder.AddAttribute(122, "class", "small text-muted mb-2");
            builder.AddContent(123, L("Remove the copies you don't want in the account editor (Accounts), then mark the case decided: the remaining items aren't frozen any more.", "Xóa các bản sao không muốn giữ trong trình sửa tài khoản (Accounts), rồi đánh dấu đã quyết định: các món còn lại hết bị đóng băng."));
            builder.CloseElement();
            builder.AddMarkupContent(124, "\n                ");

            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "d-flex gap-2");
            builder.OpenElement(127, "input");
            builder.AddAttribute(128, "class", "form-control form-control-sm");
            builder.AddAttribute(129, "style", "max-width: 28rem");
            builder.AddAttribute(130, "placeholder", L("Note (what you decided)", "Ghi chú (bạn đã quyết định gì)"));
            // Reading _notes[serial] relies on LoadAsync having seeded every open serial. The
            // binder writes edits back under the same serial, and ResolveAsync later reads them.
            builder.AddAttribute(131, "value", BindConverter.FormatValue(this._notes[duplicateCase.Serial]));
            builder.AddAttribute(132, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => this._notes[duplicateCase.Serial] = value, this._notes[duplicateCase.Serial]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(133, "\n                    ");
            builder.OpenElement(134, "button");
            builder.AddAttribute(135, "type", "button");
            builder.AddAttribute(136, "class", "btn btn-sm btn-success");
            builder.AddAttribute(137, "title", L("Unfreeze these items and close the case.", "Bỏ đóng băng các món này và đóng vụ việc."));
            // The lambda captures this iteration's serial, so each button resolves its own case.
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.ResolveAsync(duplicateCase.Serial)));
            builder.AddContent(139, L("Mark decided", "Đánh dấu đã quyết định"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        // Decided cases (the latest 50).
        List<DuplicateItemCase> decidedCases = this._data.Cases
            .Where(c => c.Resolved)
            .OrderByDescending(c => c.ResolvedAtUtc)
            .Take(50)
            .ToList();
        // This section shows up to the 50 most recent decided cases, ordered by ResolvedAtUtc
        // descending. In that ordering a null ResolvedAtUtc sorts after every value. The whole
        // section is omitted when there are none.
        if (decidedCases.Count > 0)
        {
            builder.OpenElement(140, "h2");
            builder.AddAttribute(141, "class", "h5 mt-4");
            builder.AddContent(142, L("Decided", "Đã quyết định"));
            builder.CloseElement();
            builder.AddMarkupContent(143, "\n        ");
            builder.OpenElement(144, "table");
            builder.AddAttribute(145, "class", "table table-sm");
            builder.OpenElement(146, "thead");
            builder.OpenElement(147, "tr");
            builder.OpenElement(148, "th");
            builder.AddContent(149, L("Item", "Vật phẩm"));
            builder.CloseElement();
            builder.OpenElement(150, "th");
            builder.AddContent(151, L("Accounts", "Tài khoản"));
            builder.CloseElement();
            builder.OpenElement(152, "th");
            builder.AddContent(153, L("Decided (Sydney)", "Quyết định lúc (giờ Sydney)"));
            builder.CloseElement();
            builder.OpenElement(154, "th");
            builder.AddContent(155, L("By", "Bởi"));
            builder.CloseElement();
            builder.OpenElement(156, "th");
            builder.AddContent(157, L("Note", "Ghi chú"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(158, "\n            ");
            builder.OpenElement(159, "tbody");
            foreach (DuplicateItemCase decided in decidedCases)
            {
                builder.OpenElement(160, "tr");
                builder.OpenElement(161, "td");
                builder.AddContent(162, decided.Items.FirstOrDefault()?.ItemName);
                builder.CloseElement();
                builder.OpenElement(163, "td");
                // Logins are de-duplicated before joining. Entries from "a", "a" and "b" render as
                // "a, b".
                builder.AddContent(164, string.Join(", ", decided.Items.Select(i => i.AccountLogin).Distinct()));
                builder.CloseElement();
                builder.OpenElement(165, "td");
                // A decided case without a ResolvedAtUtc gets an empty cell instead of a formatted
                // time.
                builder.AddContent(166, decided.ResolvedAtUtc is { } resolvedAt ? SydneyTime(resolvedAt) : string.Empty);
                builder.CloseElement();
                builder.OpenElement(167, "td");
                builder.AddContent(168, decided.ResolvedBy);
                builder.CloseElement();
                builder.OpenElement(169, "td");
                builder.AddContent(170, decided.Note);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// It picks the Vietnamese text when the current UI culture's two-letter language is "vi", in
    /// any letter case, so "vi-VN" gives the second argument. Every other culture gets the English
    /// text.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi : en;

    /// <summary>
    /// The result of HostSettings.ConvertFromUtc is formatted with the invariant culture, so times
    /// read like "2024-01-02 13:05" whatever the UI culture is.
    /// </summary>
    private static string SydneyTime(DateTime utc)
        => HostSettings.ConvertFromUtc(utc).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>
    /// Matching is exact and case-sensitive. Only "inventory" and "vault" get their own labels, and
    /// every other value, including empty, gets the held label.
    /// </summary>
    private static string PlaceLabel(string place)
        => place switch
        {
            "inventory" => L("bag", "túi đồ"),
            "vault" => L("vault", "rương"),
            _ => L("held (market, escrow or another vault page)", "đang giữ (chợ, ký gửi hoặc trang rương khác)"),
        };

    /// <summary>
    /// It re-reads everything from storage and replaces the page state. Any exception is logged and
    /// shown as a toast, and the finally block always clears the loading flag so the page leaves
    /// the loading view.
    /// </summary>
    private async Task LoadAsync()
    {
        this._isLoading = true;
        try
        {
            (bool exists, bool active, DuplicateItemsConfiguration? configuration) stored =
                await RENVOLOR.Web.AdminPanel.API.PlugInSettings
                    .ReadStoredAsync<DuplicateItemsConfiguration>(
                        this.PersistenceContextProvider, typeof(DuplicateItemsPlugIn))
                    .ConfigureAwait(true);
            // A missing stored record counts as active. With exists false the switch shows on, and
            // with exists true it mirrors the stored active flag.
            this._isActive = !stored.exists || stored.active;
            // A missing stored configuration falls back to a default one, so FileName is still
            // available to open the store.
            this._configuration = stored.configuration ?? new DuplicateItemsConfiguration();
            // The identity projection returns the store's data object itself as the snapshot that
            // rendering reads.
            this._data = DuplicateItemsStore.Open(this._configuration.FileName)
                .Read(data => data);
            // This flag drives both the scan button's disabled state and the no-database notice.
            this._hasDatabase = ItemSerials.Database is not null;
            foreach (DuplicateItemCase open in this._data.Cases.Where(c => !c.Resolved))
            {
                this._notes.TryAdd(open.Serial, string.Empty);
            }
        }
        catch (Exception exception)
        {
            this.Logger.LogError(exception, "The duplicate items couldn't be read.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            this._isLoading = false;
        }
    }

    /// <summary>
    /// It returns without doing anything when no database is registered. The button is normally
    /// disabled then, but this guard covers a registration that changed after the last load.
    /// </summary>
    private async Task ScanNowAsync()
    {
        IItemSerialDatabase? database = ItemSerials.Database;
        if (database is null)
        {
            return;
        }

        this._isScanning = true;
        try
        {
            // FileName is copied before Task.Run, so the background scan uses a plain string
            // instead of reading the component's field from another thread.
            string fileName = this._configuration.FileName;
            // The scan runs on the thread pool so the render thread stays responsive.
            // ConfigureAwait(true) brings the continuation back to the component's context before
            // touching toasts and fields.
            IReadOnlyList<DuplicateItemCase> found = await Task.Run(
                () => DuplicateItemsPlugIn.Scan(database, fileName, this.Logger)).ConfigureAwait(true);
            // The toast reports how many cases the scan returned, for example "Scan done: 2 new
            // case(s)."
            this.ToastService.ShowSuccess(
                L($"Scan done: {found.Count} new case(s).", $"Đã quét xong: {found.Count} vụ mới."));
        }
        catch (Exception exception)
        {
            this.Logger.LogError(exception, "The duplicate scan failed.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            // The scanning flag is cleared before reloading, and the reload runs whether the scan
            // succeeded or failed.
            this._isScanning = false;
        }

        await this.LoadAsync().ConfigureAwait(true);
    }

    private async Task ResolveAsync(Guid serial)
    {
        // The decision is recorded under the signed-in user's name. When there is no
        // authentication state or the identity has no name, it falls back to "admin".
        string by = (this.AuthenticationState is { } authentication
            ? (await authentication.ConfigureAwait(true)).User.Identity?.Name
            : null) ?? "admin";
        // A serial with no typed note is resolved with an empty note.
        string note = this._notes.TryGetValue(serial, out string? typed) ? typed : string.Empty;
        // Resolve runs inside the store's Mutate, and its result is returned in both tuple slots.
        // changed takes Mutate's result and only decides whether the success toast shows.
        bool changed = DuplicateItemsStore.Open(this._configuration.FileName).Mutate(data =>
        {
            bool wasDecided = DuplicateItemsEngine.Resolve(data, serial, by, note, DateTime.UtcNow);
            return (wasDecided, wasDecided);
        });
        // Refresh runs even when nothing changed, passing the same file name and FreezeDuplicates
        // setting that the store uses.
        DuplicateItemsPlugIn.Refresh(this._configuration.FileName, this._configuration.FreezeDuplicates);
        if (changed)
        {
            this.ToastService.ShowSuccess(
                L("Decided: the items aren't frozen any more.", "Đã quyết định: các món hết bị đóng băng."));
        }

        // Reloading moves a resolved case from the open list to the decided table.
        await this.LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Saving is a two-step exchange with the panel operations. A call with apply false returns a
    /// preview whose confirmationToken, if present, is sent back with apply true. If the preview
    /// carries no token, nothing is applied.
    /// </summary>
    private async Task SaveAsync()
    {
        this._isSaving = true;
        try
        {
            Guid plugInId = typeof(DuplicateItemsPlugIn).GUID;
            RENVOLOR.PlugIns.PlugInConfiguration envelope = new();
            envelope.SetConfiguration(this._configuration);
            // The configuration is serialized through a PlugInConfiguration envelope. A null
            // CustomConfiguration is sent as an empty JSON object.
            string config = envelope.CustomConfiguration ?? "{}";
            JsonObject? preview = await this.PluginOperations.ReplaceFromPanelAsync(
                plugInId, this._configuration, config, apply: false, confirmationToken: null)
                .ConfigureAwait(true);
            // The null-forgiving operator means a null preview throws here. The catch block below
            // turns that into a logged error and a toast.
            string? token = preview!["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await this.PluginOperations.ReplaceFromPanelAsync(
                    plugInId, this._configuration, config, apply: true, confirmationToken: token)
                    .ConfigureAwait(true);
            }

            (bool exists, bool active, DuplicateItemsConfiguration? configuration) stored =
                await RENVOLOR.Web.AdminPanel.API.PlugInSettings
                    .ReadStoredAsync<DuplicateItemsConfiguration>(
                        this.PersistenceContextProvider, typeof(DuplicateItemsPlugIn))
                    .ConfigureAwait(true);
            // The active state is sent only when it differs from storage, using the same
            // preview-then-apply token exchange.
            if (stored.active != this._isActive)
            {
                JsonObject? activePreview = await this.PluginOperations
                    .SetActiveAsync(plugInId, this._isActive, apply: false, confirmationToken: null)
                    .ConfigureAwait(true);
                string? activeToken = activePreview!["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await this.PluginOperations
                        .SetActiveAsync(plugInId, this._isActive, apply: true, confirmationToken: activeToken)
                        .ConfigureAwait(true);
                }
            }

            this.ToastService.ShowSuccess(L("Saved duplicate items settings.", "Đã lưu cài đặt đồ nhân bản."));
            // The reload runs inside the try block, so a failed save skips it and leaves the
            // current page state as it is.
            await this.LoadAsync().ConfigureAwait(true);
        }
        catch (Exception exception)
        {
            this.Logger.LogError(exception, "Error saving Duplicate Items settings.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            this._isSaving = false;
        }
    }
}
