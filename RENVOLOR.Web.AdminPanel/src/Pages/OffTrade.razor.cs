/*
 * Lets an administrator edit the offline trade plug-in's stored configuration and active flag, and
 * view or stop the offline shops currently running on each game server. LoadAsync reads the stored
 * settings, works on a JSON copy of them, and rebuilds the shop rows. BuildRenderTree binds the
 * form inputs to that copy, to _isActive and to _allowedMapsText. SaveAsync clamps and parses
 * those values, writes them through PluginOperations with a confirmation round-trip, changes the
 * active flag only when it differs from storage, and then reloads. Each shop row keeps the manager
 * of the server context that reported it, so Stop goes back to that same manager.
 */
#nullable enable
namespace RENVOLOR.Web.AdminPanel.Pages;

using RENVOLOR.GameLogic.PlugIns.OfflineTrade;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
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
using System.Globalization;
using System.Text.Json;

/// <summary>
/// Admin page for the Offline Trade plug-in: configuration plus a live list of active offline shops (Sydney time).
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/off-trade")]
public class OffTrade : ComponentBase
{
    /// <summary>
    /// Resolved once, when the class is first used, and kept for the process lifetime. Every start
    /// and expiry time in the table is converted into this zone by FormatSydney.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyTimeZone();

    /// <summary>
    /// A snapshot rather than a live view. RefreshActiveShops clears and refills it on load, on the
    /// Refresh button and after a Stop.
    /// </summary>
    private readonly List<ActiveOffTradeRow> _activeShops = [];
    /// <summary>
    /// The editable working copy built by LoadAsync. It stays null until a load succeeds, and while
    /// it is null the render shows a warning instead of the form.
    /// </summary>
    private OfflineTradeConfiguration? _configuration;
    /// <summary>
    /// The plug-in's active flag, held apart from the configuration object. SaveAsync compares it
    /// with the stored flag to decide whether SetActiveAsync is needed.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts as true so that the first render, which runs before LoadAsync finishes, shows the
    /// loading text instead of an empty form.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// While set, the Save and Reload buttons are rendered disabled.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Chooses which of the two strings L returns. It is set from the UI culture at start and from
    /// the EN/VI buttons afterwards.
    /// </summary>
    private bool _isVi;
    /// <summary>
    /// The map list as the user typed it. It is turned into AllowedMapNumbers only in SaveAsync, so
    /// typing here leaves the configuration untouched until Save.
    /// </summary>
    private string _allowedMapsText = string.Empty;

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject]
    private IServerProvider ServerProvider { get; set; } = null!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private Web.Shared.Components.Toast.IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<OffTrade> Logger { get; set; } = null!;

    /// <summary>
    /// One table row. Display values are preformatted when the row is built, and Manager keeps the
    /// OfflinePlayerManager of the context the player came from, so Stop reaches the right server.
    /// </summary>
    private sealed record ActiveOffTradeRow(
        string LoginName,
        string CharacterName,
        string StoreName,
        string MapName,
        string Coordinates,
        int ItemCount,
        string StartedSydney,
        string ExpiresSydney,
        GameLogic.Offline.OfflinePlayerManager Manager);

    /// <summary>
    /// The language is detected before loading so that text built during the load, such as
    /// "Unlimited", uses it. Returning the load task lets Blazor render once more after it
    /// completes.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        this._isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        return this.LoadAsync();
    }

    /// <summary>
    /// The render tree is built by hand. Each sequence number is a fixed constant tied to its
    /// source position, and the numbers rise in source order, which is what Blazor's diffing relies
    /// on. New elements need their own unused numbers placed in that order, and the loop body
    /// reuses the same numbers on every row, as required.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Computed on each render, so the title and breadcrumb follow the current language choice.
        var pageTitle = this.L("Offline Trade (/offtrade)", "Treo Cửa Hàng Offline (/offtrade)");

        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, pageTitle);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", pageTitle);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-2");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(13, "h1");
        builder.AddAttribute(14, "class", "mb-0");
        builder.AddContent(15, pageTitle);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n");

        builder.OpenComponent<PageHelp>(17);
        // Strings read from Resources do not go through L, so the EN/VI toggle does not switch
        // them.
        builder.AddComponentParameter(18, "Text", Resources.PageHelpTextOffTrade);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(helpBuilder =>
        {
            helpBuilder.OpenElement(20, "ul");
            helpBuilder.AddAttribute(21, "class", "mb-0 mt-1");
            helpBuilder.OpenElement(22, "li");
            helpBuilder.AddContent(23, this.L(
                "Enable 'Allow Offline Trade' so characters with an open personal store can run /offtrade without losing their shop.",
                "Bật 'Cho phép Treo Offline' để nhân vật đang mở cửa hàng cá nhân có thể gõ /offtrade giữ quầy hàng."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(24, "\n        ");
            helpBuilder.OpenElement(25, "li");
            helpBuilder.AddContent(26, this.L(
                "Personal stores support Zen or configured server currencies (WCoinC, WCoinP, GoblinPoints, Jewels via /shopprice) when 'Allow coins & jewels' is enabled.",
                "Hỗ trợ bán bằng Zen hoặc các loại tiền tệ đã bật trên máy chủ (WCoinC, WCoinP, GoblinPoints, Ngọc qua /shopprice) khi bật 'Cho phép bán bằng Coin/Ngọc'."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(27, "\n        ");
            helpBuilder.OpenElement(28, "li");
            helpBuilder.AddContent(29, this.L(
                "When the real account logs back in, the offline shop stops safely and credits all remaining proceeds automatically.",
                "Khi tài khoản đăng nhập lại, phiên treo offline tự động dừng an toàn và bảo toàn toàn bộ Zen/Coin đã bán."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(30, "\n        ");
            helpBuilder.OpenElement(31, "li");
            helpBuilder.AddContent(32, this.L(
                "All timestamps below are shown in Sydney time.",
                "Mọi mốc thời gian bên dưới hiển thị theo giờ Sydney."));
            helpBuilder.CloseElement();
            helpBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\n    ");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "btn-group btn-group-sm");
        builder.AddAttribute(36, "role", "group");
        builder.AddAttribute(37, "aria-label", "Language");
        builder.OpenElement(38, "button");
        builder.AddAttribute(39, "type", "button");
        // The style swaps between the two buttons so that the selected language appears as the
        // primary button.
        builder.AddAttribute(40, "class", "btn " + (this._isVi ? "btn-outline-secondary" : "btn-primary"));
        builder.AddAttribute(41, "title", "Switch interface to English");
        // SetLanguage only flips _isVi. The re-render that follows the event callback redraws
        // every L string in the other language.
        builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.SetLanguage(false)));
        builder.AddMarkupContent(43, "\n            EN\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(44, "\n        ");
        builder.OpenElement(45, "button");
        builder.AddAttribute(46, "type", "button");
        builder.AddAttribute(47, "class", "btn " + (this._isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(48, "title", "Chuyển giao diện sang tiếng Việt");
        builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.SetLanguage(true)));
        builder.AddMarkupContent(50, "\n            VI\n        ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(51, "\n\n");

        builder.OpenElement(52, "p");
        builder.AddAttribute(53, "class", "text-muted");
        builder.AddContent(54, this.L(
            "Allows players to leave their personal shop open in town while offline using /offtrade or the Personal Store button, selling for Zen or coins. Disabled until turned on.",
            "Cho phép người chơi treo Cửa Hàng Cá Nhân trong thành khi thoát game bằng /offtrade hoặc nút Treo Offline, bán bằng Zen hoặc Coin. Mặc định TẮT cho tới khi bật."));
        builder.CloseElement();

        // While loading, nothing below this point is rendered: no form and no shop table.
        if (this._isLoading)
        {
            builder.OpenElement(55, "p");
            builder.AddContent(56, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Copied into a local so the binder lambdas below capture the object present at this
        // render. After a reload replaces _configuration, the next render binds to the new copy.
        var configuration = this._configuration;
        if (configuration is null)
        {
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "alert alert-warning");
            builder.AddAttribute(59, "role", "status");
            builder.AddContent(60, this.L("Off-Trade configuration is unavailable.", "Không tải được cấu hình Treo Offline."));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "card mb-3");
        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "card-body");

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "form-check form-switch mb-3");
        builder.AddAttribute(67, "title", this.L(
            "Enable or disable /offtrade across game servers (OFF by default).",
            "Bật hoặc tắt lệnh /offtrade trên các máy chủ (mặc định TẮT)."));
        builder.OpenElement(68, "input");
        builder.AddAttribute(69, "class", "form-check-input");
        builder.AddAttribute(70, "type", "checkbox");
        builder.AddAttribute(71, "id", "ot-active");
        builder.AddAttribute(72, "checked", BindConverter.FormatValue(this._isActive));
        // This switch is bound to _isActive, not to a configuration property, because the active
        // flag is stored separately from the plug-in's configuration.
        builder.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, value => this._isActive = value, this._isActive));
        // Tells the renderer that the change event updates "checked", so the element's state and
        // the bound value stay in step across re-renders.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n                ");
        builder.OpenElement(75, "label");
        builder.AddAttribute(76, "class", "form-check-label fw-semibold");
        builder.AddAttribute(77, "for", "ot-active");
        builder.AddContent(78, this.L("Allow Offline Trade (/offtrade)", "Cho phép Treo Offline (/offtrade)"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\n\n            ");

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "row g-3 mb-3");

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-md-4");
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "form-check");
        builder.AddAttribute(86, "title", this.L(
            "Require players to stand inside a town safe zone to start /offtrade.",
            "Bắt buộc người chơi đứng trong vùng an toàn của thành mới được bật /offtrade."));
        builder.OpenElement(87, "input");
        builder.AddAttribute(88, "class", "form-check-input");
        builder.AddAttribute(89, "type", "checkbox");
        builder.AddAttribute(90, "id", "ot-safezone");
        builder.AddAttribute(91, "checked", BindConverter.FormatValue(configuration.SafeZoneOnly));
        // Edits are written straight into the working copy. Nothing is persisted until SaveAsync
        // runs.
        builder.AddAttribute(92, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.SafeZoneOnly = value, configuration.SafeZoneOnly));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(93, "\n                        ");
        builder.OpenElement(94, "label");
        builder.AddAttribute(95, "class", "form-check-label");
        builder.AddAttribute(96, "for", "ot-safezone");
        builder.AddContent(97, this.L("Safe zone only", "Chỉ trong vùng an toàn"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(98, "\n                ");

        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "col-md-4");
        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "form-check");
        builder.AddAttribute(103, "title", this.L(
            "Allow stores with WCoinC, WCoinP, GoblinPoints, or Jewel prices (uses PlayerShopCurrencies settings).",
            "Cho phép treo cửa hàng bán bằng WCoinC, WCoinP, GoblinPoints hoặc Ngọc."));
        builder.OpenElement(104, "input");
        builder.AddAttribute(105, "class", "form-check-input");
        builder.AddAttribute(106, "type", "checkbox");
        builder.AddAttribute(107, "id", "ot-coins");
        builder.AddAttribute(108, "checked", BindConverter.FormatValue(configuration.AllowCoinCurrencies));
        builder.AddAttribute(109, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.AllowCoinCurrencies = value, configuration.AllowCoinCurrencies));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(110, "\n                        ");
        builder.OpenElement(111, "label");
        builder.AddAttribute(112, "class", "form-check-label");
        builder.AddAttribute(113, "for", "ot-coins");
        builder.AddContent(114, this.L("Allow coins & jewels", "Cho phép bán bằng Coin & Ngọc"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(115, "\n                ");

        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "col-md-4");
        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "form-check");
        builder.AddAttribute(120, "title", this.L(
            "Automatically close the offline shop clone once all items have been sold.",
            "Tự động đóng phiên treo offline sau khi bán hết toàn bộ vật phẩm."));
        builder.OpenElement(121, "input");
        builder.AddAttribute(122, "class", "form-check-input");
        builder.AddAttribute(123, "type", "checkbox");
        builder.AddAttribute(124, "id", "ot-soldout");
        builder.AddAttribute(125, "checked", BindConverter.FormatValue(configuration.StopWhenSoldOut));
        builder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.StopWhenSoldOut = value, configuration.StopWhenSoldOut));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(127, "\n                        ");
        builder.OpenElement(128, "label");
        builder.AddAttribute(129, "class", "form-check-label");
        builder.AddAttribute(130, "for", "ot-soldout");
        builder.AddContent(131, this.L("Stop when sold out", "Tự dừng khi bán hết"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(132, "\n\n            ");

        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "class", "row g-3 mb-3");

        builder.OpenElement(135, "div");
        builder.AddAttribute(136, "class", "col-sm-3");
        builder.OpenElement(137, "label");
        builder.AddAttribute(138, "class", "form-label");
        builder.AddAttribute(139, "for", "ot-hours");
        builder.AddAttribute(140, "title", this.L(
            "Maximum lifetime in hours (0 = unlimited until owner logs back in).",
            "Thời gian treo tối đa theo giờ (0 = không giới hạn đến khi chủ đăng nhập)."));
        builder.AddContent(141, this.L("Max hours (0 = unlimited)", "Số giờ tối đa (0 = không hạn)"));
        builder.CloseElement();
        builder.AddMarkupContent(142, "\n                    ");
        builder.OpenElement(143, "input");
        builder.AddAttribute(144, "class", "form-control");
        builder.AddAttribute(145, "type", "number");
        builder.AddAttribute(146, "min", "0");
        // These limits only constrain the browser input. SaveAsync clamps to the same range, 0 to
        // 720, before writing.
        builder.AddAttribute(147, "max", "720");
        builder.AddAttribute(148, "id", "ot-hours");
        builder.AddAttribute(149, "value", BindConverter.FormatValue(configuration.MaxDurationHours, CultureInfo.InvariantCulture));
        // Parsing and formatting use the invariant culture, so the number format does not depend
        // on the UI language.
        builder.AddAttribute(150, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.MaxDurationHours = value, configuration.MaxDurationHours, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(151, "\n                ");

        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "col-sm-3");
        builder.OpenElement(154, "label");
        builder.AddAttribute(155, "class", "form-label");
        builder.AddAttribute(156, "for", "ot-fee");
        builder.AddAttribute(157, "title", this.L(
            "Optional Zen fee charged to start /offtrade (0 = free).",
            "Phí Zen mỗi lần bật /offtrade (0 = miễn phí)."));
        builder.AddContent(158, this.L("Open fee (Zen)", "Phí bật (Zen)"));
        builder.CloseElement();
        builder.AddMarkupContent(159, "\n                    ");
        builder.OpenElement(160, "input");
        builder.AddAttribute(161, "class", "form-control");
        builder.AddAttribute(162, "type", "number");
        builder.AddAttribute(163, "min", "0");
        // The upper bound exists only in the browser. SaveAsync raises negative fees to zero and
        // applies no upper clamp.
        builder.AddAttribute(164, "max", "2000000000");
        builder.AddAttribute(165, "id", "ot-fee");
        builder.AddAttribute(166, "value", BindConverter.FormatValue(configuration.OpenFeeZen, CultureInfo.InvariantCulture));
        builder.AddAttribute(167, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.OpenFeeZen = value, configuration.OpenFeeZen, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(168, "\n                ");

        builder.OpenElement(169, "div");
        builder.AddAttribute(170, "class", "col-sm-3");
        builder.OpenElement(171, "label");
        builder.AddAttribute(172, "class", "form-label");
        builder.AddAttribute(173, "for", "ot-level");
        builder.AddAttribute(174, "title", this.L(
            "Minimum character level required to use /offtrade.",
            "Cấp nhân vật tối thiểu để dùng /offtrade."));
        builder.AddContent(175, this.L("Minimum level", "Cấp tối thiểu"));
        builder.CloseElement();
        builder.AddMarkupContent(176, "\n                    ");
        builder.OpenElement(177, "input");
        builder.AddAttribute(178, "class", "form-control");
        builder.AddAttribute(179, "type", "number");
        // The minimum of 1 matches the lower bound of the clamp that SaveAsync applies to
        // MinimumLevel.
        builder.AddAttribute(180, "min", "1");
        builder.AddAttribute(181, "max", "1000");
        builder.AddAttribute(182, "id", "ot-level");
        builder.AddAttribute(183, "value", BindConverter.FormatValue(configuration.MinimumLevel, CultureInfo.InvariantCulture));
        builder.AddAttribute(184, "onchange", EventCallback.Factory.CreateBinder(this, value => configuration.MinimumLevel = value, configuration.MinimumLevel, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(185, "\n                ");

        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "col-sm-3");
        builder.OpenElement(188, "label");
        builder.AddAttribute(189, "class", "form-label");
        builder.AddAttribute(190, "for", "ot-maps");
        builder.AddAttribute(191, "title", this.L(
            "Optional comma-separated allowed map numbers (empty = all maps, e.g. 0, 2, 3).",
            "Mã bản đồ cho phép cách nhau dấu phẩy (để trống = tất cả, ví dụ 0, 2, 3)."));
        builder.AddContent(192, this.L("Allowed maps (empty = all)", "Mã bản đồ cho phép (trống = tất cả)"));
        builder.CloseElement();
        builder.AddMarkupContent(193, "\n                    ");
        builder.OpenElement(194, "input");
        builder.AddAttribute(195, "class", "form-control");
        builder.AddAttribute(196, "id", "ot-maps");
        builder.AddAttribute(197, "placeholder", "0, 2, 3");
        builder.AddAttribute(198, "value", BindConverter.FormatValue(this._allowedMapsText));
        // Bound to the free-text field, not to AllowedMapNumbers. Parsing happens on save, so an
        // unsaved edit is lost on Reload.
        builder.AddAttribute(199, "onchange", EventCallback.Factory.CreateBinder(this, value => this._allowedMapsText = value, this._allowedMapsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(200, "\n\n            ");

        builder.OpenElement(201, "div");
        builder.AddAttribute(202, "class", "d-flex gap-2");
        builder.OpenElement(203, "button");
        builder.AddAttribute(204, "type", "button");
        builder.AddAttribute(205, "class", "btn btn-primary");
        builder.AddAttribute(206, "id", "ot-save");
        // A false value makes Blazor leave the disabled attribute out, so the button is disabled
        // only while a save runs.
        builder.AddAttribute(207, "disabled", this._isSaving);
        builder.AddAttribute(208, "title", this.L("Save Off-Trade settings and apply immediately", "Lưu cài đặt Treo Offline và áp dụng ngay"));
        // SaveAsync validates, persists and then reloads, so after a successful save the form
        // shows the stored values.
        builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.SaveAsync));
        builder.AddContent(210, this.L("Save changes", "Lưu thay đổi"));
        builder.CloseElement();
        builder.AddMarkupContent(211, "\n                ");
        builder.OpenElement(212, "button");
        builder.AddAttribute(213, "type", "button");
        builder.AddAttribute(214, "class", "btn btn-outline-secondary");
        builder.AddAttribute(215, "disabled", this._isSaving);
        builder.AddAttribute(216, "title", this.L("Reload saved configuration and live shop list", "Tải lại cấu hình và danh sách cửa hàng"));
        // Reload calls LoadAsync, which replaces the working copy, the active flag and the map
        // text, discarding any unsaved edits.
        builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.LoadAsync));
        builder.AddContent(218, this.L("Reload", "Tải lại"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "card");
        builder.OpenElement(221, "div");
        builder.AddAttribute(222, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(223, "span");
        builder.AddContent(224, this.L("Active offline shops (Sydney time)", "Cửa hàng offline đang mở (giờ Sydney)"));
        builder.AddContent(225, " (");
        // The count comes from the same snapshot as the rows, so it changes only when the list is
        // rebuilt.
        builder.AddContent(226, this._activeShops.Count);
        builder.AddContent(227, ")");
        builder.CloseElement();
        builder.AddMarkupContent(228, "\n            ");
        builder.OpenElement(229, "button");
        builder.AddAttribute(230, "type", "button");
        builder.AddAttribute(231, "class", "btn btn-sm btn-outline-secondary");
        // Rebuilds only the shop rows from the servers' current state. The configuration form is
        // left as it is.
        builder.AddAttribute(232, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.RefreshActiveShops));
        builder.AddAttribute(233, "title", Resources.PageHelpHintRefresh);
        builder.AddContent(234, this.L("Refresh", "Làm mới"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(235, "\n        ");

        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "card-body p-0");
        // An empty snapshot shows a message instead of an empty table.
        if (this._activeShops.Count == 0)
        {
            builder.OpenElement(238, "p");
            builder.AddAttribute(239, "class", "text-muted p-3 mb-0");
            builder.AddContent(240, this.L("No offline shops are currently running.", "Hiện chưa có cửa hàng offline nào đang mở."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(241, "div");
            builder.AddAttribute(242, "class", "table-responsive");
            builder.OpenElement(243, "table");
            builder.AddAttribute(244, "class", "table table-sm table-striped mb-0");
            builder.OpenElement(245, "thead");
            builder.OpenElement(246, "tr");
            builder.OpenElement(247, "th");
            builder.AddContent(248, this.L("Character", "Nhân vật"));
            builder.CloseElement();
            builder.AddMarkupContent(249, "\n                                ");
            builder.OpenElement(250, "th");
            builder.AddContent(251, this.L("Store name", "Tên cửa hàng"));
            builder.CloseElement();
            builder.AddMarkupContent(252, "\n                                ");
            builder.OpenElement(253, "th");
            builder.AddContent(254, this.L("Location", "Vị trí"));
            builder.CloseElement();
            builder.AddMarkupContent(255, "\n                                ");
            builder.OpenElement(256, "th");
            builder.AddContent(257, this.L("Items", "Số món"));
            builder.CloseElement();
            builder.AddMarkupContent(258, "\n                                ");
            builder.OpenElement(259, "th");
            builder.AddContent(260, this.L("Started (Sydney)", "Bắt đầu (Sydney)"));
            builder.CloseElement();
            builder.AddMarkupContent(261, "\n                                ");
            builder.OpenElement(262, "th");
            builder.AddContent(263, this.L("Expires (Sydney)", "Hết hạn (Sydney)"));
            builder.CloseElement();
            // Blank header cell above the column that holds each row's Stop button.
            builder.AddMarkupContent(264, "\n                                <th></th>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(265, "\n                        ");
            builder.OpenElement(266, "tbody");
            // Every row uses the same sequence numbers, from 267 to 296, which is the pattern
            // Blazor expects for content produced in a loop.
            foreach (var row in this._activeShops)
            {
                builder.OpenElement(267, "tr");
                builder.OpenElement(268, "td");
                builder.AddContent(269, row.CharacterName);
                builder.CloseElement();
                builder.AddMarkupContent(270, "\n                                    ");
                builder.OpenElement(271, "td");
                builder.AddContent(272, row.StoreName);
                builder.CloseElement();
                builder.AddMarkupContent(273, "\n                                    ");
                builder.OpenElement(274, "td");
                builder.AddContent(275, row.MapName);
                builder.AddContent(276, " (");
                builder.AddContent(277, row.Coordinates);
                builder.AddContent(278, ")");
                builder.CloseElement();
                builder.AddMarkupContent(279, "\n                                    ");
                builder.OpenElement(280, "td");
                builder.AddContent(281, row.ItemCount);
                builder.CloseElement();
                builder.AddMarkupContent(282, "\n                                    ");
                builder.OpenElement(283, "td");
                builder.AddContent(284, row.StartedSydney);
                builder.CloseElement();
                builder.AddMarkupContent(285, "\n                                    ");
                builder.OpenElement(286, "td");
                builder.AddContent(287, row.ExpiresSydney);
                builder.CloseElement();
                builder.AddMarkupContent(288, "\n                                    ");
                builder.OpenElement(289, "td");
                builder.AddAttribute(290, "class", "text-end");
                builder.OpenElement(291, "button");
                builder.AddAttribute(292, "type", "button");
                builder.AddAttribute(293, "class", "btn btn-sm btn-outline-danger");
                // The lambda captures this row, so the click stops the shop for that row's login
                // name through that row's manager, even if the list has been rebuilt since.
                builder.AddAttribute(294, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.StopActiveShopAsync(row)));
                builder.AddAttribute(295, "title", Resources.PageHelpHintDelete);
                builder.AddContent(296, this.L("Stop", "Dừng"));
                builder.CloseElement();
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
    /// Returns whatever zone HostSettings.CurrentTimeZone supplies. The page labels that zone as
    /// Sydney time in its headings.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyTimeZone()
    {
        return HostSettings.CurrentTimeZone();
    }

    private static string FormatSydney(DateTime utc)
    {
        // SpecifyKind marks the value as UTC before conversion, because ConvertTimeFromUtc rejects
        // values whose Kind is Local. The output is 24-hour "yyyy-MM-dd HH:mm" in the invariant
        // culture, so it does not change with the language toggle.
        return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone)
            .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Picks the Vietnamese string when _isVi is set and the English one otherwise. It is evaluated
    /// at the moment it is called, so text stored in rows keeps the language of the last refresh.
    /// </summary>
    private string L(string en, string vi)
    {
        return this._isVi ? vi : en;
    }

    /// <summary>
    /// Only the page's flag changes. The thread's UI culture stays as it was, and rows already
    /// built keep their "Unlimited" text until the next refresh.
    /// </summary>
    private void SetLanguage(bool vi)
    {
        this._isVi = vi;
    }

    /// <summary>
    /// Reads the stored state and rebuilds everything the form and table show. It is used on start,
    /// by the Reload button and at the end of a successful save.
    /// </summary>
    private async Task LoadAsync()
    {
        this._isLoading = true;
        try
        {
            // The tuple carries the stored active flag and the deserialized configuration. Its
            // first element is not used here.
            var (_, active, configuration) = await PlugInSettings.ReadStoredAsync<OfflineTradeConfiguration>(
                this.PersistenceContextProvider,
                typeof(OfflineTradePlugIn), default).ConfigureAwait(true);

            this._isActive = active;
            // When nothing is stored yet, a default-constructed configuration is edited instead,
            // so the form still appears.
            configuration ??= new OfflineTradeConfiguration();

            // Work on an independent copy so editing fields never mutates the loaded reference before Save.
            var configurationJson = JsonSerializer.Serialize(configuration);
            // The serialize/deserialize round-trip makes the copy. Default-constructed settings
            // are used if deserialization yields null.
            configuration = JsonSerializer.Deserialize<OfflineTradeConfiguration>(configurationJson)
                ?? new OfflineTradeConfiguration();
            this._configuration = configuration;

            // A stored list of 0, 2 and 3 becomes the text "0, 2, 3". A null or empty list becomes
            // an empty field, which the page describes as "all maps".
            this._allowedMapsText = configuration.AllowedMapNumbers is { Count: > 0 }
                ? string.Join(", ", configuration.AllowedMapNumbers)
                : string.Empty;

            // The shop list is rebuilt as part of the same load, so one Reload updates both the
            // form and the table.
            this.RefreshActiveShops();
        }
        catch (Exception exception)
        {
            // On failure, _configuration keeps its previous value. If the very first load fails,
            // it stays null and the render shows the unavailable warning.
            this.Logger.LogError(exception, "Error loading Off-Trade configuration.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Runs on success and on failure, so the page never stays on the loading text.
            this._isLoading = false;
        }
    }

    /// <summary>
    /// Runs synchronously, reading each server's in-memory offline player list. Nothing is read
    /// from persistence here.
    /// </summary>
    private void RefreshActiveShops()
    {
        this._activeShops.Clear();
        // Only servers that expose a game server context are used. Distinct removes a context
        // reported by more than one provider, so the same shop is not listed twice.
        var contexts = this.ServerProvider.Servers
            .OfType<GameLogic.IGameServerContextProvider>()
            .Select(provider => provider.Context)
            .Distinct();

        foreach (var context in contexts)
        {
            foreach (var offline in context.OfflinePlayerManager.OfflinePlayers)
            {
                // The offline player list can hold entries that are not offline shops, and those
                // are left out of the table.
                if (!offline.IsOffTrade)
                {
                    continue;
                }

                // A player without shop storage is shown with 0 items instead of being skipped.
                var itemCount = offline.ShopStorage?.Items.Count() ?? 0;
                // A missing expiry is shown as "Unlimited", in the language active at refresh
                // time.
                var expiresText = offline.OffTradeExpiresAtUtc is { } expires
                    ? FormatSydney(expires)
                    : this.L("Unlimited", "Không giới hạn");

                // Null values become empty strings so every row can render. An empty login name is
                // what makes StopActiveShopAsync ignore that row's Stop button.
                this._activeShops.Add(new ActiveOffTradeRow(
                    offline.AccountLoginName ?? string.Empty,
                    offline.SelectedCharacter?.Name ?? string.Empty,
                    offline.SelectedCharacter?.StoreName ?? string.Empty,
                    offline.CurrentMap?.Definition.Name ?? "-",
                    $"{offline.Position.X},{offline.Position.Y}",
                    itemCount,
                    FormatSydney(offline.StartTimestamp),
                    expiresText,
                    context.OfflinePlayerManager));
            }
        }
    }

    private async Task StopActiveShopAsync(ActiveOffTradeRow row)
    {
        // StopAsync is addressed by login name, so a row without one cannot be stopped and the
        // click does nothing.
        if (string.IsNullOrEmpty(row.LoginName))
        {
            return;
        }

        // The stop is sent to the manager that listed the shop, not looked up again across
        // servers.
        await row.Manager.StopAsync(row.LoginName).ConfigureAwait(true);
        this.ToastService.ShowSuccess(this.L(
            $"Stopped off-trade shop for {row.CharacterName}.",
            $"Đã dừng treo cửa hàng offline của {row.CharacterName}."));
        // The list is rebuilt after stopping, so the stopped shop disappears if the manager no
        // longer reports it as off-trade.
        this.RefreshActiveShops();
    }

    private async Task SaveAsync()
    {
        var configuration = this._configuration;
        // With no loaded configuration there is nothing to save, so the click is ignored.
        if (configuration is null)
        {
            return;
        }

        this._isSaving = true;
        try
        {
            // Out-of-range values are clamped into the working copy before serialization. For
            // example, 1000 hours becomes 720, -5 hours becomes 0, and a minimum level of 0
            // becomes 1.
            configuration.MaxDurationHours = Math.Clamp(configuration.MaxDurationHours, 0, 720);
            configuration.OpenFeeZen = Math.Max(0, configuration.OpenFeeZen);
            configuration.MinimumLevel = Math.Clamp(configuration.MinimumLevel, 1, 1000);
            // The map text is parsed into the stored list here, so the saved list reflects
            // whatever is in the text field at the moment of saving.
            configuration.AllowedMapNumbers = GameLogic.PlugIns.BufferNpc.BufferNpcEngine.ParseShortIdList(this._allowedMapsText);

            // A temporary PlugInConfiguration is used only to produce the JSON text through
            // SetConfiguration. "{}" is sent if that text comes back null.
            var descriptor = new PlugInConfiguration();
            descriptor.SetConfiguration(configuration);
            var configurationJson = descriptor.CustomConfiguration ?? "{}";
            // The plug-in is identified by the GUID of the OfflineTradePlugIn type, for both the
            // replace and the active-flag calls.
            var plugInId = typeof(OfflineTradePlugIn).GUID;

            // This is the first step of a two-step write. The call is made with false and no
            // token.
            var replaceJson = await this.PluginOperations.ReplaceFromPanelAsync(
                plugInId,
                configuration,
                configurationJson,
                false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            // If the reply carries a confirmationToken, the same replace is sent again with true
            // and that token. Without a token, the first call's result stands.
            var token = replaceJson["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await this.PluginOperations.ReplaceFromPanelAsync(plugInId, configuration, configurationJson, true, token, cancellationToken: default).ConfigureAwait(true);
            }

            // The active flag is read back from storage after the configuration write, so the
            // comparison below is made against what is stored now.
            var (_, currentActive, _) = await PlugInSettings.ReadStoredAsync<OfflineTradeConfiguration>(
                this.PersistenceContextProvider,
                typeof(OfflineTradePlugIn), default).ConfigureAwait(true);

            // SetActiveAsync is called only when the desired flag differs from the stored one, and
            // it uses the same token round-trip as the replace.
            if (currentActive != this._isActive)
            {
                var activeJson = await this.PluginOperations.SetActiveAsync(plugInId, this._isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
                var activeToken = activeJson["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await this.PluginOperations.SetActiveAsync(plugInId, this._isActive, true, activeToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            this.ToastService.ShowSuccess(this.L("Saved Off-Trade settings.", "Đã lưu cài đặt Treo cửa hàng Offline."));
            // Reloading replaces the working copy with what was stored and refreshes the shop
            // list, so the form shows the persisted values.
            await this.LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException exception)
        {
            // AdminOperationException messages go to the toast without logging.
            this.ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            // Any other error is both logged and shown. Values already clamped into the working
            // copy stay as they are.
            this.Logger.LogError(exception, "Error saving Off-Trade settings.");
            this.ToastService.ShowError(exception.Message);
        }
        finally
        {
            // Cleared on every path, which re-enables the Save and Reload buttons.
            this._isSaving = false;
        }
    }
}
