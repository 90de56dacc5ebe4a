/*
 * An admin page for the catch-up cap plug-in. It loads the plug-in's stored settings and active
 * flag, shows a live status snapshot computed from a state store, and lets an administrator edit
 * the settings, save them or clear the recorded trigger history. LoadAsync reads the stored
 * values, makes a separate copy of the configuration, and builds an engine over the store named by
 * that copy to compute today's snapshot. Every form input writes straight into that copy or into
 * _isActive. SaveAsync sends the copy through a two-step preview-then-confirm write and changes
 * activation only when it differs from what is stored. Both ResetTriggersAsync and SaveAsync
 * finish by calling LoadAsync, so the page always shows state that has just been re-read.
 */
using RENVOLOR.GameLogic.PlugIns.CatchupCap;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Both attributes apply, so a request must come from an authenticated user who also satisfies the
/// administrator policy before the /catchup route renders.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/catchup")]
public class CatchupCap : ComponentBase
{
    /// <summary>
    /// The editable copy that every form field binds to. It stays null until a load gets past the
    /// copy step. While it is null, the page shows a warning instead of the form, and both
    /// SaveAsync and ResetTriggersAsync return without doing anything.
    /// </summary>
    private CatchupCapConfiguration? _configuration;
    /// <summary>
    /// Today's status as computed at the last successful load. It is not recomputed while the admin
    /// edits the form, so it reflects stored state and not unsaved changes. When it is null, the
    /// status banner is hidden.
    /// </summary>
    private CatchupCapSnapshot? _snapshot;
    /// <summary>
    /// Holds the stored active flag after a load and is then changed only by the enable switch.
    /// SaveAsync compares it with a fresh read from storage to decide whether an activation change
    /// is needed.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Disables the Save button while a save is in progress, so a second click cannot start an
    /// overlapping save.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Starts as true so that the render Blazor does before OnInitializedAsync completes shows only
    /// the loading text, not a form bound to a null configuration.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Injected by the Blazor container. Persistence reads the stored settings, PluginOperations
    /// performs the confirmed writes, and the toast service and logger report results and failures.
    /// </summary>
    [Inject] private Persistence.IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<CatchupCap> Logger { get; set; } = null!;

    /// <summary>
    /// The page has no other setup step. Blazor renders once while this task is pending and again
    /// after it completes.
    /// </summary>
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Chooses the Vietnamese text when the current UI culture's two-letter language code is "vi"
    /// in any letter case, and the English text otherwise. For example, vi-VN gives the second
    /// argument, while en-US or fr-FR gives the first.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// Reloads everything the page shows. It runs at startup and again after every save or reset,
    /// replacing both the editable configuration and the snapshot.
    /// </summary>
    private async Task LoadAsync()
    {
        // Set again on reloads so the flag matches the work in progress. It is cleared in the
        // finally block whether the load succeeds or fails.
        _isLoading = true;
        try
        {
            (bool nameFound, bool isActive, CatchupCapConfiguration? cfg) =
                await PlugInSettings.ReadStoredAsync<CatchupCapConfiguration>(PersistenceContextProvider, typeof(CatchupCapPlugIn)).ConfigureAwait(true);
            // The first tuple element is not used. The active flag comes from storage and
            // overwrites any unsaved switch position.
            _isActive = isActive;
            // When nothing is stored, the configuration starts from the type's defaults, so the
            // form always has an object to bind to.
            cfg ??= new CatchupCapConfiguration();
            // Serializing and then deserializing produces a new instance. The form therefore edits
            // an object separate from the one ReadStoredAsync returned, and only properties that
            // System.Text.Json serializes carry over.
            cfg = JsonSerializer.Deserialize<CatchupCapConfiguration>(JsonSerializer.Serialize(cfg)) ?? new CatchupCapConfiguration();
            // Assigned before the store is opened. If opening the store or computing the snapshot
            // throws, the form still shows this configuration, but _snapshot keeps its previous
            // value.
            _configuration = cfg;

            // The store is located by the configuration's FileName, the same value the form labels
            // "State key". Changing that field therefore points loads and resets at a different
            // store.
            CatchupCapStore? store = CatchupCapStore.Open(cfg.FileName);
            // The engine receives the stored active flag, so the snapshot reflects the enforcement
            // state that is actually saved.
            CatchupCapEngine? engine = new(cfg, store, isActive);
            // The snapshot is computed for the current UTC instant. Any conversion to the
            // configured time zone and day start hour happens inside the engine.
            _snapshot = engine.GetSnapshot(DateTime.UtcNow);
        }
        catch (Exception ex)
        {
            // Any load failure is logged with the exception and its message is shown as an error
            // toast. The page then leaves the loading state with whatever fields were set before
            // the failure.
            Logger.LogError(ex, "Error loading Catch-up Cap configuration.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Clears the stored record of who first reached each cap and when, then reloads so the status
    /// banner reflects the cleared record.
    /// </summary>
    private async Task ResetTriggersAsync()
    {
        // Uses the in-memory configuration, so the store it opens is the one named by the State
        // key field as currently typed, even if that value has not been saved.
        CatchupCapConfiguration? cfg = _configuration;
        if (cfg is null) return;
        CatchupCapStore store = CatchupCapStore.Open(cfg.FileName);
        store.Mutate<bool>(d =>
        {
            // Both trigger records are cleared together: the level record and the reset record
            // each lose their timestamp (set to null), their first-player name and their day key
            // (set to empty strings).
            d.LevelTriggeredAtUtc = null;
            d.LevelFirstPlayer = string.Empty;
            d.LevelTriggerDayKey = string.Empty;
            d.ResetTriggeredAtUtc = null;
            d.ResetFirstPlayer = string.Empty;
            d.ResetTriggerDayKey = string.Empty;
            return (true, true);
        });
        // Confirms the clear in the current UI language. The reload on the next line then rebuilds
        // the snapshot from the cleared store.
        ToastService.ShowSuccess(L("Cleared trigger history.", "Đã xóa dấu mốc mở khóa."));
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Persists the form in two independent steps. The first step replaces the plug-in's
    /// configuration. The second step changes activation only when needed. Each step uses a preview
    /// call and then a confirm call that carries the token from the preview.
    /// </summary>
    private async Task SaveAsync()
    {
        // Nothing is saved when no configuration was loaded, so an empty form cannot overwrite
        // stored settings.
        CatchupCapConfiguration? cfg = _configuration;
        if (cfg is null) return;
        _isSaving = true;
        try
        {
            // A PlugInConfiguration is used here only to turn cfg into its serialized
            // custom-configuration string. When that string is null, "{}" is sent instead.
            PlugInConfiguration configuration = new();
            configuration.SetConfiguration(cfg);
            string customJson = configuration.CustomConfiguration ?? "{}";
            // The plug-in is identified by the GUID of its type, and the same id is used for both
            // the replace and the activation calls.
            Guid id = typeof(CatchupCapPlugIn).GUID;
            // The first call passes false and no token, and returns a preview object. The second
            // call, made only if that preview contains a confirmation token, passes true together
            // with the token.
            System.Text.Json.Nodes.JsonObject preview = await PluginOperations.ReplaceFromPanelAsync(
                id,
                cfg,
                customJson,
                false,
                null).ConfigureAwait(true);
            // A missing confirmationToken key gives null, and then the confirming replace is
            // skipped, so the preview call's result is all that happens for the configuration.
            string? token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await PluginOperations.ReplaceFromPanelAsync(
                    id,
                    cfg,
                    customJson,
                    true,
                    token).ConfigureAwait(true);
            (_, bool storedActive, _) = await PlugInSettings
                .ReadStoredAsync<CatchupCapConfiguration>(PersistenceContextProvider, typeof(CatchupCapPlugIn))
                .ConfigureAwait(true);
            // Activation is re-read after the replace and compared with the switch. For example,
            // if the stored value is false and the switch is true, the preview and confirm run; if
            // both are true, no activation call is made at all.
            if (storedActive != _isActive)
            {
                System.Text.Json.Nodes.JsonObject activePreview = await PluginOperations.SetActiveAsync(
                    id,
                    _isActive,
                    false,
                    null).ConfigureAwait(true);
                // Same preview-then-confirm pattern as the replace. Without a token in the
                // preview, the confirming activation call is not made.
                string? activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                    await PluginOperations.SetActiveAsync(
                        id,
                        _isActive,
                        true,
                        activeToken).ConfigureAwait(true);
            }
            // Shown after both steps finish. The reload then replaces the form with the values
            // read back from storage, which drops any field edited in the meantime.
            ToastService.ShowSuccess(L("Saved Catch-up Cap settings.", "Đã lưu cài đặt Giới hạn đuổi kịp."));
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Catch-up Cap settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on success and on every caught error, so the Save button is always enabled
            // again.
            _isSaving = false;
        }
    }

    /// <summary>
    /// The markup is built directly on the render tree. Each literal sequence number identifies a
    /// position that Blazor's diffing uses, so numbers must stay unique within this method and
    /// increase in source order. Added elements need new numbers rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // The title's child content is written as two pieces: a fixed prefix followed by the
        // localized page name.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Catch-up level cap", "Giới hạn đuổi kịp"));
        }));
        builder.CloseComponent();
        // These markup calls add only whitespace between elements. They hold sequence numbers of
        // their own like any other node.
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Catch-up level cap", "Giới hạn đuổi kịp"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, L("Catch-up level & reset cap", "Giới hạn cấp & reset đuổi kịp"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n");

        // The help component takes a resource string as its main text plus a localized bullet list
        // as child content.
        builder.OpenComponent<PageHelp>(15);
        builder.AddComponentParameter(16, "Text", Properties.Resources.PageHelpTextCatchupCap);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(18, "ul");
            help.AddAttribute(19, "class", "mb-0 mt-1");
            help.OpenElement(20, "li");
            help.AddContent(21, L("Feature is OFF by default. Enable the switch to enforce today's level cap and/or daily reset limit across all players.", "Tính năng mặc định TẮT. Bật công tắc để áp dụng giới hạn cấp hôm nay và/hoặc giới hạn reset ngày."));
            help.CloseElement();
            help.AddMarkupContent(22, "\n        ");
            help.OpenElement(23, "li");
            help.AddContent(24, L("Once the first player hits Initial level cap, every Sydney midnight adds Levels/day up to Hard max level.", "Khi người đầu tiên chạm Giới hạn cấp đầu, mỗi 00:00 giờ Sydney sẽ tăng thêm Mức tăng/ngày cho tới Giới hạn tối đa."));
            help.CloseElement();
            help.AddMarkupContent(25, "\n        ");
            help.OpenElement(26, "li");
            help.AddContent(27, L("Today's cap and trigger status are published live on the website (#catchup) and in-game.", "Giới hạn hôm nay và trạng thái kích hoạt hiển thị trực tiếp trên website (#catchup) và trong game."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\n");

        builder.OpenElement(29, "p");
        builder.AddAttribute(30, "class", "text-muted");
        builder.AddContent(31, L("Prevent early-season runaways: lock the initial level (or daily reset) cap until the first player reaches it, then rise N/day in Sydney time.", "Chống cày vượt cấp đầu mùa: giữ giới hạn cấp (hoặc reset ngày) ban đầu cho đến khi người đầu tiên đạt mốc, sau đó tự tăng N mỗi ngày theo giờ Sydney."));
        builder.CloseElement();

        // While loading, only the header, help and intro are rendered. The early return keeps the
        // status banner and the form from being built before a configuration exists.
        if (_isLoading)
        {
            builder.OpenElement(32, "p");
            builder.AddContent(33, Properties.Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Reached only when loading finished without producing a configuration, which happens when
        // a failure occurred before the copy was assigned.
        CatchupCapConfiguration? cfg = _configuration;
        if (cfg is null)
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "alert alert-warning");
            builder.AddAttribute(36, "role", "status");
            builder.AddContent(37, L("Catch-up configuration is unavailable.", "Không tải được cấu hình."));
            builder.CloseElement();
            return;
        }

        // The banner appears only when a snapshot exists. Its color follows _isActive, the current
        // switch position, so toggling the switch recolors the banner immediately even though the
        // figures come from the last load.
        CatchupCapSnapshot? snapshot = _snapshot;
        if (snapshot is not null)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "alert " + (_isActive ? "alert-success" : "alert-secondary") + " mb-3");
            builder.OpenElement(40, "strong");
            builder.AddContent(41, L("Today's live status:", "Trạng thái hiện tại:"));
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n            ");
            builder.OpenElement(43, "span");
            // Shows today's cap against the hard maximum. For example, a snapshot with 150 and 400
            // reads "Level cap: 150 / 400".
            builder.AddContent(44, L($"Level cap: {snapshot.TodayLevelCap} / {snapshot.HardMaxLevelCap}", $"Giới hạn cấp: {snapshot.TodayLevelCap} / {snapshot.HardMaxLevelCap}"));
            builder.CloseElement();
            // The first player's name is shown only after the level trigger has fired, inside
            // parentheses next to the cap.
            if (snapshot.LevelTriggered)
            {
                builder.OpenElement(45, "span");
                builder.AddAttribute(46, "class", "ms-2");
                builder.AddContent(47, "(");
                builder.AddContent(48, L("Unlocked by " + snapshot.LevelFirstPlayer, "Mở khóa bởi " + snapshot.LevelFirstPlayer));
                builder.AddContent(49, ")");
                builder.CloseElement();
            }

            // Depends on the form's unsaved ResetCapEnabled value, so ticking or unticking that
            // switch shows or hides the daily reset figure right away.
            if (cfg.ResetCapEnabled)
            {
                builder.OpenElement(50, "span");
                builder.AddAttribute(51, "class", "ms-3");
                builder.AddContent(52, L($"• Daily reset limit: {snapshot.TodayDailyResetCap}", $"• Giới hạn reset ngày: {snapshot.TodayDailyResetCap}"));
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // The settings card. Every input below writes into cfg, which is the same object as
        // _configuration, so edits wait there until Save or until a reload discards them.
        builder.OpenElement(53, "section");
        builder.AddAttribute(54, "class", "card mb-3");
        builder.AddAttribute(55, "id", "catchup-settings");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "card-body");

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "form-check form-switch mb-2");
        builder.AddAttribute(60, "title", L("Enable or disable Catch-up Level Cap.", "Bật/tắt tính năng Giới hạn đuổi kịp."));
        builder.OpenElement(61, "input");
        builder.AddAttribute(62, "class", "form-check-input");
        builder.AddAttribute(63, "type", "checkbox");
        builder.AddAttribute(64, "id", "cu-active");
        // Each switch follows the same binding pattern. The value is formatted from a field, the
        // onchange binder writes the new value back through the lambda, and
        // SetUpdatesAttributeName tells the renderer that this event updates the checked
        // attribute.
        builder.AddAttribute(65, "checked", BindConverter.FormatValue(_isActive));
        // This switch changes only the local flag. Storage is not touched until SaveAsync compares
        // the flag with the stored value.
        builder.AddAttribute(66, "onchange", EventCallback.Factory.CreateBinder(this, value => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(67, "\n                ");
        builder.OpenElement(68, "label");
        builder.AddAttribute(69, "class", "form-check-label");
        builder.AddAttribute(70, "for", "cu-active");
        builder.AddContent(71, L("Enable Catch-up Cap", "Bật Giới hạn đuổi kịp"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(72, "\n            ");

        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "form-check form-switch mb-3");
        builder.AddAttribute(75, "title", L("Broadcast an announcement when the first player triggers daily growth.", "Thông báo toàn server khi người đầu tiên mở khóa tăng cấp ngày."));
        builder.OpenElement(76, "input");
        builder.AddAttribute(77, "class", "form-check-input");
        builder.AddAttribute(78, "type", "checkbox");
        builder.AddAttribute(79, "id", "cu-announce");
        builder.AddAttribute(80, "checked", BindConverter.FormatValue(cfg.AnnounceInGame));
        // The lambda captures the local cfg, which refers to the same object as _configuration, so
        // the change lands in the configuration that SaveAsync sends.
        builder.AddAttribute(81, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.AnnounceInGame = value, cfg.AnnounceInGame));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(82, "\n                ");
        builder.OpenElement(83, "label");
        builder.AddAttribute(84, "class", "form-check-label");
        builder.AddAttribute(85, "for", "cu-announce");
        builder.AddContent(86, L("Announce unlock in-game", "Thông báo trong game khi mở khóa"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(87, "\n\n            ");

        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "row g-2 mb-3");

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "col-sm-3");
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "form-label");
        builder.AddAttribute(94, "for", "cu-tz");
        builder.AddContent(95, L("Time zone", "Múi giờ"));
        builder.CloseElement();
        builder.AddMarkupContent(96, "\n                    ");
        builder.OpenElement(97, "input");
        builder.AddAttribute(98, "class", "form-control");
        builder.AddAttribute(99, "id", "cu-tz");
        // The time zone is free text, and nothing on this page validates it.
        builder.AddAttribute(100, "value", BindConverter.FormatValue(cfg.TimeZone));
        builder.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.TimeZone = value, cfg.TimeZone));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(102, "\n                ");

        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "col-sm-2");
        builder.OpenElement(105, "label");
        builder.AddAttribute(106, "class", "form-label");
        builder.AddAttribute(107, "for", "cu-hour");
        builder.AddContent(108, L("Day reset hour", "Giờ sang ngày mới"));
        builder.CloseElement();
        builder.AddMarkupContent(109, "\n                    ");
        builder.OpenElement(110, "input");
        builder.AddAttribute(111, "class", "form-control");
        builder.AddAttribute(112, "type", "number");
        builder.AddAttribute(113, "min", "0");
        builder.AddAttribute(114, "max", "23");
        builder.AddAttribute(115, "id", "cu-hour");
        // Numbers are formatted and parsed with the invariant culture, so the result does not
        // depend on the UI language. The min and max attributes are browser hints only: the binder
        // accepts any integer that parses, and input that does not parse leaves the existing value
        // in place.
        builder.AddAttribute(116, "value", BindConverter.FormatValue(cfg.DayStartHour, CultureInfo.InvariantCulture));
        builder.AddAttribute(117, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.DayStartHour = value, cfg.DayStartHour, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(118, "\n                ");

        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "col-sm-4");
        builder.OpenElement(121, "label");
        builder.AddAttribute(122, "class", "form-label");
        builder.AddAttribute(123, "for", "cu-file");
        builder.AddContent(124, L("State key", "Khóa lưu trữ"));
        builder.CloseElement();
        builder.AddMarkupContent(125, "\n                    ");
        builder.OpenElement(126, "input");
        builder.AddAttribute(127, "class", "form-control");
        builder.AddAttribute(128, "id", "cu-file");
        // Renaming this key changes which store LoadAsync and ResetTriggersAsync open.
        // ResetTriggersAsync opens it from the current form value even before a save.
        builder.AddAttribute(129, "value", BindConverter.FormatValue(cfg.FileName));
        builder.AddAttribute(130, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.FileName = value, cfg.FileName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(131, "\n\n            ");

        // The level cap section. Its enable flag is separate from the page's overall enable
        // switch.
        builder.OpenElement(132, "h2");
        builder.AddAttribute(133, "class", "h6");
        builder.AddContent(134, L("Level cap mode", "Chế độ giới hạn cấp độ"));
        builder.CloseElement();
        builder.AddMarkupContent(135, "\n            ");
        builder.OpenElement(136, "div");
        builder.AddAttribute(137, "class", "form-check form-switch mb-2");
        builder.OpenElement(138, "input");
        builder.AddAttribute(139, "class", "form-check-input");
        builder.AddAttribute(140, "type", "checkbox");
        builder.AddAttribute(141, "id", "cu-lvl-on");
        builder.AddAttribute(142, "checked", BindConverter.FormatValue(cfg.LevelCapEnabled));
        builder.AddAttribute(143, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.LevelCapEnabled = value, cfg.LevelCapEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(144, "\n                ");
        builder.OpenElement(145, "label");
        builder.AddAttribute(146, "class", "form-check-label");
        builder.AddAttribute(147, "for", "cu-lvl-on");
        builder.AddContent(148, L("Enforce level catch-up cap", "Áp dụng giới hạn cấp"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(149, "\n            ");

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "row g-2 mb-3");

        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "col-sm-2");
        builder.OpenElement(154, "label");
        builder.AddAttribute(155, "class", "form-label");
        builder.AddAttribute(156, "for", "cu-lvl-init");
        builder.AddContent(157, L("Initial / trigger level", "Cấp khởi đầu / mốc"));
        builder.CloseElement();
        builder.AddMarkupContent(158, "\n                    ");
        builder.OpenElement(159, "input");
        builder.AddAttribute(160, "class", "form-control");
        builder.AddAttribute(161, "type", "number");
        // This range of 1 to 1000 matches the hard maximum field's range, but nothing here checks
        // that the initial level is at or below the hard maximum.
        builder.AddAttribute(162, "min", "1");
        builder.AddAttribute(163, "max", "1000");
        builder.AddAttribute(164, "id", "cu-lvl-init");
        builder.AddAttribute(165, "value", BindConverter.FormatValue(cfg.InitialLevelCap, CultureInfo.InvariantCulture));
        builder.AddAttribute(166, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.InitialLevelCap = value, cfg.InitialLevelCap, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(167, "\n                ");

        builder.OpenElement(168, "div");
        builder.AddAttribute(169, "class", "col-sm-2");
        builder.OpenElement(170, "label");
        builder.AddAttribute(171, "class", "form-label");
        builder.AddAttribute(172, "for", "cu-lvl-day");
        builder.AddContent(173, L("Levels risen / day", "Tăng cấp / ngày"));
        builder.CloseElement();
        builder.AddMarkupContent(174, "\n                    ");
        builder.OpenElement(175, "input");
        builder.AddAttribute(176, "class", "form-control");
        builder.AddAttribute(177, "type", "number");
        // A value of 0 is allowed, which in this form means the level cap stays at its initial
        // value after the trigger.
        builder.AddAttribute(178, "min", "0");
        builder.AddAttribute(179, "max", "400");
        builder.AddAttribute(180, "id", "cu-lvl-day");
        builder.AddAttribute(181, "value", BindConverter.FormatValue(cfg.LevelsPerDay, CultureInfo.InvariantCulture));
        builder.AddAttribute(182, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.LevelsPerDay = value, cfg.LevelsPerDay, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(183, "\n                ");

        builder.OpenElement(184, "div");
        builder.AddAttribute(185, "class", "col-sm-2");
        builder.OpenElement(186, "label");
        builder.AddAttribute(187, "class", "form-label");
        builder.AddAttribute(188, "for", "cu-lvl-max");
        builder.AddContent(189, L("Hard max level", "Cấp tối đa"));
        builder.CloseElement();
        builder.AddMarkupContent(190, "\n                    ");
        builder.OpenElement(191, "input");
        builder.AddAttribute(192, "class", "form-control");
        builder.AddAttribute(193, "type", "number");
        builder.AddAttribute(194, "min", "1");
        builder.AddAttribute(195, "max", "1000");
        builder.AddAttribute(196, "id", "cu-lvl-max");
        builder.AddAttribute(197, "value", BindConverter.FormatValue(cfg.HardMaxLevelCap, CultureInfo.InvariantCulture));
        builder.AddAttribute(198, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.HardMaxLevelCap = value, cfg.HardMaxLevelCap, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(199, "\n\n            ");

        // The daily reset section. Its enable flag also controls whether the status banner shows
        // the daily reset limit.
        builder.OpenElement(200, "h2");
        builder.AddAttribute(201, "class", "h6");
        builder.AddContent(202, L("Daily reset cap mode (for reset servers)", "Chế độ giới hạn reset mỗi ngày"));
        builder.CloseElement();
        builder.AddMarkupContent(203, "\n            ");
        builder.OpenElement(204, "div");
        builder.AddAttribute(205, "class", "form-check form-switch mb-2");
        builder.OpenElement(206, "input");
        builder.AddAttribute(207, "class", "form-check-input");
        builder.AddAttribute(208, "type", "checkbox");
        builder.AddAttribute(209, "id", "cu-rst-on");
        builder.AddAttribute(210, "checked", BindConverter.FormatValue(cfg.ResetCapEnabled));
        builder.AddAttribute(211, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.ResetCapEnabled = value, cfg.ResetCapEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(212, "\n                ");
        builder.OpenElement(213, "label");
        builder.AddAttribute(214, "class", "form-check-label");
        builder.AddAttribute(215, "for", "cu-rst-on");
        builder.AddContent(216, L("Enforce daily reset catch-up cap", "Áp dụng giới hạn reset ngày"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(217, "\n            ");

        builder.OpenElement(218, "div");
        builder.AddAttribute(219, "class", "row g-2 mb-3");

        builder.OpenElement(220, "div");
        builder.AddAttribute(221, "class", "col-sm-2");
        builder.OpenElement(222, "label");
        builder.AddAttribute(223, "class", "form-label");
        builder.AddAttribute(224, "for", "cu-rst-init");
        builder.AddContent(225, L("Initial daily resets", "Reset/ngày ban đầu"));
        builder.CloseElement();
        builder.AddMarkupContent(226, "\n                    ");
        builder.OpenElement(227, "input");
        builder.AddAttribute(228, "class", "form-control");
        builder.AddAttribute(229, "type", "number");
        builder.AddAttribute(230, "min", "0");
        builder.AddAttribute(231, "max", "500");
        builder.AddAttribute(232, "id", "cu-rst-init");
        builder.AddAttribute(233, "value", BindConverter.FormatValue(cfg.InitialDailyResets, CultureInfo.InvariantCulture));
        builder.AddAttribute(234, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.InitialDailyResets = value, cfg.InitialDailyResets, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(235, "\n                ");

        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "col-sm-2");
        builder.OpenElement(238, "label");
        builder.AddAttribute(239, "class", "form-label");
        builder.AddAttribute(240, "for", "cu-rst-day");
        builder.AddContent(241, L("+Resets / day", "Tăng thêm / ngày"));
        builder.CloseElement();
        builder.AddMarkupContent(242, "\n                    ");
        builder.OpenElement(243, "input");
        builder.AddAttribute(244, "class", "form-control");
        builder.AddAttribute(245, "type", "number");
        builder.AddAttribute(246, "min", "0");
        builder.AddAttribute(247, "max", "100");
        builder.AddAttribute(248, "id", "cu-rst-day");
        builder.AddAttribute(249, "value", BindConverter.FormatValue(cfg.DailyResetsPerDay, CultureInfo.InvariantCulture));
        builder.AddAttribute(250, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.DailyResetsPerDay = value, cfg.DailyResetsPerDay, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(251, "\n                ");

        builder.OpenElement(252, "div");
        builder.AddAttribute(253, "class", "col-sm-2");
        builder.OpenElement(254, "label");
        builder.AddAttribute(255, "class", "form-label");
        builder.AddAttribute(256, "for", "cu-rst-trig");
        builder.AddContent(257, L("Trigger total resets", "Mốc reset mở khóa"));
        builder.CloseElement();
        builder.AddMarkupContent(258, "\n                    ");
        builder.OpenElement(259, "input");
        builder.AddAttribute(260, "class", "form-control");
        builder.AddAttribute(261, "type", "number");
        builder.AddAttribute(262, "min", "0");
        // The trigger is a total number of resets, and its input range is much wider than the
        // per-day fields around it.
        builder.AddAttribute(263, "max", "10000");
        builder.AddAttribute(264, "id", "cu-rst-trig");
        builder.AddAttribute(265, "value", BindConverter.FormatValue(cfg.TriggerResets, CultureInfo.InvariantCulture));
        builder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.TriggerResets = value, cfg.TriggerResets, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(267, "\n                ");

        builder.OpenElement(268, "div");
        builder.AddAttribute(269, "class", "col-sm-2");
        builder.OpenElement(270, "label");
        builder.AddAttribute(271, "class", "form-label");
        builder.AddAttribute(272, "for", "cu-rst-max");
        builder.AddContent(273, L("Hard max / day", "Tối đa / ngày"));
        builder.CloseElement();
        builder.AddMarkupContent(274, "\n                    ");
        builder.OpenElement(275, "input");
        builder.AddAttribute(276, "class", "form-control");
        builder.AddAttribute(277, "type", "number");
        builder.AddAttribute(278, "min", "0");
        builder.AddAttribute(279, "max", "1000");
        builder.AddAttribute(280, "id", "cu-rst-max");
        builder.AddAttribute(281, "value", BindConverter.FormatValue(cfg.HardMaxDailyResets, CultureInfo.InvariantCulture));
        builder.AddAttribute(282, "onchange", EventCallback.Factory.CreateBinder(this, value => cfg.HardMaxDailyResets = value, cfg.HardMaxDailyResets, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(283, "\n\n            ");

        // Action buttons. Save is disabled while _isSaving is true. The reset button is never
        // disabled and clears the trigger history as soon as it is clicked.
        builder.OpenElement(284, "div");
        builder.AddAttribute(285, "class", "d-flex gap-2");
        builder.OpenElement(286, "button");
        builder.AddAttribute(287, "type", "button");
        builder.AddAttribute(288, "class", "btn btn-primary");
        builder.AddAttribute(289, "id", "cu-save");
        builder.AddAttribute(290, "disabled", _isSaving);
        // Blazor awaits the handler's task and re-renders the page, so the disabled state and the
        // reloaded values both appear.
        builder.AddAttribute(291, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(292, "title", Properties.Resources.PageHelpHintSave);
        builder.AddContent(293, Properties.Resources.Save);
        builder.CloseElement();
        builder.AddMarkupContent(294, "\n                ");
        builder.OpenElement(295, "button");
        builder.AddAttribute(296, "type", "button");
        builder.AddAttribute(297, "class", "btn btn-outline-danger");
        builder.AddAttribute(298, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetTriggersAsync));
        builder.AddAttribute(299, "title", Properties.Resources.PageHelpHintDelete);
        builder.AddContent(300, L("Reset trigger history", "Xóa dấu mốc mở khóa"));
        builder.CloseElement();
        builder.CloseElement();

        // Closes the card body and then the settings section, matching the two elements opened
        // when the card began.
        builder.CloseElement();
        builder.CloseElement();
    }
}
