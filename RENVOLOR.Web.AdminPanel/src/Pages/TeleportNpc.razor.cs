/*
 * Edits the stored settings of the Teleport NPC plug-in through an admin page that is built by
 * hand in a render tree. OnInitializedAsync picks English or Vietnamese text and calls LoadAsync,
 * which reads the stored configuration and the plug-in's active flag into fields. The rendered
 * inputs bind straight to those fields and to a private copy of the configuration. SaveAsync
 * cleans that copy, writes it through a two-step confirmation call, switches the active state only
 * if it differs from the store, and then reloads. The L helper chooses each label's language at
 * render time, so switching language only needs a re-render.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using System.Globalization;
using System.Text.Json;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

using RENVOLOR.GameLogic.PlugIns.TeleportNpc;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;

using AdminApi = RENVOLOR.Web.AdminPanel.API.PlugInSettings;

/// <summary>
/// Admin panel page for TeleportNpcPlugIn — configure the Teleport NPC menu.
/// </summary>
[Authorize]
[Route("/teleport-npc")]
#pragma warning disable CA1506
public class TeleportNpc : ComponentBase
{
    /// <summary>
    /// Filled by the framework's injection before OnInitializedAsync runs; the default! initialiser
    /// only silences nullable warnings.
    /// </summary>
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<TeleportNpc> Logger { get; set; } = default!;

    /// <summary>
    /// Starts as true so the first render, which happens before LoadAsync finishes, shows the
    /// loading text instead of the form.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// The page's own working copy of the settings. It stays null until a load succeeds, and every
    /// edit and row operation returns early while it is null.
    /// </summary>
    private TeleportNpcConfiguration? _configuration;
    /// <summary>
    /// Plug-in active state, kept apart from the configuration. SaveAsync copies it into
    /// cfg.Enabled and also uses it to decide whether SetActiveAsync has to be called.
    /// </summary>
    private bool _isActive;
    private bool _isSaving;
    private bool _isVi;
    /// <summary>
    /// Raw text of the NPC number input. It is parsed only on save, and LoadAsync replaces this
    /// starting text with the stored list.
    /// </summary>
    private string _npcNumbersText = "247, 540";

    protected override Task OnInitializedAsync()
    {
        // Any UI culture whose two-letter language is not "vi" (for example "en" or "de") falls
        // back to English labels; the language buttons can change this later.
        _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    /// <summary>
    /// Turns free text into a list of distinct positive NPC numbers in the order they first appear.
    /// Example: "247; 540 247 -3 abc 0" splits into six tokens and gives [247, 540], because the
    /// repeat, the negative, the non-number and the zero are all dropped. A token outside the short
    /// range fails TryParse and is skipped as well. Null or empty input gives an empty list.
    /// </summary>
    private static List<short> ParseNpcNumbers(string raw)
    {
        var list = new List<short>();
        foreach (var token in (raw ?? string.Empty).Split([',', ';', ' '], StringSplitOptions.RemoveEmptyEntries))
        {
            // Invariant culture keeps parsing the same whatever the UI language, and the Contains
            // check removes repeats while keeping the first position.
            if (short.TryParse(token.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var npc) && npc > 0 && !list.Contains(npc))
            {
                list.Add(npc);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns the Vietnamese string when _isVi is set and the English one otherwise; labels are
    /// chosen again on every render.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Called through an EventCallback with this component as receiver, so the framework re-renders
    /// afterwards and every L call picks the new language.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    /// <summary>
    /// Adds one enabled row with starter values to the in-memory list; nothing is stored until
    /// Save.
    /// </summary>
    private void AddDestination()
    {
        if (_configuration == null)
        {
            return;
        }

        // The number comes from the current row count. With three rows the new row gets Id
        // "dest_4" and names "Destination 4" / "Điểm đến 4".
        var next = _configuration.Destinations.Count + 1;
        _configuration.Destinations.Add(new TeleportDestinationConfig
        {
            Id = $"dest_{next}",
            Enabled = true,
            NameEn = $"Destination {next}",
            NameVi = $"Điểm đến {next}",
            MapNumber = 0,
            TargetX = 130,
            TargetY = 127,
            MinLevel = 1,
            ZenCost = 1000,
        });
    }

    /// <summary>
    /// Deletes the row at the given position in memory. An index outside 0..Count-1 is ignored
    /// instead of throwing.
    /// </summary>
    private void RemoveDestination(int index)
    {
        if (_configuration == null || index < 0 || index >= _configuration.Destinations.Count)
        {
            return;
        }

        _configuration.Destinations.RemoveAt(index);
    }

    /// <summary>
    /// Swaps the whole destination list for the plug-in's default list, leaving the other settings
    /// as they are. The toast reminds the user that Save is still needed.
    /// </summary>
    private void RestoreDefaults()
    {
        if (_configuration == null)
        {
            return;
        }

        _configuration.Destinations = TeleportNpcConfiguration.CreateDefaultDestinations();
        ToastService.ShowSuccess(L(
            "Restored starter destinations (click Save to apply).",
            "Đã khôi phục danh sách mẫu (bấm Lưu để áp dụng)."));
    }

    /// <summary>
    /// Reads the stored configuration and active flag, then refreshes every bound field. On failure
    /// it logs, shows a toast and leaves the earlier fields as they were, and the finally block
    /// always clears the loading flag.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // ConfigureAwait(true) keeps the continuation on the component's synchronization
            // context, where the fields and rendering must be touched.
            var (found, isActive, configuration) = await AdminApi.ReadStoredAsync<TeleportNpcConfiguration>(
                    PersistenceContextProvider, typeof(TeleportNpcPlugIn), default)
                .ConfigureAwait(true);

            _isActive = isActive;
            // If nothing is stored, a new default configuration is used, so the page always has
            // something to edit after a successful load.
            var loaded = configuration ?? new TeleportNpcConfiguration();
            // Serialising and then deserialising builds a new object graph, so edits on the page
            // change only this copy and not the object that was read. If deserialising gives null,
            // a fresh default is used.
            _configuration = JsonSerializer.Deserialize<TeleportNpcConfiguration>(
                JsonSerializer.Serialize(loaded))
                ?? new TeleportNpcConfiguration();
            // A null NPC list turns into an empty string. A list [247, 540] becomes "247, 540".
            _npcNumbersText = string.Join(", ", _configuration.NpcNumbers ?? []);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error loading Teleport NPC configuration.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Order matters here: clean the copy, write the configuration, compare the active state with
    /// the store, switch it if needed, then reload. Returns at once if no configuration is loaded,
    /// and the finally block always clears _isSaving.
    /// </summary>
    private async Task SaveAsync()
    {
        if (_configuration is not { } cfg)
        {
            return;
        }

        // Disables the Save button on the next render while the save is running.
        _isSaving = true;
        try
        {
            // The switch only changes _isActive, so it is copied into the configuration here
            // before writing.
            cfg.Enabled = _isActive;
            // Parsed now rather than as the user types, so a half-typed value in the input never
            // reaches the list.
            cfg.NpcNumbers = ParseNpcNumbers(_npcNumbersText);

            // Null text becomes empty and is trimmed. Negative level, reset and Zen values are
            // raised to 0, so a MinLevel of -5 is saved as 0 and 200 stays 200.
            foreach (var destination in cfg.Destinations)
            {
                destination.Id = (destination.Id ?? string.Empty).Trim();
                destination.NameEn = (destination.NameEn ?? string.Empty).Trim();
                destination.NameVi = (destination.NameVi ?? string.Empty).Trim();
                destination.MinLevel = Math.Max(0, destination.MinLevel);
                destination.MaxLevel = Math.Max(0, destination.MaxLevel);
                destination.MinResets = Math.Max(0, destination.MinResets);
                destination.ZenCost = Math.Max(0, destination.ZenCost);
            }

            // Wraps the cleaned settings in a plug-in configuration object. Its
            // CustomConfiguration text is the JSON that gets written, with "{}" used when that
            // text is null.
            var configuration = new RENVOLOR.PlugIns.PlugInConfiguration();
            configuration.SetConfiguration(cfg);
            var json = configuration.CustomConfiguration ?? "{}";

            // The plug-in is identified by the GUID of the TeleportNpcPlugIn type.
            var id = typeof(TeleportNpcPlugIn).GUID;
            // First call of a two-step write: a false flag and no token. If the result carries a
            // confirmationToken, a second call with true and that token follows; if there is no
            // such key, the second call is skipped.
            var editResult = await PluginOperations.ReplaceFromPanelAsync(id, cfg, json, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            var editToken = editResult["confirmationToken"]?.GetValue<string>();
            if (editToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(id, cfg, json, true, editToken, cancellationToken: default).ConfigureAwait(true);
            }

            // Reads the stored active flag again after the write, so the state call below happens
            // only when the flag really has to change.
            var (_, currentActive, _) = await AdminApi.ReadStoredAsync<TeleportNpcConfiguration>(
                    PersistenceContextProvider, typeof(TeleportNpcPlugIn), default)
                .ConfigureAwait(true);
            if (currentActive != _isActive)
            {
                // Same two-step pattern as the configuration write: a call without a token, then a
                // confirming call only if a token comes back.
                var stateResult = await PluginOperations.SetActiveAsync(id, _isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
                var stateToken = stateResult["confirmationToken"]?.GetValue<string>();
                if (stateToken is not null)
                {
                    await PluginOperations.SetActiveAsync(id, _isActive, true, stateToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            ToastService.ShowSuccess(L(
                "Teleport NPC settings saved.",
                "Đã lưu cài đặt NPC Dịch Chuyển."));
            // Reloads from the store so the form shows what was saved, including the NPC text
            // rebuilt from the parsed list. LoadAsync handles its own errors.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException exception)
        {
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving Teleport NPC settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so the framework can compare renders. Each
    /// helper opens its own region, which gives its elements their own numbering from zero.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, L("Teleport NPC", "NPC Dịch Chuyển"))));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(6, "h3");
        builder.AddAttribute(7, "class", "mb-0");
        builder.AddContent(8, L("Teleport NPC", "NPC Dịch Chuyển"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextTeleportNpc);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildHelpContent);
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "btn-group btn-group-sm");
        builder.AddAttribute(14, "role", "group");
        builder.AddAttribute(15, "aria-label", L("Language", "Ngôn ngữ"));
        AddLanguageButton(builder, 16, false, Resources.PageHelpHintLanguageEn, "English");
        AddLanguageButton(builder, 17, true, Resources.PageHelpHintLanguageVi, "Tiếng Việt");
        builder.CloseElement();
        builder.CloseElement();

        // While loading, only the header and a message are rendered; the early return skips the
        // form.
        if (_isLoading)
        {
            builder.OpenElement(18, "p");
            builder.AddContent(19, L("Loading Teleport NPC configuration...", "Đang tải cấu hình NPC Dịch Chuyển..."));
            builder.CloseElement();
            return;
        }

        // Left null after a failed first load, in which case the page shows only the header and
        // language buttons.
        if (_configuration is not { } cfg)
        {
            return;
        }

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "card mb-3");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "card-header fw-semibold");
        builder.AddContent(24, L("General Settings", "Cài Đặt Chung"));
        builder.CloseElement();
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "card-body");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "row g-3 align-items-end");

        // Binds to _isActive rather than to a configuration field; it reaches cfg.Enabled only in
        // SaveAsync.
        AddSwitch(
            builder,
            29,
            "tpEnabled",
            L("Enable or disable TeleportNpcPlugIn.", "Bật hoặc tắt NPC Dịch Chuyển."),
            L("Enable Teleport NPC", "Bật NPC Dịch Chuyển"),
            _isActive,
            value => _isActive = value);
        AddSwitch(
            builder,
            30,
            "tpClose",
            L("Automatically close the Teleport menu after a successful warp.", "Tự động đóng bảng dịch chuyển sau khi dịch chuyển thành công."),
            L("Close After Warp", "Tự Đóng Sau Dịch Chuyển"),
            cfg.CloseAfterWarp,
            value => cfg.CloseAfterWarp = value);

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "col-md-3");
        builder.OpenElement(33, "label");
        builder.AddAttribute(34, "class", "form-label mb-1");
        builder.AddAttribute(35, "for", "tpNpcs");
        builder.AddAttribute(36, "title", L("Comma-separated NPC definition numbers (e.g. 247, 540).", "Các mã NPC cách nhau bởi dấu phẩy (vd: 247, 540)."));
        builder.AddContent(37, L("NPC Numbers", "Mã NPC"));
        builder.CloseElement();
        builder.OpenElement(38, "input");
        builder.AddAttribute(39, "type", "text");
        builder.AddAttribute(40, "id", "tpNpcs");
        builder.AddAttribute(41, "class", "form-control form-control-sm");
        builder.AddAttribute(42, "placeholder", "247, 540");
        builder.AddAttribute(43, "value", BindConverter.FormatValue(_npcNumbersText));
        // The binder writes the typed text back on change, turning null into an empty string.
        // SetUpdatesAttributeName tells the renderer that the browser itself updates "value", so
        // diffing stays in step with the input.
        builder.AddAttribute(44, "onchange", EventCallback.Factory.CreateBinder(this, value => _npcNumbersText = value ?? string.Empty, _npcNumbersText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "col-md-3 text-md-end");
        builder.OpenElement(47, "button");
        builder.AddAttribute(48, "type", "button");
        builder.AddAttribute(49, "class", "btn btn-primary btn-sm");
        // Blocks repeated clicks while SaveAsync is running.
        builder.AddAttribute(50, "disabled", _isSaving);
        builder.AddAttribute(51, "title", L("Save Teleport NPC settings and destinations.", "Lưu cài đặt và danh sách điểm đến."));
        builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(53, L("Save Settings", "Lưu Cài Đặt"));
        builder.CloseElement();
        builder.OpenElement(54, "button");
        builder.AddAttribute(55, "type", "button");
        builder.AddAttribute(56, "class", "btn btn-outline-secondary btn-sm ms-1");
        builder.AddAttribute(57, "title", L("Restore starter map destinations.", "Khôi phục danh sách bản đồ mẫu."));
        builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestoreDefaults));
        builder.AddContent(59, L("Defaults", "Mặc Định"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "card");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "card-header d-flex align-items-center justify-content-between");
        builder.OpenElement(64, "span");
        builder.AddAttribute(65, "class", "fw-semibold");
        builder.AddContent(66, L("Destinations", "Điểm Dịch Chuyển"));
        builder.AddContent(67, " (");
        builder.AddContent(68, cfg.Destinations.Count);
        builder.AddContent(69, ")");
        builder.CloseElement();
        builder.OpenElement(70, "button");
        builder.AddAttribute(71, "type", "button");
        builder.AddAttribute(72, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(73, "title", L("Add a new Teleport NPC destination.", "Thêm điểm dịch chuyển mới."));
        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddDestination));
        builder.AddContent(75, "+ ");
        builder.AddContent(76, L("Add Destination", "Thêm Điểm Đến"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "table-responsive");
        builder.OpenElement(79, "table");
        builder.AddAttribute(80, "class", "table table-sm table-striped align-middle mb-0");
        builder.OpenElement(81, "thead");
        builder.OpenElement(82, "tr");
        AddHeaderCell(builder, 83, L("On", "Bật"));
        AddHeaderCell(builder, 84, L("Id", "Mã"));
        AddHeaderCell(builder, 85, L("Name (EN)", "Tên (EN)"));
        AddHeaderCell(builder, 86, L("Name (VI)", "Tên (VI)"));
        AddHeaderCell(builder, 87, L("Map", "Bản đồ"));
        AddHeaderCell(builder, 88, "X");
        AddHeaderCell(builder, 89, "Y");
        AddHeaderCell(builder, 90, L("Min Lv", "Cấp tối thiểu"));
        AddHeaderCell(builder, 91, L("Max Lv", "Cấp tối đa"));
        AddHeaderCell(builder, 92, L("Resets", "Reset"));
        AddHeaderCell(builder, 93, L("Zen Fee", "Phí Zen"));
        AddHeaderCell(builder, 94, "VIP");
        AddHeaderCell(builder, 95, "PK");
        AddHeaderCell(builder, 96, string.Empty);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(97, "tbody");
        // Every row reuses the same sequence numbers, which is how the framework expects loop
        // content to be written.
        for (var i = 0; i < cfg.Destinations.Count; i++)
        {
            var dest = cfg.Destinations[i];
            // A copy of the loop variable is needed: the lambda for each row's remove button then
            // captures its own index instead of the final value of i.
            var idx = i;
            builder.OpenElement(98, "tr");
            AddCheckboxCell(builder, 99, dest.Enabled, value => dest.Enabled = value);
            AddTextCell(builder, 100, "min-width:85px", dest.Id, value => dest.Id = value);
            AddTextCell(builder, 101, "min-width:120px", dest.NameEn, value => dest.NameEn = value);
            AddTextCell(builder, 102, "min-width:120px", dest.NameVi, value => dest.NameVi = value);
            AddNumberCell(builder, 103, "width:68px", null, dest.MapNumber, value => dest.MapNumber = value);
            // X and Y are limited to 0..255 by the browser's number input; map and level inputs
            // have only the minimum of 0.
            AddNumberCell(builder, 104, "width:65px", "255", dest.TargetX, value => dest.TargetX = value);
            AddNumberCell(builder, 105, "width:65px", "255", dest.TargetY, value => dest.TargetY = value);
            AddNumberCell(builder, 106, "width:68px", null, dest.MinLevel, value => dest.MinLevel = value);
            AddNumberCell(builder, 107, "width:68px", null, dest.MaxLevel, value => dest.MaxLevel = value);
            AddNumberCell(builder, 108, "width:68px", null, dest.MinResets, value => dest.MinResets = value);
            AddNumberCell(builder, 109, "width:92px", null, dest.ZenCost, value => dest.ZenCost = value);
            AddCheckboxCell(builder, 110, dest.VipOnly, value => dest.VipOnly = value);
            AddCheckboxCell(builder, 111, dest.AllowPk, value => dest.AllowPk = value);
            builder.OpenElement(112, "td");
            builder.OpenElement(113, "button");
            builder.AddAttribute(114, "type", "button");
            builder.AddAttribute(115, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(116, "title", L("Remove destination row.", "Xóa điểm đến này."));
            builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveDestination(idx)));
            builder.AddContent(118, "×");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a short list of help items in the current language as the help component's child
    /// content.
    /// </summary>
    private void BuildHelpContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mb-0 mt-1");
        builder.OpenElement(2, "li");
        builder.AddContent(3, L(
            "Configure which NPC definition numbers open the Teleport NPC menu when clicked (default 247 Crossbow Guard / 540 Lugard, any NPC with NpcWindow.Undefined).",
            "Chọn danh sách mã NPC mở bảng Dịch chuyển khi người chơi nói chuyện (mặc định 247, 540 hoặc NPC có cửa sổ Undefined)."));
        builder.CloseElement();
        builder.OpenElement(4, "li");
        builder.AddContent(5, L(
            "Each destination specifies target map number, (X, Y) coordinates, min/max level, min resets, VIP gate, PK allowance, and Zen fee.",
            "Mỗi điểm đến quy định mã bản đồ, tọa độ (X, Y), cấp tối thiểu/tối đa, số Reset, điều kiện VIP, PK và phí Zen."));
        builder.CloseElement();
        builder.OpenElement(6, "li");
        builder.AddContent(7, L(
            "TeleportNpcPlugIn is OFF by default until you switch it ON and save.",
            "TeleportNpcPlugIn mặc định TẮT cho tới khi bạn bật và lưu."));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The button for the active language gets btn-primary and the other gets the outline style, so
    /// the current choice is visible.
    /// </summary>
    private void AddLanguageButton(RenderTreeBuilder builder, int sequence, bool vi, string title, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn " + (_isVi == vi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(vi)));
        builder.AddAttribute(4, "title", title);
        builder.AddContent(5, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labelled switch bound through the given setter. Callers must pass an id that is
    /// unique on the page, because the label's for attribute links to it.
    /// </summary>
    private void AddSwitch(RenderTreeBuilder builder, int sequence, string id, string title, string label, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "form-check form-switch");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "class", "form-check-input");
        builder.AddAttribute(6, "type", "checkbox");
        builder.AddAttribute(7, "id", id);
        builder.AddAttribute(8, "title", title);
        builder.AddAttribute(9, "checked", BindConverter.FormatValue(value));
        // The binder converts the checkbox change into a bool and passes it to the setter; the
        // framework then re-renders.
        builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(11, "label");
        builder.AddAttribute(12, "class", "form-check-label");
        builder.AddAttribute(13, "for", id);
        builder.AddContent(14, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        builder.AddContent(1, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same binding as AddSwitch, without a label, for boolean cells in a destination row.
    /// </summary>
    private void AddCheckboxCell(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "checkbox");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The setter gets the raw text, which may be null; trimming and null handling happen only in
    /// SaveAsync.
    /// </summary>
    private void AddTextCell(RenderTreeBuilder builder, int sequence, string style, string? value, Action<string?> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "text");
        builder.AddAttribute(3, "class", "form-control form-control-sm");
        builder.AddAttribute(4, "style", style);
        builder.AddAttribute(5, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic so a single helper can bind int, short or other numeric properties. Invariant
    /// culture for format and parse keeps the decimal point that HTML number inputs use, whatever
    /// the UI language.
    /// </summary>
    private void AddNumberCell<T>(RenderTreeBuilder builder, int sequence, string style, string? max, T value, Action<T> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "number");
        builder.AddAttribute(3, "min", "0");
        // Sequence 4 is simply left out when there is no max, which is allowed inside the region.
        if (max is not null)
        {
            builder.AddAttribute(4, "max", max);
        }

        builder.AddAttribute(5, "class", "form-control form-control-sm");
        builder.AddAttribute(6, "style", style);
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
#pragma warning restore CA1506
