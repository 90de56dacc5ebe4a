/*
 * Admin page that edits the custom-rank plug-in's settings, tier list and special achievement-key
 * grants, with the page markup built by hand in BuildRenderTree. LoadAsync reads the stored
 * configuration and active flag and keeps a private copy in _configuration. The General Settings
 * switches and the tier table edit that copy in memory, and SaveAsync then normalizes the tiers
 * and writes them through PluginWriteOperations in preview-then-confirm steps before reloading.
 * Grant and revoke skip the configuration save: after an administrator policy check they write
 * straight to CustomRankStore and refresh the holder list. Each visible string goes through L,
 * which picks English or Vietnamese from a page-local flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.CustomRanks;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Editor for <see cref="CustomRanksPlugIn"/> tiers and special achievement grants.
/// </summary>
[Authorize]
[Route("/custom-ranks")]
public class CustomRanks : ComponentBase
{
    /// <summary>
    /// Blazor property injection fills these before OnInitializedAsync runs. The null! initializer
    /// only satisfies nullable analysis and is never the live value.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>
    /// Performs the two writes in SaveAsync, the configuration replace and the active toggle, each
    /// as a preview call followed by an optional confirm call.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    /// <summary>
    /// Every outcome on this page, whether success, validation error, denial or exception, is
    /// reported here rather than inline.
    /// </summary>
    [Inject]
    private IToastService ToastService { get; set; } = null!;

    /// <summary>
    /// Queried by EnsureAdministratorAsync before each grant or revoke.
    /// </summary>
    [Inject]
    private AdminPolicyGuard PolicyGuard { get; set; } = null!;

    /// <summary>
    /// Records unexpected exceptions from loading and saving. AdminOperationException during save
    /// is shown as a toast but not logged.
    /// </summary>
    [Inject]
    private ILogger<CustomRanks> Logger { get; set; } = null!;

    /// <summary>
    /// Starts true so the first render, which can happen before LoadAsync finishes, shows the
    /// loading line instead of reading a null configuration.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True only while SaveAsync runs. It feeds the Save button's disabled attribute.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// The plug-in's on/off state, kept outside the configuration object. SaveAsync copies it into
    /// cfg.Enabled and also compares it with the stored flag to decide whether SetActiveAsync must
    /// run.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Chooses the language branch of L. Set from the UI culture at start, then changed only by the
    /// language buttons.
    /// </summary>
    private bool _isVi;
    /// <summary>
    /// Page-owned copy of the stored configuration. It stays null until a load succeeds. Every
    /// handler that edits tiers returns early while it is null.
    /// </summary>
    private CustomRankConfiguration? _configuration;
    /// <summary>
    /// Starts as an empty array so BuildGrants can render its notice before any store read.
    /// RefreshHolders replaces it as a whole.
    /// </summary>
    private IReadOnlyList<CustomRankCharacterRecord> _holders = Array.Empty<CustomRankCharacterRecord>();
    /// <summary>
    /// Bound to the Character Name input. Grant and revoke both read it, and neither clears it
    /// afterwards, so several keys can be granted to one name in turn.
    /// </summary>
    private string _grantCharacter = string.Empty;
    /// <summary>
    /// Bound to the Achievement Key input and shared by grant and revoke in the same way.
    /// </summary>
    private string _grantKey = string.Empty;

    /// <summary>
    /// Runs once per component instance. The later language toggle never reloads data.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        // The language starts from the current UI culture, and SetLanguage only flips this
        // page-local flag. Only text routed through L follows it; Resources entries do not depend
        // on it.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        // Returning the LoadAsync task lets Blazor render once with the loading text while it is
        // pending, then render again when it completes.
        return LoadAsync();
    }

    /// <summary>
    /// The header, help and language buttons render in every state. The three cards are added only
    /// after a successful load.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle sets the browser tab title from its child content, so the tab text follows the
        // language toggle too.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, L("Custom Ranks & Titles", "Danh Hiệu Tùy Chỉnh"))));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(6, "h3");
        builder.AddAttribute(7, "class", "mb-0");
        builder.AddContent(8, L("Custom Ranks & Titles", "Danh Hiệu Tùy Chỉnh"));
        builder.CloseElement();
        builder.CloseElement();

        // The help bullets are passed as a child RenderFragment. That fragment gets its own
        // builder, so its sequence numbers start again at 0.
        builder.OpenComponent<PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextCustomRanks);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(0, "ul");
            help.AddAttribute(1, "class", "mb-0 mt-1");
            help.OpenElement(2, "li");
            help.AddContent(3, L("Define rank/title tiers earned by character Level, Master Level, Resets, VIP Level, claimed Achievements/Missions, or special granted keys.", "Thiết lập các cấp danh hiệu mở khóa theo Cấp độ, Cấp Master, Reset, cấp VIP, số Thành tựu/Nhiệm vụ đã nhận hoặc mã đặc biệt."));
            help.CloseElement();
            help.OpenElement(4, "li");
            help.AddContent(5, L("The highest Priority unlocked tier shows beside the character's name and/or in chat unless the player picks another unlocked title with /title <id|auto>.", "Cấp có Độ ưu tiên cao nhất đã mở khóa sẽ hiển thị cạnh tên và/hoặc trong chat trừ khi người chơi đổi bằng lệnh /title <id|auto>."));
            help.CloseElement();
            help.OpenElement(6, "li");
            help.AddContent(7, L("CustomRanksPlugIn is OFF by default until you turn it ON and save.", "CustomRanksPlugIn mặc định TẮT cho tới khi bạn bật và lưu ở đây."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();

        // Two-button language toggle. The current language's button gets btn-primary and the other
        // gets the outline style.
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "btn-group btn-group-sm");
        builder.AddAttribute(14, "role", "group");
        builder.AddAttribute(15, "aria-label", L("Language", "Ngôn ngữ"));
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "type", "button");
        builder.AddAttribute(18, "class", "btn " + (!_isVi ? "btn-primary" : "btn-outline-secondary"));
        // Because the callback is created with this page as receiver, Blazor re-renders the page
        // after SetLanguage, and every L string switches at once.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddAttribute(20, "title", Resources.PageHelpHintLanguageEn);
        builder.AddContent(21, "English");
        builder.CloseElement();
        builder.AddMarkupContent(22, " ");
        builder.OpenElement(23, "button");
        builder.AddAttribute(24, "type", "button");
        builder.AddAttribute(25, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddAttribute(27, "title", Resources.PageHelpHintLanguageVi);
        builder.AddContent(28, "Tiếng Việt");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // While loading, only the header and a loading line render.
        if (_isLoading)
        {
            builder.OpenElement(29, "p");
            builder.AddContent(30, L("Loading custom ranks configuration...", "Đang tải cấu hình danh hiệu tùy chỉnh..."));
            builder.CloseElement();
            return;
        }

        // Copied to a local so the null check and the calls below all see the same instance.
        var cfg = _configuration;
        // If the first load failed, the configuration stays null and only the header shows; the
        // error was already raised as a toast.
        if (cfg is null)
        {
            return;
        }

        // Each section gets one sequence number at this level. Inside, each helper's region
        // restarts its own numbering.
        BuildGeneralSettings(builder, 31, cfg);
        BuildTiers(builder, 32, cfg);
        BuildGrants(builder, 33);
    }

    /// <summary>
    /// Renders the General Settings card: three switches in a row plus the Save and Defaults
    /// buttons.
    /// </summary>
    private void BuildGeneralSettings(RenderTreeBuilder builder, int sequence, CustomRankConfiguration cfg)
    {
        // Each helper opens a region so its sequence numbers can start again at 0 without clashing
        // with the caller's. Blazor's diff matches frames by sequence number, so these stay fixed
        // literals per call site rather than computed values.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header fw-semibold");
        builder.AddContent(4, L("General Settings", "Cài Đặt Chung"));
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row g-3 align-items-center");

        // This switch writes _isActive, not the configuration. The flag reaches cfg.Enabled and
        // the active operation only when SaveAsync runs.
        AddSwitch(builder, 9, "crEnabled",
            L("Enable or disable CustomRanksPlugIn on this server.", "Bật hoặc tắt hệ thống danh hiệu tùy chỉnh."),
            L("Enable Custom Ranks", "Bật Danh Hiệu"),
            _isActive, value => _isActive = value);
        // The nameplate and chat switches write straight into the in-memory configuration. They
        // stay unsaved until Save is clicked.
        AddSwitch(builder, 10, "crNameplate",
            L("Display active rank badges above/beside overhead player names.", "Hiển thị danh hiệu cạnh tên nhân vật trên màn hình game."),
            L("Show by Nameplate", "Hiện Cạnh Tên"),
            cfg.ShowByNameplate, value => cfg.ShowByNameplate = value);
        AddSwitch(builder, 11, "crChat",
            L("Prefix chat lines with the speaker's active rank badge.", "Hiển thị danh hiệu trước tên trong khung chat."),
            L("Show in Chat", "Hiện Trong Chat"),
            cfg.ShowInChat, value => cfg.ShowInChat = value);

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-md-3 text-md-end");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "type", "button");
        builder.AddAttribute(16, "class", "btn btn-primary btn-sm");
        // Blazor emits a bool attribute only when it is true, so the button is enabled whenever no
        // save is running.
        builder.AddAttribute(17, "disabled", _isSaving);
        builder.AddAttribute(18, "title", L("Save custom rank settings and tiers.", "Lưu cấu hình và danh sách danh hiệu."));
        // SaveAsync is async, so Blazor renders once at its first await, showing the disabled
        // button, and again when it completes.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(20, L("Save Settings", "Lưu Cài Đặt"));
        builder.CloseElement();
        builder.AddMarkupContent(21, " ");
        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "type", "button");
        builder.AddAttribute(24, "class", "btn btn-outline-secondary btn-sm ms-1");
        builder.AddAttribute(25, "title", L("Restore starter rank tier presets.", "Khôi phục danh hiệu mẫu mặc định."));
        // RestoreDefaults only swaps the tier list in memory. Nothing is written until Save.
        builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestoreDefaults));
        builder.AddContent(27, L("Defaults", "Mặc Định"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one labelled checkbox switch. The id ties the label's for attribute to the input, so
    /// the caller must pass a distinct id per switch.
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
        // This attribute pair plus SetUpdatesAttributeName follows the pattern @bind generates for
        // a checkbox. It tells the renderer that the browser updates "checked" itself, which keeps
        // the diff in step with the DOM.
        builder.AddAttribute(9, "checked", BindConverter.FormatValue(value));
        // The binder parses the change event's value to bool and passes it to setter. The third
        // argument is the current value the binder starts from.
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

    /// <summary>
    /// Renders the tier card: a header with a live tier count and an Add button, then a table with
    /// one editable row per tier.
    /// </summary>
    private void BuildTiers(RenderTreeBuilder builder, int sequence, CustomRankConfiguration cfg)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex align-items-center justify-content-between");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "fw-semibold");
        builder.AddContent(6, L("Rank / Title Tiers", "Danh Sách Cấp Danh Hiệu"));
        builder.AddContent(7, " (");
        // Shows the current number of rows in memory. It changes as soon as a tier is added or
        // removed, before any save.
        builder.AddContent(8, cfg.Tiers.Count);
        builder.AddContent(9, ")");
        builder.CloseElement();
        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(13, "title", L("Add a new custom rank tier row.", "Thêm một cấp danh hiệu mới."));
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddTier));
        builder.AddContent(15, "+ ");
        builder.AddContent(16, L("Add Tier", "Thêm Danh Hiệu"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "table-responsive");
        builder.OpenElement(19, "table");
        builder.AddAttribute(20, "class", "table table-sm table-striped align-middle mb-0");
        builder.OpenElement(21, "thead");
        builder.OpenElement(22, "tr");
        // Headers that have a tooltip pass it as the second text; the ones with null get no title
        // attribute.
        AddHeader(builder, 23, L("On", "Bật"), L("Enable tier", "Bật cấp"));
        AddHeader(builder, 24, L("Id", "Mã"), L("Unique identifier used in /title <id>", "Mã cấp dùng với lệnh /title <id>"));
        AddHeader(builder, 25, L("Priority", "Ưu tiên"), L("Higher priority wins when qualifying for multiple ranks.", "Ưu tiên cao hơn hiển thị trước nếu đạt nhiều điều kiện."));
        AddHeader(builder, 26, L("Title (EN)", "Tên (EN)"), null);
        AddHeader(builder, 27, L("Title (VI)", "Tên (VI)"), null);
        AddHeader(builder, 28, L("Color", "Màu"), L("CSS Hex badge color (e.g. #ffd166).", "Mã màu CSS Hex (vd #ffd166)."));
        AddHeader(builder, 29, L("Min Lv", "Cấp"), null);
        AddHeader(builder, 30, L("Master Lv", "Master"), null);
        AddHeader(builder, 31, L("Resets", "Reset"), null);
        AddHeader(builder, 32, L("VIP", "VIP"), null);
        AddHeader(builder, 33, L("Achiev.", "Thành tựu"), L("Minimum claimed daily/weekly missions or milestones.", "Số nhiệm vụ/mốc đã nhận thưởng tối thiểu."));
        AddHeader(builder, 34, L("Special Key", "Mã Đặc Biệt"), L("Optional granted achievement key required (e.g. castle_winner).", "Mã thành tựu đặc biệt cần được trao (để trống nếu không yêu cầu)."));
        // Empty header for the remove-button column.
        builder.AddMarkupContent(35, "<th></th>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(36, "tbody");
        // Every row reuses sequence numbers 37 to 71. No keys are set, so Blazor matches rows by
        // position, and after a removal the rows below are updated in place with their new tier's
        // values.
        for (var i = 0; i < cfg.Tiers.Count; i++)
        {
            // The cell setters capture this tier object, so edits go straight into the list entry
            // whatever its position.
            var tier = cfg.Tiers[i];
            // C# shares one variable across all iterations of a for loop, so the remove handler
            // needs this per-row copy. Capturing i directly would pass the final count to
            // RemoveTier for every row.
            var index = i;
            // One table row per tier, in list order.
            builder.OpenElement(37, "tr");

            builder.OpenElement(38, "td");
            builder.OpenElement(39, "input");
            builder.AddAttribute(40, "type", "checkbox");
            builder.AddAttribute(41, "class", "form-check-input");
            // Tier on/off checkbox, bound directly to tier.Enabled with the same checkbox pattern
            // used by AddSwitch.
            builder.AddAttribute(42, "checked", BindConverter.FormatValue(tier.Enabled));
            builder.AddAttribute(43, "onchange", EventCallback.Factory.CreateBinder(this, value => tier.Enabled = value, tier.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            // Id is stored as typed. SaveAsync trims it, but nothing here checks that it is
            // unique.
            AddTextCell(builder, 44, "min-width:95px", tier.Id, value => tier.Id = value);
            // Priority is the only number cell without a minimum, and SaveAsync does not clamp it,
            // so negative priorities are kept.
            AddNumberCell(builder, 45, "width:72px", false, tier.Priority, value => tier.Priority = value);
            AddTextCell(builder, 46, "min-width:115px", tier.TitleEn, value => tier.TitleEn = value);
            AddTextCell(builder, 47, "min-width:115px", tier.TitleVi, value => tier.TitleVi = value);

            // Colour cell: a small swatch next to a text box holding the hex string.
            builder.OpenElement(48, "td");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex align-items-center gap-1");
            builder.OpenElement(51, "span");
            // The swatch's background is the raw ColorHex text. It redraws only after the text
            // box's change event triggers a re-render.
            builder.AddAttribute(52, "style", "display:inline-block;width:14px;height:14px;border-radius:3px;border:1px solid #888;background:" + tier.ColorHex);
            builder.CloseElement();
            builder.OpenElement(53, "input");
            builder.AddAttribute(54, "type", "text");
            builder.AddAttribute(55, "class", "form-control form-control-sm");
            builder.AddAttribute(56, "style", "width:82px");
            // The value is bound through onchange, so the colour is committed when the field loses
            // focus or Enter is pressed, not on each keystroke.
            builder.AddAttribute(57, "value", BindConverter.FormatValue(tier.ColorHex));
            builder.AddAttribute(58, "onchange", EventCallback.Factory.CreateBinder(this, value => tier.ColorHex = value, tier.ColorHex));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // These five thresholds get min="0", which only guides the browser's spinner and
            // validation. SaveAsync clamps any negative value to 0.
            AddNumberCell(builder, 59, "width:72px", true, tier.MinLevel, value => tier.MinLevel = value);
            AddNumberCell(builder, 60, "width:72px", true, tier.MinMasterLevel, value => tier.MinMasterLevel = value);
            AddNumberCell(builder, 61, "width:70px", true, tier.MinResets, value => tier.MinResets = value);
            AddNumberCell(builder, 62, "width:65px", true, tier.MinVipLevel, value => tier.MinVipLevel = value);
            AddNumberCell(builder, 63, "width:72px", true, tier.MinMissionsClaimed, value => tier.MinMissionsClaimed = value);
            // Blank means no key is required. SaveAsync turns null into an empty string and trims
            // the rest.
            AddTextCell(builder, 64, "min-width:110px", tier.RequiredAchievementKey, value => tier.RequiredAchievementKey = value);

            builder.OpenElement(65, "td");
            builder.OpenElement(66, "button");
            builder.AddAttribute(67, "type", "button");
            builder.AddAttribute(68, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(69, "title", L("Remove this rank tier.", "Xóa cấp danh hiệu này."));
            // The handler passes this row's index as it was when the row rendered. RemoveTier
            // rechecks it against the current list.
            builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveTier(index)));
            builder.AddContent(71, "×");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Static because it touches no page state. It renders a th with optional tooltip text.
    /// </summary>
    private static void AddHeader(RenderTreeBuilder builder, int sequence, string text, string? title)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        // Omitting the attribute, rather than adding an empty title, keeps a blank tooltip from
        // appearing.
        if (title is not null)
        {
            builder.AddAttribute(1, "title", title);
        }

        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Text input bound on change to a nullable string. The setter writes into the captured tier,
    /// and the value is not trimmed until save.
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
    /// Numeric input bound on change. nonNegative only adds the browser min hint and does not limit
    /// the value itself.
    /// </summary>
    private void AddNumberCell(RenderTreeBuilder builder, int sequence, string style, bool nonNegative, int value, Action<int> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "number");
        // Only the Priority column passes false, so only its input may be lowered below zero with
        // the spinner.
        if (nonNegative)
        {
            builder.AddAttribute(3, "min", "0");
        }

        builder.AddAttribute(4, "class", "form-control form-control-sm");
        builder.AddAttribute(5, "style", style);
        // Number inputs exchange values in invariant format, so formatting and parsing both use
        // the invariant culture whatever the UI language.
        builder.AddAttribute(6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the grant card: name and key inputs, the Grant and Revoke buttons, and either the
    /// holder table or a notice.
    /// </summary>
    private void BuildGrants(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header fw-semibold");
        builder.AddContent(4, L("Special Achievement Key Grants", "Trao Mã Danh Hiệu Đặc Biệt"));
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row g-2 align-items-end mb-3");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-md-4");
        builder.OpenElement(11, "label");
        builder.AddAttribute(12, "class", "form-label mb-1");
        builder.AddContent(13, L("Character Name", "Tên Nhân Vật"));
        builder.CloseElement();
        builder.OpenElement(14, "input");
        builder.AddAttribute(15, "type", "text");
        builder.AddAttribute(16, "class", "form-control form-control-sm");
        builder.AddAttribute(17, "placeholder", "HeroName");
        builder.AddAttribute(18, "value", BindConverter.FormatValue(_grantCharacter));
        // This field and the key field below are shared by both buttons. Clicking Revoke after a
        // grant acts on the same name and key.
        builder.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, value => _grantCharacter = value, _grantCharacter));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-md-4");
        builder.OpenElement(22, "label");
        builder.AddAttribute(23, "class", "form-label mb-1");
        builder.AddContent(24, L("Achievement Key", "Mã Thành Tựu"));
        builder.CloseElement();
        builder.OpenElement(25, "input");
        builder.AddAttribute(26, "type", "text");
        builder.AddAttribute(27, "class", "form-control form-control-sm");
        builder.AddAttribute(28, "placeholder", "castle_winner");
        builder.AddAttribute(29, "value", BindConverter.FormatValue(_grantKey));
        builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, value => _grantKey = value, _grantKey));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "col-md-4");
        builder.OpenElement(33, "button");
        builder.AddAttribute(34, "type", "button");
        builder.AddAttribute(35, "class", "btn btn-sm btn-success me-1");
        builder.AddAttribute(36, "title", L("Grant the achievement key to this character.", "Trao mã danh hiệu đặc biệt cho nhân vật."));
        // Each button's handler checks the administrator policy first, then validates these two
        // fields.
        builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GrantKeyAsync));
        builder.AddContent(38, L("Grant Key", "Trao Mã"));
        builder.CloseElement();
        builder.AddMarkupContent(39, " ");
        builder.OpenElement(40, "button");
        builder.AddAttribute(41, "type", "button");
        builder.AddAttribute(42, "class", "btn btn-sm btn-outline-warning");
        builder.AddAttribute(43, "title", L("Revoke the achievement key from this character.", "Thu hồi mã danh hiệu đặc biệt khỏi nhân vật."));
        builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RevokeKeyAsync));
        builder.AddContent(45, L("Revoke", "Thu Hồi"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // With no holders, a short notice replaces the table.
        if (_holders.Count > 0)
        {
            builder.OpenElement(46, "table");
            builder.AddAttribute(47, "class", "table table-sm mb-0");
            builder.OpenElement(48, "thead");
            builder.OpenElement(49, "tr");
            builder.OpenElement(50, "th");
            builder.AddContent(51, L("Character", "Nhân vật"));
            builder.CloseElement();
            builder.OpenElement(52, "th");
            builder.AddContent(53, L("Granted Keys", "Mã đã trao"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(54, "tbody");
            // One row per record from the store, in the order ListAchievementHolders returned
            // them.
            foreach (var holder in _holders)
            {
                builder.OpenElement(55, "tr");
                builder.OpenElement(56, "td");
                builder.AddContent(57, holder.CharacterName);
                builder.CloseElement();
                builder.OpenElement(58, "td");
                // Keys are joined with a comma and a space, so a holder with keys a and b shows
                // "a, b".
                builder.AddContent(59, string.Join(", ", holder.AchievementKeys));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "text-muted small");
            builder.AddContent(62, L("No special achievement keys granted yet.", "Chưa có nhân vật nào được trao mã đặc biệt."));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// [Authorize] on the page only requires a signed-in user; the administrator policy is checked
    /// on each grant or revoke click. ConfigureAwait(true) keeps the continuation on the
    /// component's context, so the toast runs there.
    /// </summary>
    private async Task<bool> EnsureAdministratorAsync()
    {
        // The policy is looked up by name. Any result other than true falls through to the denial
        // toast.
        if (await PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator").ConfigureAwait(true))
        {
            return true;
        }

        // The denial is a toast rather than an exception, and false tells the caller to stop
        // before touching the store.
        ToastService.ShowError(L("The operation is not allowed for this caller.", "Bạn không có quyền thực hiện thao tác này."));
        return false;
    }

    /// <summary>
    /// Chooses one of the two literals per call. With _isVi true, L("Save Settings", "Lưu Cài Đặt")
    /// returns "Lưu Cài Đặt".
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Only the flag changes. The re-render that follows the button's callback applies it.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    /// <summary>
    /// Rebuilds the holder list from the store. It is called after a load and after each successful
    /// grant or revoke, not after a failed one.
    /// </summary>
    private void RefreshHolders()
    {
        // A new store is opened for each refresh rather than held in a field. It is named by the
        // loaded configuration's FileName.
        var store = CustomRankStore.Open(_configuration?.FileName);
        // The whole list is replaced, so holders removed in the store disappear from the table on
        // the next render.
        _holders = store.ListAchievementHolders();
    }

    /// <summary>
    /// Adds one enabled tier with numbered placeholder values to the in-memory list.
    /// </summary>
    private void AddTier()
    {
        if (_configuration is null)
        {
            return;
        }

        // Defaults derive from the current count. With 3 tiers the new row gets Id "rank_4",
        // Priority 40 and titles "[Rank 4]" and "[Danh Hiệu 4]". The row is added in memory only.
        var seed = _configuration.Tiers.Count + 1;
        // The new row goes to the end of the list. Its Id is not checked against existing ids, so
        // after removals the generated id can repeat one still in use.
        _configuration.Tiers.Add(new CustomRankTierConfig
        {
            Id = $"rank_{seed}",
            Enabled = true,
            Priority = seed * 10,
            TitleEn = $"[Rank {seed}]",
            TitleVi = $"[Danh Hiệu {seed}]",
            ColorHex = "#ffd166"
        });
    }

    /// <summary>
    /// Removes one tier from the in-memory list. It is not saved until Save is clicked.
    /// </summary>
    private void RemoveTier(int index)
    {
        // The index was captured when the row was rendered. If the list has changed since then, an
        // out-of-range index is ignored instead of throwing.
        if (_configuration is null || index < 0 || index >= _configuration.Tiers.Count)
        {
            return;
        }

        // Later tiers shift down by one. With tiers at indexes 0, 1 and 2, removing 1 moves the
        // old index 2 to 1.
        _configuration.Tiers.RemoveAt(index);
    }

    private void RestoreDefaults()
    {
        if (_configuration is null)
        {
            return;
        }

        // Replaces the whole tier list in memory; storage is unchanged until Save is clicked.
        _configuration.Tiers = CustomRankConfiguration.CreateDefaultTiers();
        // The toast reminds the user that the restored tiers still have to be saved.
        ToastService.ShowSuccess(L("Restored starter rank tiers (click Save to apply).", "Đã khôi phục danh hiệu mẫu (bấm Lưu để áp dụng)."));
    }

    /// <summary>
    /// Grants one achievement key to one character directly in the store. This path needs the
    /// administrator policy and does not involve Save.
    /// </summary>
    private async Task GrantKeyAsync()
    {
        if (!await EnsureAdministratorAsync().ConfigureAwait(true))
        {
            return;
        }

        // This runs after the administrator check, so an unauthorized caller sees only the
        // permission error. Blank or whitespace-only entries are rejected. Non-blank values go to
        // the store as typed, without trimming.
        if (string.IsNullOrWhiteSpace(_grantCharacter) || string.IsNullOrWhiteSpace(_grantKey))
        {
            ToastService.ShowError(L("Enter both character name and achievement key.", "Vui lòng nhập tên nhân vật và mã thành tựu."));
            return;
        }

        // The store is opened afresh for each action using the configuration's FileName, which is
        // null if no configuration has loaded.
        var store = CustomRankStore.Open(_configuration?.FileName);
        // A false result is always reported as the character already holding the key. The holder
        // list is refreshed only when the store reports a change.
        if (store.GrantAchievement(_grantCharacter, _grantKey))
        {
            RefreshHolders();
            ToastService.ShowSuccess(L("Achievement key granted.", "Đã trao mã thành tựu."));
        }
        else
        {
            ToastService.ShowError(L("Character already holds this achievement key.", "Nhân vật đã có mã thành tựu này."));
        }
    }

    /// <summary>
    /// Mirrors GrantKeyAsync with the same checks in the same order, but removes the key instead.
    /// </summary>
    private async Task RevokeKeyAsync()
    {
        if (!await EnsureAdministratorAsync().ConfigureAwait(true))
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(_grantCharacter) || string.IsNullOrWhiteSpace(_grantKey))
        {
            ToastService.ShowError(L("Enter both character name and achievement key.", "Vui lòng nhập tên nhân vật và mã thành tựu."));
            return;
        }

        var store = CustomRankStore.Open(_configuration?.FileName);
        // Here false is reported as the key not being found on the character. As with grant, only
        // a true result refreshes the holders.
        if (store.RevokeAchievement(_grantCharacter, _grantKey))
        {
            RefreshHolders();
            ToastService.ShowSuccess(L("Achievement key revoked.", "Đã thu hồi mã thành tựu."));
        }
        else
        {
            ToastService.ShowError(L("Achievement key was not found on this character.", "Không tìm thấy mã thành tựu trên nhân vật này."));
        }
    }

    /// <summary>
    /// Loads the stored configuration and active flag, replaces the edited copy and refreshes the
    /// holders. The first load and every successful save both run it.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // The first tuple element, whether a configuration was stored, is not used here. The
            // null check below covers the missing case.
            var (exists, active, configuration) = await PlugInSettings.ReadStoredAsync<CustomRankConfiguration>(
                PersistenceContextProvider,
                typeof(CustomRanksPlugIn)).ConfigureAwait(true);
            // Set before the copy is made, so the switch reflects storage even if a later step in
            // this block throws.
            _isActive = active;
            // When nothing is stored, a default configuration is edited instead.
            configuration ??= new CustomRankConfiguration();
            // Round-tripping through JSON gives the page its own copy of the stored configuration.
            // The switches and table cells edit that separate instance, not the one
            // ReadStoredAsync returned, and nothing reaches storage until SaveAsync.
            var json = JsonSerializer.Serialize(configuration);
            // Deserialize yields null only when the JSON text is the literal null, so the fallback
            // covers that case as well.
            _configuration = JsonSerializer.Deserialize<CustomRankConfiguration>(json) ?? new CustomRankConfiguration();
            // This runs inside the try. If the store read throws, the error is toasted, but
            // _configuration is already set, so the cards still render with the previous holder
            // list.
            RefreshHolders();
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, and only its message is shown to the user.
            Logger.LogError(ex, "Error loading Custom Ranks configuration.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared even on failure so the page always leaves the loading state.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Normalizes the edited configuration and writes it, then aligns the active flag with the
    /// switch and reloads. It does nothing when no configuration has loaded.
    /// </summary>
    private async Task SaveAsync()
    {
        var cfg = _configuration;
        if (cfg is null)
        {
            return;
        }

        // Disables the Save button while the save runs; the finally block re-enables it whatever
        // the outcome.
        _isSaving = true;
        // The trimming and clamping below change the edited copy in place. If a later step throws,
        // the form keeps showing the normalized values because no reload runs.
        try
        {
            // The switch value is copied into the configuration itself before serializing, in
            // addition to the separate active-flag operation below.
            cfg.Enabled = _isActive;
            // Normalizes each tier before it is serialized.
            foreach (var tier in cfg.Tiers)
            {
                // A null Id becomes an empty string, and " rank_1 " becomes "rank_1". The two
                // titles and the required key follow the same rule.
                tier.Id = (tier.Id ?? string.Empty).Trim();
                tier.TitleEn = (tier.TitleEn ?? string.Empty).Trim();
                tier.TitleVi = (tier.TitleVi ?? string.Empty).Trim();
                // A blank or whitespace-only colour falls back to "#ffd166", the same colour
                // AddTier uses.
                tier.ColorHex = string.IsNullOrWhiteSpace(tier.ColorHex) ? "#ffd166" : tier.ColorHex.Trim();
                // Negative thresholds are raised to zero, so -5 becomes 0 and 7 stays 7. Priority
                // is left out and can stay negative.
                tier.MinLevel = Math.Max(0, tier.MinLevel);
                tier.MinMasterLevel = Math.Max(0, tier.MinMasterLevel);
                tier.MinResets = Math.Max(0, tier.MinResets);
                tier.MinVipLevel = Math.Max(0, tier.MinVipLevel);
                tier.MinMissionsClaimed = Math.Max(0, tier.MinMissionsClaimed);
                tier.RequiredAchievementKey = (tier.RequiredAchievementKey ?? string.Empty).Trim();
            }

            // This object is used only to produce the serialized JSON of cfg through
            // SetConfiguration.
            var configuration = new PlugIns.PlugInConfiguration();
            configuration.SetConfiguration(cfg);
            // An empty JSON object is sent if the configuration produced no serialized text.
            var json = configuration.CustomConfiguration ?? "{}";
            // The plug-in type's GUID identifies which plug-in both operations act on.
            var pluginId = typeof(CustomRanksPlugIn).GUID;
            // Saving takes two steps. The first call, with confirmation off, returns a preview.
            // Only if that preview carries a confirmationToken is the same call repeated with
            // confirmation on and that token.
            var preview = await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, false).ConfigureAwait(true);
            // If the preview has no confirmationToken entry, the replace call is not repeated with
            // confirmation.
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                // The confirm call passes the same configuration and JSON as the preview, plus the
                // token the preview returned.
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, true, token).ConfigureAwait(true);
            }

            // The active flag is read back from storage after the configuration is replaced.
            // SetActiveAsync runs only when the stored flag differs from the switch, so an
            // unchanged on/off state issues no extra operation. It uses the same
            // preview-then-confirm pattern.
            var (_, currentActive, _) = await PlugInSettings.ReadStoredAsync<CustomRankConfiguration>(
                PersistenceContextProvider,
                typeof(CustomRanksPlugIn)).ConfigureAwait(true);
            // Compares the flag read back after the replace with the switch value.
            if (currentActive != _isActive)
            {
                // Preview call for the active flag. Only a returned token leads to the confirm
                // call below.
                var activePreview = await PluginOperations.SetActiveAsync(pluginId, _isActive, false).ConfigureAwait(true);
                var activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, true, activeToken).ConfigureAwait(true);
                }
            }

            // Reached only when every awaited operation above finished without throwing.
            ToastService.ShowSuccess(L("Custom rank settings saved.", "Đã lưu cài đặt danh hiệu tùy chỉnh."));
            // Reloading after a save replaces the edited copy with what storage now holds and
            // refreshes the holder list. LoadAsync sets the loading flag, so the page briefly
            // shows the loading text.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Operation errors from the write calls are shown by message only, without logging.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            // Any other exception is logged with its details and its message is shown.
            Logger.LogError(ex, "Error saving Custom Ranks settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Re-enables Save even after a failure, so the user can try again.
            _isSaving = false;
        }
    }
}
