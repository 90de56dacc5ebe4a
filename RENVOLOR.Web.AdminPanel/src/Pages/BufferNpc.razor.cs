/*
 * Renders an admin page that edits the Buffer NPC plug-in's stored configuration and its active
 * flag, in English or Vietnamese. LoadAsync reads the stored settings, copies them into a fresh
 * configuration object, and splits the buff effect list into checked presets and a free-text list
 * of extra IDs. Form controls bind straight to that object and to raw text fields, so nothing is
 * validated until SaveAsync clamps the numbers, parses the text lists and rebuilds the effect
 * list. Saving writes through the plug-in operations in a request-then-confirm pattern, changes
 * the active flag only when it differs from storage, then reloads so the form shows what was
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.BufferNpc;
using RENVOLOR.Persistence;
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
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Reachable at /buffer-npc only for users who pass authorization, including the named
/// administrator policy.
/// </summary>
[Route("/buffer-npc")]
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public class BufferNpc : ComponentBase
{
    [Inject]
    IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject]
    PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    IToastService ToastService { get; set; } = null!;

    [Inject]
    ILogger<BufferNpc> Logger { get; set; } = null!;

    /// <summary>
    /// Holds only IDs that appear in the preset list; any other stored effect ID lives in
    /// _extraEffectsText instead, and SaveAsync merges the two back into one list.
    /// </summary>
    readonly HashSet<short> _selectedEffects = new();

    /// <summary>
    /// Stays null until the first successful load; while null, SaveAsync does nothing and the
    /// render shows a warning instead of the form.
    /// </summary>
    BufferNpcConfiguration? _configuration;
    /// <summary>
    /// Kept apart from the configuration because the active flag is stored and changed through its
    /// own operation; edits to it take effect only on save.
    /// </summary>
    bool _isActive;
    /// <summary>
    /// Starts true so the first render, before LoadAsync finishes, shows the loading text rather
    /// than the null-configuration warning.
    /// </summary>
    bool _isLoading = true;
    /// <summary>
    /// Disables the Save and Reload buttons while a save runs.
    /// </summary>
    bool _isSaving;
    bool _isVi;
    /// <summary>
    /// Raw comma-separated text from the form, parsed only on save; 257 is the fallback used when
    /// the stored list is empty.
    /// </summary>
    string _npcIdsText = "257";
    string _extraEffectsText = string.Empty;

    /// <summary>
    /// Picks the starting language before the first load, so the toasts and labels of that load
    /// already use it.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        // Any UI culture whose two-letter code is "vi", such as vi-VN, starts the page in
        // Vietnamese; every other culture starts in English.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    /// <summary>
    /// Every visible string goes through this, so flipping _isVi and re-rendering switches the
    /// whole page at once.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Changes only this component instance; nothing is stored, and a new page visit starts again
    /// from the UI culture.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    /// <summary>
    /// Called once per checkbox change; adding an ID already present or removing one that is absent
    /// leaves the set unchanged.
    /// </summary>
    private void TogglePreset(short effectId, bool enabled)
    {
        if (enabled)
        {
            _selectedEffects.Add(effectId);
        }
        else
        {
            _selectedEffects.Remove(effectId);
        }
    }

    /// <summary>
    /// Used both for the first load and by the Reload button, so it overwrites every unsaved edit
    /// in the form with what is stored.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // The first tuple element is not needed here; only the stored active flag and the
            // typed configuration are used.
            var (_, isActive, config) = await PlugInSettings.ReadStoredAsync<BufferNpcConfiguration>(
                PersistenceContextProvider,
                typeof(BufferNpcPlugIn)).ConfigureAwait(true);

            _isActive = isActive;

            // A missing stored configuration falls back to the type's defaults, so the form still
            // renders.
            config ??= new BufferNpcConfiguration();
            // The JSON round trip yields a new instance, so the form's bindings edit this object
            // rather than the one returned by ReadStoredAsync.
            config = JsonSerializer.Deserialize<BufferNpcConfiguration>(JsonSerializer.Serialize(config)) ?? new BufferNpcConfiguration();

            _configuration = config;

            // An empty or null NPC list shows as "257", the same value SaveAsync falls back to, so
            // an empty stored list and the default look alike in the form.
            _npcIdsText = config.NpcNumbers is { Count: > 0 }
                ? string.Join(", ", config.NpcNumbers)
                : "257";

            // Built once per load to sort stored effect IDs into preset checkboxes or extras.
            var presetIds = BufferNpcConfiguration.Presets.Select(p => p.EffectNumber).ToHashSet();

            // Cleared first so a reload does not keep checkboxes from earlier edits.
            _selectedEffects.Clear();
            var extras = new List<short>();

            // For example, with a stored list 5, 0, 900, 900 where only 5 is a preset ID: 5 is
            // checked, 0 is dropped because it is not positive, and 900 is added once, giving the
            // extras text "900".
            foreach (var effectId in config.BuffEffectNumbers ?? new List<short>())
            {
                if (presetIds.Contains(effectId))
                {
                    _selectedEffects.Add(effectId);
                }
                else if (effectId > 0 && !extras.Contains(effectId))
                {
                    extras.Add(effectId);
                }
            }

            // Empty extras show as an empty field rather than a blank comma list.
            _extraEffectsText = extras.Count > 0 ? string.Join(", ", extras) : string.Empty;
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error loading Buffer NPC configuration.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Runs even after a failure, so the page never stays on the loading text.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Order matters: numbers are clamped and lists rebuilt on the bound object before it is
    /// serialized, the configuration is replaced before the active flag is compared, and the final
    /// reload reflects both writes.
    /// </summary>
    private async Task SaveAsync()
    {
        var config = _configuration;

        if (config is null)
        {
            return;
        }

        _isSaving = true;

        try
        {
            // Clamped here because the number inputs' min and max attributes only guide the
            // browser; for example 0 becomes 1 and 5000 becomes 1000.
            config.MaxLevel = Math.Clamp(config.MaxLevel, 1, 1000);
            // -1 is the lowest allowed value, so -5 becomes -1.
            config.MaxResets = Math.Clamp(config.MaxResets, -1, 10_000);
            // 86,400 seconds is one day; 0 is kept and, per the page's help text, means each
            // effect's own duration.
            config.DurationSeconds = Math.Clamp(config.DurationSeconds, 0, 86_400);
            // Only negatives are corrected here; the input's max of 2,000,000,000 is not enforced
            // in code.
            config.ZenCost = Math.Max(0, config.ZenCost);

            var parsedNpcs = BufferNpcEngine.ParseShortIdList(_npcIdsText);
            // If the text yields no IDs, the list falls back to the single NPC 257 so the stored
            // list is never empty.
            config.NpcNumbers = parsedNpcs.Count > 0 ? parsedNpcs : new List<short> { 257 };

            var effects = new List<short>();

            // Walking the preset list, rather than the set, keeps the checked presets in preset
            // order no matter the order they were clicked.
            foreach (var preset in BufferNpcConfiguration.Presets)
            {
                if (_selectedEffects.Contains(preset.EffectNumber))
                {
                    effects.Add(preset.EffectNumber);
                }
            }

            // Extras come after the presets and are skipped when already present, so duplicates
            // against presets and against earlier extras are dropped; with presets 5 and 7 checked
            // and extras "7, 900, 900" the result is 5, 7, 900.
            foreach (var extra in BufferNpcEngine.ParseShortIdList(_extraEffectsText))
            {
                if (!effects.Contains(extra))
                {
                    effects.Add(extra);
                }
            }

            config.BuffEffectNumbers = effects;

            // The configuration is turned into its stored JSON form through a temporary
            // PlugInConfiguration; an absent result falls back to an empty JSON object.
            var pluginConfig = new PlugInConfiguration();
            pluginConfig.SetConfiguration(config, null);
            var json = pluginConfig.CustomConfiguration ?? "{}";

            // The plug-in type's GUID identifies which stored plug-in entry the write operations
            // target.
            var pluginId = typeof(BufferNpcPlugIn).GUID;

            // The first call is made without the apply flag; when its result carries a
            // confirmation token, a second call applies it with that token, and when no token
            // comes back no second call is made.
            JsonObject replaceResult = await PluginOperations.ReplaceFromPanelAsync(
                pluginId,
                config,
                json).ConfigureAwait(true);
            string? token = replaceResult["confirmationToken"]?.GetValue<string>();

            if (token is not null)
            {
                await PluginOperations
                    .ReplaceFromPanelAsync(pluginId, config, json, apply: true, confirmationToken: token)
                    .ConfigureAwait(true);
            }

            // Reads storage again after the replace so the active flag is compared with what is
            // stored now, not with the value seen at load time.
            var (_, storedActive, _) = await PlugInSettings.ReadStoredAsync<BufferNpcConfiguration>(
                                            PersistenceContextProvider,
                                            typeof(BufferNpcPlugIn)).ConfigureAwait(true);

            // SetActiveAsync runs only on a real change, so saving with the switch untouched does
            // not touch the active flag.
            if (storedActive != _isActive)
            {
                // Same two-step pattern as the replace: first called with false as the third
                // argument, then applied only if a confirmation token is returned.
                JsonObject activeResult = await PluginOperations.SetActiveAsync(pluginId, _isActive, false).ConfigureAwait(true);
                string? activeToken = activeResult["confirmationToken"]?.GetValue<string>();

                if (activeToken is not null)
                {
                    await PluginOperations
                        .SetActiveAsync(pluginId, _isActive, apply: true, confirmationToken: activeToken)
                        .ConfigureAwait(true);
                }
            }

            ToastService.ShowSuccess(L("Saved Buffer NPC settings.", "Đã lưu cài đặt NPC Buffer."));
            // Reloading rebuilds the checkboxes and text fields from storage, so cleaned-up values
            // such as de-duplicated extras or clamped numbers appear in the form.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException adminOperationException)
        {
            ToastService.ShowError(adminOperationException.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving Buffer NPC settings.");
            ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Reset in every outcome so the buttons are enabled again after a failed save.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Hand-written render tree; each sequence number is a fixed constant so Blazor can match
    /// elements between renders, and the numbers inside the preset loop repeat for every row.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Buffer NPC", "NPC Hỗ trợ (Buffer)"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Buffer NPC", "NPC Hỗ trợ (Buffer)"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-2");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(13, "h1");
        builder.AddAttribute(14, "class", "mb-0");
        builder.AddContent(15, L("Buffer NPC Settings", "Cài đặt NPC Hỗ trợ (Buffer)"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n");

        builder.OpenComponent<PageHelp>(17);
        builder.AddComponentParameter(18, "Text", Resources.PageHelpTextBufferNpc);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(20, "ul");
            help.AddAttribute(21, "class", "mb-0 mt-1");
            help.OpenElement(22, "li");
            help.AddContent(23, L("Turn on 'Enable Buffer NPC' to replace the default single Elf Soldier buff with all checked buffs below.", "Bật 'Bật NPC Buffer' để thay bùa Elf Soldier đơn lẻ mặc định bằng toàn bộ các bùa được chọn bên dưới."));
            help.CloseElement();
            help.AddMarkupContent(24, "\n        ");
            help.OpenElement(25, "li");
            help.AddContent(26, L("Set 'Max level' (inclusive) and optional 'Max resets' (-1 ignores resets) plus optional Zen cost.", "Đặt 'Cấp tối đa' (tính cả cấp này), 'Số lần Reset tối đa' (-1 bỏ qua Reset) và phí Zen tùy chọn."));
            help.CloseElement();
            help.AddMarkupContent(27, "\n        ");
            help.OpenElement(28, "li");
            help.AddContent(29, L("NPC 257 is Elf Soldier (Lorencia/Noria/Devias/Elbeland). Add comma-separated NPC numbers if you also place another Buffer NPC.", "NPC 257 là Elf Soldier. Có thể thêm các mã NPC khác cách nhau bằng dấu phẩy."));
            help.CloseElement();
            help.AddMarkupContent(30, "\n        ");
            help.OpenElement(31, "li");
            help.AddContent(32, L("Duration overrides how long each buff lasts (seconds); set 0 to use each effect's built-in duration.", "Thời lượng ghi đè thời gian hiệu lực của từng bùa (giây); nhập 0 để dùng thời lượng mặc định của mỗi hiệu ứng."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\n    ");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "btn-group btn-group-sm");
        builder.AddAttribute(36, "role", "group");
        builder.AddAttribute(37, "aria-label", "Language");
        builder.OpenElement(38, "button");
        builder.AddAttribute(39, "type", "button");
        // The selected language's button is drawn solid and the other one outlined.
        builder.AddAttribute(40, "class", "btn " + (_isVi ? "btn-outline-secondary" : "btn-primary"));
        builder.AddAttribute(41, "title", "Switch interface to English");
        // Clicking updates _isVi, and the re-render after the event applies the new language to
        // every L call.
        builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddMarkupContent(43, "\n            EN\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(44, "\n        ");
        builder.OpenElement(45, "button");
        builder.AddAttribute(46, "type", "button");
        builder.AddAttribute(47, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(48, "title", "Chuyển giao diện sang tiếng Việt");
        builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddMarkupContent(50, "\n            VI\n        ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(51, "\n\n");

        builder.OpenElement(52, "p");
        builder.AddAttribute(53, "class", "text-muted");
        builder.AddContent(54, L("Grant a customizable set of buffs from the Buffer NPC (Elf Soldier by default) to help new characters up to a configured level. Disabled until turned on.", "Ban tặng gói bùa hỗ trợ tùy chỉnh từ NPC Buffer (mặc định là Elf Soldier) để giúp nhân vật mới đến mốc cấp cấu hình. Mặc định TẮT cho tới khi bật."));
        builder.CloseElement();

        // While loading, only the header and description render; the form is skipped.
        if (_isLoading)
        {
            builder.OpenElement(55, "p");
            builder.AddContent(56, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Copied into a local so the binder lambdas below capture a non-null reference to the
        // object loaded by LoadAsync.
        var configuration = _configuration;
        if (configuration is null)
        {
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "alert alert-warning");
            builder.AddAttribute(59, "role", "status");
            builder.AddContent(60, L("Buffer NPC configuration is unavailable.", "Không tải được cấu hình NPC Buffer."));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "card mb-3");
        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "card-body");

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "form-check form-switch mb-3");
        builder.AddAttribute(67, "title", L("Enable or disable the Buffer NPC plug-in (OFF by default).", "Bật hoặc tắt tính năng NPC Buffer (mặc định TẮT)."));
        builder.OpenElement(68, "input");
        builder.AddAttribute(69, "class", "form-check-input");
        builder.AddAttribute(70, "type", "checkbox");
        builder.AddAttribute(71, "id", "buf-active");
        builder.AddAttribute(72, "checked", BindConverter.FormatValue(_isActive));
        // Two-way binding: the checkbox reflects _isActive and its change event writes the new
        // bool back; storage changes only in SaveAsync.
        builder.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, value => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n                ");
        builder.OpenElement(75, "label");
        builder.AddAttribute(76, "class", "form-check-label fw-semibold");
        builder.AddAttribute(77, "for", "buf-active");
        builder.AddContent(78, L("Enable Buffer NPC", "Bật NPC Buffer"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\n\n            ");

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "row g-3 mb-3");

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-sm-3");
        builder.OpenElement(84, "label");
        builder.AddAttribute(85, "class", "form-label");
        builder.AddAttribute(86, "for", "buf-maxlevel");
        builder.AddAttribute(87, "title", L("Characters up to and including this level receive buffs.", "Nhân vật có cấp nhỏ hơn hoặc bằng mức này sẽ nhận bùa."));
        builder.AddContent(88, L("Max level (inclusive)", "Cấp tối đa (tính cả)"));
        builder.CloseElement();
        builder.AddMarkupContent(89, "\n                    ");
        builder.OpenElement(90, "input");
        builder.AddAttribute(91, "class", "form-control");
        builder.AddAttribute(92, "type", "number");
        builder.AddAttribute(93, "min", "1");
        builder.AddAttribute(94, "max", "1000");
        builder.AddAttribute(95, "id", "buf-maxlevel");
        builder.AddAttribute(96, "value", BindConverter.FormatValue(configuration.MaxLevel, CultureInfo.InvariantCulture));
        // Writes straight into the loaded configuration object; invariant culture keeps the number
        // format independent of the UI language, and range checks happen only in SaveAsync.
        builder.AddAttribute(97, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.MaxLevel = value, configuration.MaxLevel, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(98, "\n                ");

        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "col-sm-3");
        builder.OpenElement(101, "label");
        builder.AddAttribute(102, "class", "form-label");
        builder.AddAttribute(103, "for", "buf-maxresets");
        builder.AddAttribute(104, "title", L("Characters above this reset count are refused (-1 ignores resets).", "Giới hạn số Reset được nhận bùa (-1 = không giới hạn Reset)."));
        builder.AddContent(105, L("Max resets (-1 = ignore)", "Reset tối đa (-1 = bỏ qua)"));
        builder.CloseElement();
        builder.AddMarkupContent(106, "\n                    ");
        builder.OpenElement(107, "input");
        builder.AddAttribute(108, "class", "form-control");
        builder.AddAttribute(109, "type", "number");
        builder.AddAttribute(110, "min", "-1");
        builder.AddAttribute(111, "max", "10000");
        builder.AddAttribute(112, "id", "buf-maxresets");
        builder.AddAttribute(113, "value", BindConverter.FormatValue(configuration.MaxResets, CultureInfo.InvariantCulture));
        builder.AddAttribute(114, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.MaxResets = value, configuration.MaxResets, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(115, "\n                ");

        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "col-sm-3");
        builder.OpenElement(118, "label");
        builder.AddAttribute(119, "class", "form-label");
        builder.AddAttribute(120, "for", "buf-duration");
        builder.AddAttribute(121, "title", L("Buff duration in seconds (0 uses each magic effect's built-in duration).", "Thời gian duy trì bùa theo giây (0 dùng mặc định của hiệu ứng)."));
        builder.AddContent(122, L("Duration (seconds)", "Thời lượng (giây)"));
        builder.CloseElement();
        builder.AddMarkupContent(123, "\n                    ");
        builder.OpenElement(124, "input");
        builder.AddAttribute(125, "class", "form-control");
        builder.AddAttribute(126, "type", "number");
        builder.AddAttribute(127, "min", "0");
        builder.AddAttribute(128, "max", "86400");
        builder.AddAttribute(129, "id", "buf-duration");
        builder.AddAttribute(130, "value", BindConverter.FormatValue(configuration.DurationSeconds, CultureInfo.InvariantCulture));
        builder.AddAttribute(131, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.DurationSeconds = value, configuration.DurationSeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(132, "\n                ");

        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "class", "col-sm-3");
        builder.OpenElement(135, "label");
        builder.AddAttribute(136, "class", "form-label");
        builder.AddAttribute(137, "for", "buf-zen");
        builder.AddAttribute(138, "title", L("Optional Zen charged per buff request (0 = free).", "Phí Zen mỗi lần nhận bùa (0 = miễn phí)."));
        builder.AddContent(139, L("Zen cost (0 = free)", "Phí Zen (0 = miễn phí)"));
        builder.CloseElement();
        builder.AddMarkupContent(140, "\n                    ");
        builder.OpenElement(141, "input");
        builder.AddAttribute(142, "class", "form-control");
        builder.AddAttribute(143, "type", "number");
        builder.AddAttribute(144, "min", "0");
        builder.AddAttribute(145, "max", "2000000000");
        builder.AddAttribute(146, "id", "buf-zen");
        builder.AddAttribute(147, "value", BindConverter.FormatValue(configuration.ZenCost, CultureInfo.InvariantCulture));
        builder.AddAttribute(148, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.ZenCost = value, configuration.ZenCost, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(149, "\n\n            ");

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "row g-3 mb-3");

        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "col-md-6");
        builder.OpenElement(154, "label");
        builder.AddAttribute(155, "class", "form-label");
        builder.AddAttribute(156, "for", "buf-npcs");
        builder.AddAttribute(157, "title", L("Comma-separated NPC numbers acting as Buffer NPC (257 = Elf Soldier).", "Danh sách mã NPC đóng vai trò NPC Buffer, cách nhau bởi dấu phẩy (257 = Elf Soldier)."));
        builder.AddContent(158, L("Buffer NPC numbers", "Mã NPC Buffer"));
        builder.CloseElement();
        builder.AddMarkupContent(159, "\n                    ");
        builder.OpenElement(160, "input");
        builder.AddAttribute(161, "class", "form-control");
        builder.AddAttribute(162, "id", "buf-npcs");
        builder.AddAttribute(163, "placeholder", "257");
        builder.AddAttribute(164, "value", BindConverter.FormatValue(_npcIdsText));
        // Kept as raw text; parsing and the fallback to 257 happen only in SaveAsync.
        builder.AddAttribute(165, "onchange", EventCallback.Factory.CreateBinder(this, value => _npcIdsText = value, _npcIdsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(166, "\n                ");

        builder.OpenElement(167, "div");
        builder.AddAttribute(168, "class", "col-md-6");
        builder.OpenElement(169, "label");
        builder.AddAttribute(170, "class", "form-label");
        builder.AddAttribute(171, "for", "buf-extra-effects");
        builder.AddAttribute(172, "title", L("Optional extra MagicEffectDefinition IDs beyond the preset list below.", "Mã hiệu ứng phép bổ sung (ngoài danh sách gợi ý bên dưới), cách nhau dấu phẩy."));
        builder.AddContent(173, L("Extra magic effect IDs (comma-separated)", "Mã hiệu ứng bổ sung (cách nhau dấu phẩy)"));
        builder.CloseElement();
        builder.AddMarkupContent(174, "\n                    ");
        builder.OpenElement(175, "input");
        builder.AddAttribute(176, "class", "form-control");
        builder.AddAttribute(177, "id", "buf-extra-effects");
        builder.AddAttribute(178, "placeholder", "");
        builder.AddAttribute(179, "value", BindConverter.FormatValue(_extraEffectsText));
        builder.AddAttribute(180, "onchange", EventCallback.Factory.CreateBinder(this, value => _extraEffectsText = value, _extraEffectsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(181, "\n\n            ");

        builder.OpenElement(182, "h2");
        builder.AddAttribute(183, "class", "h6 mb-2");
        builder.AddContent(184, L("Buffs granted by the Buffer NPC", "Các bùa hỗ trợ sẽ ban tặng"));
        builder.CloseElement();
        builder.AddMarkupContent(185, "\n            ");

        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "row g-2 mb-3");
        // One checkbox per preset, in the preset list's order, checked when its ID is in
        // _selectedEffects.
        foreach (var preset in BufferNpcConfiguration.Presets)
        {
            // A per-iteration local, so each checkbox's handler toggles its own effect ID rather
            // than the last one in the loop.
            var id = preset.EffectNumber;
            var isSelected = _selectedEffects.Contains(id);
            builder.OpenElement(188, "div");
            builder.AddAttribute(189, "class", "col-md-6");
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "form-check");
            builder.AddAttribute(192, "title", L($"Magic effect #{id}", $"Hiệu ứng #{id}"));
            builder.OpenElement(193, "input");
            builder.AddAttribute(194, "class", "form-check-input");
            builder.AddAttribute(195, "type", "checkbox");
            builder.AddAttribute(196, "id", "buf-eff-" + id.ToString());
            builder.AddAttribute(197, "checked", isSelected);
            // The checkbox change event carries a bool value; anything else counts as unchecked
            // and removes the ID.
            builder.AddAttribute(198, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => TogglePreset(id, args.Value is bool enabled && enabled)));
            builder.CloseElement();
            builder.AddMarkupContent(199, "\n                            ");
            builder.OpenElement(200, "label");
            builder.AddAttribute(201, "class", "form-check-label");
            builder.AddAttribute(202, "for", "buf-eff-" + id.ToString());
            builder.OpenElement(203, "code");
            builder.AddContent(204, "#");
            builder.AddContent(205, id);
            builder.CloseElement();
            builder.AddMarkupContent(206, " — ");
            builder.AddContent(207, L(preset.NameEn, preset.NameVi));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(208, "\n\n            ");

        builder.OpenElement(209, "div");
        builder.AddAttribute(210, "class", "d-flex gap-2");
        builder.OpenElement(211, "button");
        builder.AddAttribute(212, "type", "button");
        builder.AddAttribute(213, "class", "btn btn-primary");
        builder.AddAttribute(214, "id", "buf-save");
        // Disabled while a save runs, which keeps a second save or a reload from starting over it.
        builder.AddAttribute(215, "disabled", _isSaving);
        builder.AddAttribute(216, "title", L("Save Buffer NPC settings and apply immediately", "Lưu cài đặt NPC Buffer và áp dụng ngay"));
        // Blazor awaits the returned task and re-renders when it finishes, so the disabled state
        // and the reloaded values both appear.
        builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(218, L("Save changes", "Lưu thay đổi"));
        builder.CloseElement();
        builder.AddMarkupContent(219, "\n                ");
        builder.OpenElement(220, "button");
        builder.AddAttribute(221, "type", "button");
        builder.AddAttribute(222, "class", "btn btn-outline-secondary");
        builder.AddAttribute(223, "disabled", _isSaving);
        builder.AddAttribute(224, "title", L("Reload saved configuration from database", "Tải lại cấu hình đã lưu"));
        // Reload calls LoadAsync directly, discarding unsaved edits without asking.
        builder.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddContent(226, L("Reload", "Tải lại"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
