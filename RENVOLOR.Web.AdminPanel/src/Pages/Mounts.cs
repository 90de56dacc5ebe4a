/*
 * Serves an administrator page at /mounts for editing the Mount Chain plug-in's stored
 * configuration and active flag. LoadAsync reads the stored settings, builds an editable copy by
 * serializing and deserializing them, and counts accounts with unlocked mounts from the store
 * named by the configuration's FileName. BuildRenderTree binds every input straight to that copy,
 * its tiers and _isActive, so edits change only memory until SaveAsync runs. SaveAsync drops
 * blank-ID tiers, writes the configuration through a preview-then-confirm call, repeats that
 * pattern for activation only when the stored flag differs, then reloads. _isLoading and _isSaving
 * control what is rendered and whether Save can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.MountChain;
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
    /// Both attributes apply, so a user must be authenticated and also satisfy the named
    /// administrator policy.
    /// </summary>
    [Authorize]
    [Route("/mounts")]
    [Authorize(Policy = "RENVOLOR.Administrator")]
    public class Mounts : ComponentBase
    {
        /// <summary>
        /// Starts true so the first render, which happens before OnInitializedAsync completes,
        /// shows the loading text rather than the "unavailable" warning.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// The editable copy that all form bindings write into; null until a load gets far enough
        /// to assign it, so a first load that fails early leaves the page showing the warning.
        /// </summary>
        private MountChainConfiguration? _configuration;
        /// <summary>
        /// Number of accounts with at least one unlocked mount, as of the last load that reached
        /// the store; a later failed load leaves the previous number.
        /// </summary>
        private int _collectorsCount;
        /// <summary>
        /// Bound to the enable switch; SaveAsync compares it with the freshly stored flag to decide
        /// whether an activation call is needed.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// True only while SaveAsync runs; it feeds the Save button's disabled attribute.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Used only for reading the stored plug-in settings; every write goes through
        /// PluginOperations.
        /// </summary>
        [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
        /// <summary>
        /// Each write here is made in two calls: a preview without confirmation, then a confirmed
        /// call carrying the token that the preview returned.
        /// </summary>
        [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
        [Inject] private IToastService ToastService { get; set; } = null!;
        [Inject] private ILogger<Mounts> Logger { get; set; } = null!;

        /// <summary>
        /// The framework renders once before this task completes and again after it, which is why
        /// _isLoading starts true.
        /// </summary>
        protected override Task OnInitializedAsync() => LoadAsync();

        /// <summary>
        /// Picks the Vietnamese text when the UI culture's two-letter name is "vi" in any letter
        /// case, else the English text; for example "vi-VN" gives vi and "fr-FR" gives en. The
        /// culture is read at each call.
        /// </summary>
        private static string L(string en, string vi) =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
                ? vi
                : en;

        private void AddTier()
        {
            // Does nothing before a configuration is loaded. The ID number is the current count
            // plus one, so with three tiers listed the new ID is "tier-4".
            _configuration?.Tiers.Add(new MountTierDefinition
            {
                Id = $"tier-{_configuration.Tiers.Count + 1}",
                NameEn = "Custom Mount",
                NameVi = "Thú cưỡi mới"
            });
        }

        /// <summary>
        /// Runs at initialization and again after each successful save, replacing the editable copy
        /// and the collector count each time.
        /// </summary>
        private async Task LoadAsync()
        {
            // Set again here because this also runs after a save, so any render during the reload
            // shows the loading text.
            _isLoading = true;
            try
            {
                (_, bool active, var cfg) =
                    await PlugInSettings.ReadStoredAsync<MountChainConfiguration>(
                        PersistenceContextProvider, typeof(RENVOLOR.GameLogic.PlugIns.MountChain.MountChainPlugIn)).ConfigureAwait(true);
                _isActive = active;
                // With no stored configuration the form starts from a default one.
                cfg ??= new MountChainConfiguration();
                // The serialize and deserialize round trip gives the form its own object graph, so
                // bound edits do not touch the instance the read returned; a null result falls
                // back to defaults.
                var copy = JsonSerializer.Deserialize<MountChainConfiguration>(
                               JsonSerializer.Serialize(cfg)) ?? new MountChainConfiguration();
                _configuration = copy;
                // FileName is the "State key" field, so the count follows whatever key the stored
                // configuration names, not any unsaved edit.
                var store = MountChainStore.Open(copy.FileName);
                // Counts accounts whose Unlocked collection is non-empty; for example, one account
                // with two unlocked mounts and one with none gives 1.
                _collectorsCount = store.Read(d => d.Accounts.Count(kv => kv.Value.Unlocked.Count > 0));
            }
            catch (Exception ex)
            {
                // If the failure comes after _configuration was assigned, the form still shows the
                // new copy while _collectorsCount keeps its old value.
                Logger.LogError(ex, "Error loading Mount Chain.");
                ToastService.ShowError(ex.Message);
            }
            finally
            { _isLoading = false; }
        }

        private async Task SaveAsync()
        {
            var cfg = _configuration;
            // Nothing is saved before a load has produced a configuration.
            if (cfg == null) return;

            // Replaces the bound list itself, so tiers with null, empty or whitespace-only IDs
            // also disappear from the form; IDs "tier-1", "  " and "" leave only "tier-1".
            cfg.Tiers = cfg.Tiers
                .Where(t => !string.IsNullOrWhiteSpace(t.Id))
                .ToList();

            // Set before the first await so the render that follows disables the Save button.
            _isSaving = true;
            try
            {
                // The PlugInConfiguration is used only to turn cfg into its JSON text through
                // SetConfiguration; "{}" is sent when that yields null.
                var plugInConfig = new PlugInConfiguration();
                plugInConfig.SetConfiguration(cfg);
                string json = plugInConfig.CustomConfiguration ?? "{}";
                // The same plug-in type that LoadAsync reads from supplies the GUID that
                // identifies it to the write operations.
                Guid id = typeof(RENVOLOR.GameLogic.PlugIns.MountChain.MountChainPlugIn).GUID;

                // The call with false is a preview; only when its result carries a
                // "confirmationToken" is the confirmed call made with that token. A missing key
                // gives null, and then no confirmed call is made.
                var preview = await PluginOperations.ReplaceFromPanelAsync(
                    id, cfg, json, false).ConfigureAwait(true);
                string? token = preview["confirmationToken"]?.GetValue<string>();
                if (token != null)
                    await PluginOperations.ReplaceFromPanelAsync(
                        id, cfg, json, true, token).ConfigureAwait(true);

                // Re-reads the stored flag after the replace, so activation is compared with the
                // persisted state rather than with the value seen at load time.
                var (_, alreadyActive, _) = await PlugInSettings.ReadStoredAsync<MountChainConfiguration>(
                    PersistenceContextProvider, typeof(RENVOLOR.GameLogic.PlugIns.MountChain.MountChainPlugIn))
                    .ConfigureAwait(true);
                // An activation call is made only on a change; for example, stored false with the
                // switch on leads to SetActiveAsync with true.
                if (alreadyActive != _isActive)
                {
                    // Same preview-then-confirm pattern as the replace: a confirmed call follows
                    // only when the preview returns a token.
                    var activePreview = await PluginOperations.SetActiveAsync(id, _isActive, false)
                        .ConfigureAwait(true);
                    string? activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                    if (activeToken != null)
                        await PluginOperations.SetActiveAsync(id, _isActive, true, activeToken)
                            .ConfigureAwait(true);
                }

                // Shown whenever no exception occurred, including when a preview returned no
                // token. The reload that follows refreshes the copy and the collector count.
                ToastService.ShowSuccess(L("Saved Mount Chain.", "Đã lưu Chuỗi thú cưỡi."));
                await LoadAsync().ConfigureAwait(true);
            }
            catch (AdminOperationException aex)
            {
                // Operation errors are shown without being logged; any other exception is logged
                // before being shown.
                ToastService.ShowError(aex.Message);
            }
            catch (Exception ex)
            {
                // No step before the failure is undone here and the reload is skipped, so the form
                // keeps the edited values, including the tier filtering.
                Logger.LogError(ex, "Error saving Mount Chain.");
                ToastService.ShowError(ex.Message);
            }
            finally
            { _isSaving = false; }
        }

        /// <summary>
        /// The render tree is built by hand. Each builder call carries a constant sequence number
        /// tied to its source position, which the framework uses to match elements between renders;
        /// every tier row in the loop reuses the same numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sets the browser title to the "RENVOLOR: " prefix followed by the localized page
            // name.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "RENVOLOR: ");
                title.AddContent(3, L("Mount chain", "Chuỗi thú cưỡi"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");

            // Marks this page as the first breadcrumb level below the root.
            builder.OpenComponent<Breadcrumb>(5);
            builder.AddComponentParameter(6, "IsFirstFromRoot", true);
            builder.AddComponentParameter(7, "Caption", L("Mount chain", "Chuỗi thú cưỡi"));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex align-items-center gap-2 mb-2");
            builder.OpenElement(11, "h1");
            builder.AddAttribute(12, "class", "mb-0");
            builder.AddContent(13, L("Mount chain", "Chuỗi thú cưỡi"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n");

            // The help component gets its text from resources and a three-item list of localized
            // notes as child content.
            builder.OpenComponent<PageHelp>(15);
            builder.AddComponentParameter(16, "Text", Resources.PageHelpTextMounts);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(help =>
            {
                help.OpenElement(18, "ul");
                help.AddAttribute(19, "class", "mb-0 mt-1");
                help.OpenElement(20, "li");
                help.AddContent(21, L("Feature is OFF by default. Enable to let Golden Boss kills drop Mount Shards and open the Shift+U Mount Chain window.", "Mặc định TẮT. Khi bật, tiêu diệt Boss Hoàng Kim sẽ rơi Mảnh Thú Cưỡi và mở bảng Shift+U."));
                help.CloseElement();
                help.AddMarkupContent(22, "\n        ");
                help.OpenElement(23, "li");
                help.AddContent(24, L("Duplicate mount items in the bag are used as upgrade material for the next tier or salvaged into shards.", "Thú cưỡi trùng trong túi có thể dùng ép lên bậc tiếp theo hoặc tách thành mảnh."));
                help.CloseElement();
                help.AddMarkupContent(25, "\n        ");
                help.OpenElement(26, "li");
                help.AddContent(27, L("Aura stats stay modest and PvE-oriented (PvE defence against monsters only, bonus EXP, Zen drop rate). Account collection is shown on home.html#mounts and the standalone account mountWidget.", "Chỉ số cộng thêm nhẹ nhàng (thủ PvE, %EXP, %Zen rơi) và bộ sưu tập hiển thị trên trang chủ / widget tài khoản."));
                help.CloseElement();
                help.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\n");

            // Rendered on every pass, including while loading and when the configuration is
            // missing.
            builder.OpenElement(29, "p");
            builder.AddAttribute(30, "class", "text-muted");
            builder.AddContent(31, L("Configure progressive mount crafting & duplicate-mount upgrades (Uniria -> Dinorant -> Fenrir -> Golden Fenrir -> Royal Steed), Golden Boss Mount Shard drops, and modest PvE aura bonuses (Shift+U). The aura does not work in the Arena.", "Cấu hình chuỗi nâng cấp thú cưỡi từ Kỳ Lân -> Quái Điểu -> Sói Tinh -> Sói Hoàng Kim -> Chiến Mã, tỷ lệ rơi mảnh từ Boss Hoàng Kim và hiệu ứng PvE nhẹ (Shift+U). Không áp dụng trong Đấu trường."));
            builder.CloseElement();

            // While loading, only the header, help and description are rendered.
            if (_isLoading)
            {
                builder.OpenElement(32, "p");
                builder.AddContent(33, Resources.Loading);
                builder.CloseElement();
                return;
            }

            // The lambdas below capture this local, so their assignments go to the copy that was
            // rendered at that moment.
            var configuration = _configuration;
            if (configuration == null)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "alert alert-warning");
                builder.AddAttribute(36, "role", "status");
                builder.AddContent(37, L("Mount chain configuration unavailable.", "Không tải được cấu hình Chuỗi thú cưỡi."));
                builder.CloseElement();
                return;
            }

            builder.OpenElement(38, "section");
            builder.AddAttribute(39, "class", "card mb-3");
            builder.AddAttribute(40, "id", "mounts-settings");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "card-body");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "form-check form-switch mb-3");
            builder.OpenElement(45, "input");
            builder.AddAttribute(46, "class", "form-check-input");
            builder.AddAttribute(47, "type", "checkbox");
            builder.AddAttribute(48, "id", "mc-active");
            // The binder writes the new checkbox state to _isActive, and SetUpdatesAttributeName
            // marks "checked" as an attribute the browser event changes. Toggling it saves
            // nothing.
            builder.AddAttribute(49, "checked", BindConverter.FormatValue(_isActive));
            builder.AddAttribute(50, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _isActive = value, _isActive));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n                ");
            builder.OpenElement(52, "label");
            builder.AddAttribute(53, "class", "form-check-label");
            builder.AddAttribute(54, "for", "mc-active");
            builder.AddContent(55, L("Enable Mount Chain", "Bật Chuỗi thú cưỡi"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n            ");

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "row g-2 mb-3");

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "col-sm-3");
            builder.OpenElement(61, "label");
            builder.AddAttribute(62, "class", "form-label");
            builder.AddAttribute(63, "for", "mc-chance");
            builder.AddAttribute(64, "title", L("Chance a Golden Boss kill grants shards", "Tỉ lệ rơi mảnh khi hạ Boss Hoàng Kim"));
            builder.AddContent(65, L("Golden boss drop %", "Tỉ lệ rơi Boss Vàng %"));
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n                    ");
            builder.OpenElement(67, "input");
            builder.AddAttribute(68, "class", "form-control");
            builder.AddAttribute(69, "id", "mc-chance");
            builder.AddAttribute(70, "type", "number");
            // The min and max limits are applied only by the browser's number input; the binder
            // assigns whatever integer it parses.
            builder.AddAttribute(71, "min", "1");
            builder.AddAttribute(72, "max", "100");
            builder.AddAttribute(73, "value", BindConverter.FormatValue(configuration.GoldenDropChancePercent, CultureInfo.InvariantCulture));
            // Formatting and parsing use the invariant culture, so the number format does not
            // change with the UI language.
            builder.AddAttribute(74, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => configuration.GoldenDropChancePercent = value, configuration.GoldenDropChancePercent, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(75, "\n                ");

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "col-sm-3");
            builder.OpenElement(78, "label");
            builder.AddAttribute(79, "class", "form-label");
            builder.AddAttribute(80, "for", "mc-shards");
            builder.AddAttribute(81, "title", L("Shards awarded per Golden Boss kill", "Số mảnh nhận mỗi lần hạ Boss Vàng"));
            builder.AddContent(82, L("Shards / Golden kill", "Mảnh / Boss Vàng"));
            builder.CloseElement();
            builder.AddMarkupContent(83, "\n                    ");
            builder.OpenElement(84, "input");
            builder.AddAttribute(85, "class", "form-control");
            builder.AddAttribute(86, "id", "mc-shards");
            builder.AddAttribute(87, "type", "number");
            builder.AddAttribute(88, "min", "1");
            builder.AddAttribute(89, "max", "50");
            builder.AddAttribute(90, "value", BindConverter.FormatValue(configuration.ShardsPerGoldenBoss, CultureInfo.InvariantCulture));
            builder.AddAttribute(91, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => configuration.ShardsPerGoldenBoss = value, configuration.ShardsPerGoldenBoss, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(92, "\n                ");

            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "col-sm-4");
            builder.OpenElement(95, "label");
            builder.AddAttribute(96, "class", "form-label");
            builder.AddAttribute(97, "for", "mc-file");
            builder.AddContent(98, L("State key", "Khóa lưu trữ"));
            builder.CloseElement();
            builder.AddMarkupContent(99, "\n                    ");
            builder.OpenElement(100, "input");
            builder.AddAttribute(101, "class", "form-control");
            builder.AddAttribute(102, "id", "mc-file");
            // Also selects the store that the next load counts collectors from, once the change
            // has been saved.
            builder.AddAttribute(103, "value", BindConverter.FormatValue(configuration.FileName));
            builder.AddAttribute(104, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => configuration.FileName = value, configuration.FileName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(105, "\n\n            ");

            builder.OpenElement(106, "h2");
            builder.AddAttribute(107, "class", "h5");
            builder.AddContent(108, L("Mount chain tiers", "Các bậc thú cưỡi"));
            builder.CloseElement();

            // Each row's lambdas capture their own tier object, so edits and deletes apply to that
            // object and not to a list position.
            foreach (var tier in configuration.Tiers)
            {
                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "border rounded p-2 mb-2");
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "row g-2 align-items-end");

                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "col-sm-2");
                builder.AddMarkupContent(115, "<label class=\"form-label small\">ID</label>");
                builder.OpenElement(116, "input");
                builder.AddAttribute(117, "class", "form-control form-control-sm");
                builder.AddAttribute(118, "value", BindConverter.FormatValue(tier.Id));
                // Clearing this field removes the tier at the next save, because SaveAsync filters
                // out blank IDs.
                builder.AddAttribute(119, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => tier.Id = value, tier.Id));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(120, "\n                        ");

                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "col-sm-2");
                builder.OpenElement(123, "label");
                builder.AddAttribute(124, "class", "form-label small");
                builder.AddContent(125, L("Name (EN)", "Tên (EN)"));
                builder.CloseElement();
                builder.OpenElement(126, "input");
                builder.AddAttribute(127, "class", "form-control form-control-sm");
                builder.AddAttribute(128, "value", BindConverter.FormatValue(tier.NameEn));
                builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => tier.NameEn = value, tier.NameEn));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(130, "\n                        ");

                builder.OpenElement(131, "div");
                builder.AddAttribute(132, "class", "col-sm-2");
                builder.OpenElement(133, "label");
                builder.AddAttribute(134, "class", "form-label small");
                builder.AddContent(135, L("Name (VI)", "Tên (VI)"));
                builder.CloseElement();
                builder.OpenElement(136, "input");
                builder.AddAttribute(137, "class", "form-control form-control-sm");
                builder.AddAttribute(138, "value", BindConverter.FormatValue(tier.NameVi));
                builder.AddAttribute(139, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => tier.NameVi = value, tier.NameVi));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(140, "\n                        ");

                builder.OpenElement(141, "div");
                builder.AddAttribute(142, "class", "col-sm-1");
                builder.OpenElement(143, "label");
                builder.AddAttribute(144, "class", "form-label small");
                builder.AddContent(145, L("Shards", "Mảnh"));
                builder.CloseElement();
                builder.OpenElement(146, "input");
                builder.AddAttribute(147, "class", "form-control form-control-sm");
                builder.AddAttribute(148, "type", "number");
                builder.AddAttribute(149, "min", "0");
                builder.AddAttribute(150, "value", BindConverter.FormatValue(tier.ShardsRequired, CultureInfo.InvariantCulture));
                builder.AddAttribute(151, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => tier.ShardsRequired = value, tier.ShardsRequired, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(152, "\n                        ");

                builder.OpenElement(153, "div");
                builder.AddAttribute(154, "class", "col-sm-2");
                builder.OpenElement(155, "label");
                builder.AddAttribute(156, "class", "form-label small");
                builder.AddContent(157, L("Prev tier ID", "Bậc trước"));
                builder.CloseElement();
                builder.OpenElement(158, "input");
                builder.AddAttribute(159, "class", "form-control form-control-sm");
                // Free text; this page does not check it against the other tier IDs.
                builder.AddAttribute(160, "value", BindConverter.FormatValue(tier.PreviousTierId));
                builder.AddAttribute(161, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => tier.PreviousTierId = value, tier.PreviousTierId));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(162, "\n                        ");

                builder.OpenElement(163, "div");
                builder.AddAttribute(164, "class", "col-sm-1");
                builder.OpenElement(165, "label");
                builder.AddAttribute(166, "class", "form-label small");
                builder.AddContent(167, L("Prev qty", "SL cũ"));
                builder.CloseElement();
                builder.OpenElement(168, "input");
                builder.AddAttribute(169, "class", "form-control form-control-sm");
                builder.AddAttribute(170, "type", "number");
                builder.AddAttribute(171, "min", "0");
                builder.AddAttribute(172, "value", BindConverter.FormatValue(tier.PreviousMountsRequired, CultureInfo.InvariantCulture));
                builder.AddAttribute(173, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => tier.PreviousMountsRequired = value, tier.PreviousMountsRequired, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(174, "\n                        ");

                builder.OpenElement(175, "div");
                builder.AddAttribute(176, "class", "col-sm-1");
                builder.OpenElement(177, "label");
                builder.AddAttribute(178, "class", "form-label small");
                builder.AddContent(179, L("PvE def (monsters only, not PvP)", "Thủ PvE (chỉ quái, không PvP)"));
                builder.CloseElement();
                builder.OpenElement(180, "input");
                builder.AddAttribute(181, "class", "form-control form-control-sm");
                builder.AddAttribute(182, "type", "number");
                builder.AddAttribute(183, "min", "0");
                builder.AddAttribute(184, "value", BindConverter.FormatValue(tier.PveDefenseBonus, CultureInfo.InvariantCulture));
                builder.AddAttribute(185, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => tier.PveDefenseBonus = value, tier.PveDefenseBonus, CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(186, "\n                        ");

                builder.OpenElement(187, "div");
                builder.AddAttribute(188, "class", "col-sm-1 text-end");
                builder.OpenElement(189, "button");
                builder.AddAttribute(190, "type", "button");
                builder.AddAttribute(191, "class", "btn btn-sm btn-outline-danger");
                // Removes the tier from the in-memory list at once; the removal is persisted only
                // by Save, and a reload before saving brings it back.
                builder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { configuration.Tiers.Remove(tier); }));
                builder.AddAttribute(193, "title", Resources.PageHelpHintDelete);
                builder.AddMarkupContent(194, "×");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(195, "div");
            builder.AddAttribute(196, "class", "d-flex gap-2");
            builder.OpenElement(197, "button");
            builder.AddAttribute(198, "type", "button");
            builder.AddAttribute(199, "class", "btn btn-outline-secondary btn-sm");
            // Appends a default tier through AddTier; like every other edit, it is stored only on
            // Save.
            builder.AddAttribute(200, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddTier));
            builder.AddAttribute(201, "title", Resources.PageHelpHintAdd);
            builder.AddContent(202, L("+ Add tier", "+ Thêm bậc"));
            builder.CloseElement();
            builder.AddMarkupContent(203, "\n                ");
            builder.OpenElement(204, "button");
            builder.AddAttribute(205, "type", "button");
            builder.AddAttribute(206, "class", "btn btn-primary");
            builder.AddAttribute(207, "id", "mc-save");
            // Disabled while a save is running, which keeps SaveAsync from being started twice.
            builder.AddAttribute(208, "disabled", _isSaving);
            // The component re-renders after SaveAsync's task completes, which shows the reloaded
            // values and the cleared saving state.
            builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
            builder.AddAttribute(210, "title", Resources.PageHelpHintSave);
            builder.AddContent(211, Resources.Save);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(212, "section");
            builder.AddAttribute(213, "class", "card");
            builder.AddAttribute(214, "id", "mounts-summary");
            builder.OpenElement(215, "div");
            builder.AddAttribute(216, "class", "card-body");
            builder.OpenElement(217, "h2");
            builder.AddAttribute(218, "class", "h5");
            builder.AddContent(219, L("Live collection summary", "Thống kê bộ sưu tập"));
            builder.CloseElement();
            builder.AddMarkupContent(220, "\n            ");
            builder.OpenElement(221, "p");
            builder.AddAttribute(222, "class", "mb-0");
            // Reflects the last load that reached the store, so a successful save updates it
            // through its reload.
            builder.AddContent(223, L($"Accounts with unlocked mounts: {_collectorsCount}", $"Số tài khoản đã mở khóa thú cưỡi: {_collectorsCount}"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
