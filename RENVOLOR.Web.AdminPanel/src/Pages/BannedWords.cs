/*
 * Renders an admin page, built by hand with RenderTreeBuilder, that edits, tests and saves the
 * banned-words plug-in settings. OnInitializedAsync picks the interface language and calls
 * LoadAsync. LoadAsync reads the stored active flag and configuration, keeps a JSON deep copy in
 * _configuration, and turns both word lists into newline-joined text. While rendering, the
 * checkboxes and the select write straight into that copy, but the word lists stay as raw text
 * until BuildDraftConfiguration parses them. RunPreview checks a sample against that draft without
 * persisting it. SaveAsync writes the draft and the active flag, each through a preview call
 * followed by a confirmed apply call, and then reloads.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.BannedWords;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Resources = RENVOLOR.Web.AdminPanel.Properties.Resources;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Page to configure the English and Vietnamese banned-words filter.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/banned-words")]
public class BannedWords : ComponentBase
{
    /// <summary>
    /// Working copy of the settings that the form edits. It stays null until a load succeeds, so a
    /// load that throws before assignment leaves the warning panel showing. Each LoadAsync replaces
    /// it with a fresh clone, which drops any unsaved checkbox or select changes.
    /// </summary>
    private BannedWordsConfiguration? _configuration;

    /// <summary>
    /// Holds the plug-in's active flag apart from _configuration because it is stored and written
    /// separately from the custom configuration. SaveAsync compares it with the stored flag to
    /// decide whether a toggle write is needed.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Starts as true so that renders before the first LoadAsync finishes show the loading text
    /// rather than the "configuration is unavailable" warning.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Set only for the duration of SaveAsync, and used to disable the Save and Reload buttons so a
    /// second save or a reload cannot start mid-write.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Chooses which text L returns. It is seeded from the UI culture and then changed only by the
    /// language buttons.
    /// </summary>
    private bool _isVi;

    /// <summary>
    /// Raw textarea contents, one entry per line after a load. They are parsed into word lists only
    /// inside BuildDraftConfiguration, so typing here never touches _configuration directly.
    /// </summary>
    private string _englishWordsText = string.Empty;
    private string _vietnameseWordsText = string.Empty;

    /// <summary>
    /// State for the live tester. A null _previewResult hides the result box, and both LoadAsync
    /// and a blank sample reset it to null.
    /// </summary>
    private string _previewSample = string.Empty;
    private bool _previewAsName;
    private BannedWordsMatchResult? _previewResult;

    [Inject]
    private RENVOLOR.Persistence.IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>
    /// Performs writes in two steps: an apply: false call returns a node that may carry a
    /// confirmationToken, and only then is an apply: true call with that token made.
    /// </summary>
    [Inject]
    private RENVOLOR.Web.AdminPanel.Operations.PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<BannedWords> Logger { get; set; } = null!;

    /// <summary>
    /// A culture such as "vi-VN" yields "vi" and selects Vietnamese text, and any other culture
    /// selects English. Returning the LoadAsync task makes Blazor render again once loading
    /// completes.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can diff consistently between renders.
    /// Helper methods wrap their output in regions, which lets their inner numbers restart at 0
    /// without clashing with these. Rendering stops early while loading or when no configuration is
    /// present.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var pageCaption = L("Banned Words Filter", "Bộ lọc từ ngữ bị cấm");

        builder.OpenComponent<PageTitle>(0);
        // Builds the title content through its own child builder, so its sequence numbers restart
        // at 0 independently of the outer tree.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, "RENVOLOR: ");
            content.AddContent(1, pageCaption);
        }));
        builder.CloseComponent();

        builder.OpenComponent<RENVOLOR.Web.Shared.Components.Breadcrumb>(2);
        builder.AddComponentParameter(3, "IsFirstFromRoot", true);
        builder.AddComponentParameter(4, "Caption", pageCaption);
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-2");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(9, "h1");
        builder.AddAttribute(10, "class", "mb-0");
        builder.AddContent(11, pageCaption);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<RENVOLOR.Web.AdminPanel.Components.PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextBannedWords);
        // Passes the help tips as child content, so PageHelp receives a render fragment rather
        // than a string.
        builder.AddAttribute(14, "ChildContent", new RenderFragment(RenderHelpTips));
        builder.CloseComponent();
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "btn-group btn-group-sm");
        builder.AddAttribute(17, "role", "group");
        builder.AddAttribute(18, "aria-label", "Language");
        // The flag passed in marks which button counts as active: false for English and true for
        // Vietnamese.
        AddLanguageButton(builder, 19, "EN", "Switch interface to English", false);
        AddLanguageButton(builder, 20, "VI", "Chuyển giao diện sang tiếng Việt", true);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "p");
        builder.AddAttribute(22, "class", "text-muted");
        builder.AddContent(23, L("Filter English and Vietnamese profanity or restricted words in game chat (/post, /world, whisper, party, guild) and character or guild names. Disabled until turned on.", "Lọc từ ngữ thô tục hoặc bị cấm bằng tiếng Anh và tiếng Việt trong trò chuyện (/post, /world, mật, nhóm, hội) và tên nhân vật/hội. Mặc định TẮT cho tới khi bật."));
        builder.CloseElement();

        // Only the header, language buttons and description are shown while a load is in progress.
        if (_isLoading)
        {
            builder.OpenElement(24, "p");
            builder.AddContent(25, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Copies the field into a local so the binding lambdas below write into the instance that
        // was current at render time.
        var config = _configuration;
        if (config is null)
        {
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "alert alert-warning");
            builder.AddAttribute(28, "role", "status");
            builder.AddContent(29, L("Banned words configuration is unavailable.", "Không tải được cấu hình bộ lọc từ cấm."));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "card mb-3");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "card-body");

        // Bound to _isActive rather than to a property of config, because the active state is
        // written through SetActiveAsync and not as part of the custom configuration.
        AddCheckBox(
            builder,
            34,
            "form-check form-switch mb-3",
            "bw-active",
            L("Master toggle for server-side chat and name filtering (OFF by default).", "Công tắc chính bật/tắt lọc trò chuyện và tên trên máy chủ (mặc định TẮT)."),
            L("Enable Banned Words Filter", "Bật bộ lọc từ ngữ bị cấm"),
            _isActive,
            value => _isActive = value,
            "form-check-label fw-semibold");

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "row g-3 mb-3");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-md-4");
        builder.OpenElement(39, "label");
        builder.AddAttribute(40, "class", "form-label");
        builder.AddAttribute(41, "for", "bw-action");
        builder.AddAttribute(42, "title", L("Choose whether matched words in chat are masked with *** or rejected outright.", "Chọn thay từ cấm trong chat bằng *** hay chặn không cho gửi."));
        builder.AddContent(43, L("Chat handling", "Xử lý khi chat vi phạm"));
        builder.CloseElement();
        builder.OpenElement(44, "select");
        builder.AddAttribute(45, "class", "form-select");
        builder.AddAttribute(46, "id", "bw-action");
        // The binder converts the chosen option's value back into a BannedWordChatAction and
        // writes it into config. SetUpdatesAttributeName tells the renderer that this event
        // updates the value attribute.
        builder.AddAttribute(47, "value", BindConverter.FormatValue(config.ChatAction));
        builder.AddAttribute(48, "onchange", EventCallback.Factory.CreateBinder(this, value => config.ChatAction = value, config.ChatAction));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(49, "option");
        builder.AddAttribute(50, "value", BannedWordChatAction.Censor);
        builder.AddContent(51, L("Censor with ***", "Che bằng ***"));
        builder.CloseElement();
        builder.OpenElement(52, "option");
        builder.AddAttribute(53, "value", BannedWordChatAction.Block);
        builder.AddContent(54, L("Block message & warn player", "Chặn tin nhắn & cảnh báo"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "col-md-8 d-flex flex-wrap align-items-center gap-3 pt-md-4");
        // Each of these checkboxes writes straight into config, so a change takes effect in the
        // next RunPreview without saving.
        AddCheckBox(
            builder,
            57,
            "form-check",
            "bw-chat",
            L("Check normal chat, whispers, party/guild/alliance/gens chat, /post and /world.", "Kiểm tra chat thường, thì thầm, nhóm/hội/liên minh/gens, /post và /world."),
            L("Filter chat", "Lọc trò chuyện"),
            config.FilterChat,
            value => config.FilterChat = value);
        AddCheckBox(
            builder,
            58,
            "form-check",
            "bw-charnames",
            L("Reject new character names containing banned words.", "Chặn tên nhân vật mới chứa từ bị cấm."),
            L("Filter character names", "Lọc tên nhân vật"),
            config.FilterCharacterNames,
            value => config.FilterCharacterNames = value);
        AddCheckBox(
            builder,
            59,
            "form-check",
            "bw-guildnames",
            L("Reject new guild names containing banned words.", "Chặn tên hội (Guild) mới chứa từ bị cấm."),
            L("Filter guild names", "Lọc tên hội (Guild)"),
            config.FilterGuildNames,
            value => config.FilterGuildNames = value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "row g-3 mb-3");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "col-md-4");
        // This option is shown with a warning, because removing accents can make ordinary
        // Vietnamese words match a banned entry.
        AddCheckBox(
            builder,
            64,
            "form-check",
            "bw-diacritics",
            L("Strip Vietnamese accents before comparing (may catch everyday words like 'các' or 'lớn').", "Bỏ dấu tiếng Việt khi so khớp (cẩn thận vì có thể nhầm từ bình thường như 'các', 'lớn')."),
            L("Ignore Vietnamese diacritics", "Bỏ dấu tiếng Việt khi so khớp"),
            config.IgnoreVietnameseDiacritics,
            value => config.IgnoreVietnameseDiacritics = value);
        builder.CloseElement();
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "col-md-4");
        AddCheckBox(
            builder,
            67,
            "form-check",
            "bw-substrings",
            L("Detect banned words of length 4+ embedded inside character or guild names without spaces.", "Phát hiện từ cấm dài từ 4 ký tự nằm liền trong tên nhân vật hoặc tên hội."),
            L("Check substrings in names", "Kiểm tra từ con trong tên"),
            config.CheckNameSubstrings,
            value => config.CheckNameSubstrings = value);
        builder.CloseElement();
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "col-md-4");
        AddCheckBox(
            builder,
            70,
            "form-check",
            "bw-gm",
            L("Allow Game Masters to bypass the chat filter for moderation notices.", "Cho phép Game Master bỏ qua bộ lọc khi gửi thông báo."),
            L("Exempt Game Masters", "Miễn trừ Game Master"),
            config.ExemptGameMasters,
            value => config.ExemptGameMasters = value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "row g-3 mb-3");
        // The word lists bind to the text fields, not to config. Their reset buttons refill the
        // text and rerun the tester.
        AddWordList(
            builder,
            73,
            "bw-en",
            L("One English word or phrase per line, or comma-separated.", "Mỗi dòng một từ hoặc cụm từ tiếng Anh, hoặc cách nhau bằng dấu phẩy."),
            L("English banned words", "Danh sách từ cấm (Tiếng Anh)"),
            ResetEnglishDefaults,
            _englishWordsText,
            value => _englishWordsText = value);
        AddWordList(
            builder,
            74,
            "bw-vi",
            L("One Vietnamese word or phrase per line, or comma-separated.", "Mỗi dòng một từ hoặc cụm từ tiếng Việt, hoặc cách nhau bằng dấu phẩy."),
            L("Vietnamese banned words", "Danh sách từ cấm (Tiếng Việt)"),
            ResetVietnameseDefaults,
            _vietnameseWordsText,
            value => _vietnameseWordsText = value);
        builder.CloseElement();

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "d-flex gap-2 mb-3");
        builder.OpenElement(77, "button");
        builder.AddAttribute(78, "type", "button");
        builder.AddAttribute(79, "class", "btn btn-primary");
        builder.AddAttribute(80, "id", "bw-save");
        // Both buttons are disabled while _isSaving is true. The flag only changes around awaits
        // in SaveAsync, so the disabled state shows up on the re-renders that happen during the
        // save.
        builder.AddAttribute(81, "disabled", _isSaving);
        builder.AddAttribute(82, "title", L("Save banned word lists and apply immediately", "Lưu danh sách từ cấm và áp dụng ngay"));
        builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(84, L("Save changes", "Lưu thay đổi"));
        builder.CloseElement();
        builder.OpenElement(85, "button");
        builder.AddAttribute(86, "type", "button");
        builder.AddAttribute(87, "class", "btn btn-outline-secondary");
        builder.AddAttribute(88, "disabled", _isSaving);
        builder.AddAttribute(89, "title", L("Reload saved configuration from database", "Tải lại cấu hình đã lưu"));
        // Reload calls LoadAsync directly, which discards every unsaved edit, including checkbox
        // changes, because _configuration is replaced.
        builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddContent(91, L("Reload", "Tải lại"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "border-top pt-3");
        builder.OpenElement(94, "h2");
        builder.AddAttribute(95, "class", "h6 mb-2");
        builder.AddContent(96, L("Live filter tester", "Kiểm thử bộ lọc trực tiếp"));
        builder.CloseElement();
        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "row g-2 align-items-center");
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "col-md-6");
        builder.OpenElement(101, "input");
        builder.AddAttribute(102, "class", "form-control");
        builder.AddAttribute(103, "id", "bw-preview-input");
        builder.AddAttribute(104, "placeholder", L("Type sample chat message or character name...", "Nhập câu chat mẫu hoặc tên nhân vật để thử..."));
        builder.AddAttribute(105, "value", BindConverter.FormatValue(_previewSample));
        // The DOM onchange event fires when the input is committed (for example on blur), not on
        // every keystroke. Clicking Test commits the input before the click handler runs.
        builder.AddAttribute(106, "onchange", EventCallback.Factory.CreateBinder(this, value => _previewSample = value, _previewSample));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(107, "div");
        builder.AddAttribute(108, "class", "col-md-3");
        AddCheckBox(
            builder,
            109,
            "form-check",
            "bw-preview-name",
            null,
            L("Test as name", "Thử như tên nhân vật/hội"),
            _previewAsName,
            value => _previewAsName = value);
        builder.CloseElement();
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "col-md-3");
        builder.OpenElement(112, "button");
        builder.AddAttribute(113, "type", "button");
        builder.AddAttribute(114, "class", "btn btn-outline-primary w-100");
        builder.AddAttribute(115, "id", "bw-preview-btn");
        // Testing evaluates a draft built from the current form state and never persists anything.
        builder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunPreview));
        builder.AddAttribute(117, "title", Resources.PageHelpHintTest);
        builder.AddContent(118, L("Test", "Kiểm thử"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (_previewResult is { } result)
        {
            builder.OpenElement(119, "div");
            // A match gets a warning style and a clean result gets a success style. The shown term
            // and output come from the engine's result.
            builder.AddAttribute(120, "class", "alert " + (result.IsMatched ? "alert-warning" : "alert-success") + " mt-2 mb-0");
            builder.AddAttribute(121, "role", "status");
            builder.AddAttribute(122, "id", "bw-preview-result");
            if (result.IsMatched)
            {
                builder.OpenElement(123, "span");
                builder.OpenElement(124, "strong");
                builder.AddContent(125, L("Matched:", "Khớp từ:"));
                builder.CloseElement();
                builder.AddContent(126, " ");
                builder.OpenElement(127, "code");
                builder.AddContent(128, result.MatchedTerm);
                builder.CloseElement();
                builder.AddContent(129, " — ");
                builder.OpenElement(130, "strong");
                builder.AddContent(131, L("Output:", "Kết quả:"));
                builder.CloseElement();
                builder.AddContent(132, " ");
                builder.OpenElement(133, "code");
                builder.AddContent(134, result.FilteredText);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(135, "span");
                builder.AddContent(136, L("Allowed — no banned words detected.", "Hợp lệ — không phát hiện từ cấm."));
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // Closes, in order, the tester section, the card body and the card that were opened above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Every li in the loop reuses the same sequence numbers. This works because the list is a
    /// fixed array of the same length and order on each render.
    /// </summary>
    private void RenderHelpTips(RenderTreeBuilder builder)
    {
        var tips = new[]
        {
            L("Turn on 'Enable Banned Words Filter' to enforce the English and Vietnamese lists on live servers immediately.", "Bật 'Bật bộ lọc từ cấm' để áp dụng ngay danh sách tiếng Anh và tiếng Việt trên máy chủ."),
            L("Choose 'Censor with ***' to mask bad words inside messages, or 'Block message' to stop the message and warn the player.", "Chọn 'Che bằng ***' để ẩn từ xấu trong câu, hoặc 'Chặn cả tin nhắn' để từ chối gửi và nhắc người chơi."),
            L("Leave 'Ignore Vietnamese diacritics' OFF to protect everyday words like 'các' or 'lớn'; add any unaccented slang directly to the Vietnamese list.", "Nên TẮT 'Bỏ dấu tiếng Việt' để không nhầm từ thường như 'các' hay 'lớn'; thêm trực tiếp từ lóng không dấu vào danh sách tiếng Việt."),
            L("Put one word or multi-word phrase per line (or comma-separated). Lines starting with # are ignored.", "Mỗi dòng một từ hoặc cụm từ (hoặc cách nhau bằng dấu phẩy). Dòng bắt đầu bằng # sẽ bị bỏ qua."),
        };

        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mb-0 mt-1");
        foreach (var tip in tips)
        {
            builder.OpenElement(2, "li");
            builder.AddContent(3, tip);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// A button is highlighted when its flag equals _isVi. Clicking it calls SetLanguage, and the
    /// EventCallback then triggers a re-render with the other text.
    /// </summary>
    private void AddLanguageButton(RenderTreeBuilder builder, int sequence, string caption, string title, bool vi)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn " + (_isVi == vi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(vi)));
        builder.AddContent(5, caption);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labelled checkbox whose input id and label "for" share the id, so clicking the
    /// label toggles it. The binder passes the new checked state to setValue, which writes to a
    /// field or a config property.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string cssClass, string id, string? title, string caption, bool value, Action<bool> setValue, string labelClass = "form-check-label")
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, "title", title);
        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "id", id);
        builder.AddAttribute(7, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(9, "label");
        builder.AddAttribute(10, "class", labelClass);
        builder.AddAttribute(11, "for", id);
        builder.AddContent(12, caption);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one column holding a label, a "Restore defaults" button and an eight-row textarea.
    /// The textarea binds to the given text through setText, and the button runs resetDefaults.
    /// </summary>
    private void AddWordList(RenderTreeBuilder builder, int sequence, string id, string title, string caption, Action resetDefaults, string text, Action<string> setText)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "form-label mb-0");
        builder.AddAttribute(6, "for", id);
        builder.AddAttribute(7, "title", title);
        builder.AddContent(8, caption);
        builder.CloseElement();
        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "type", "button");
        builder.AddAttribute(11, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, resetDefaults));
        builder.AddAttribute(13, "title", Resources.PageHelpHintReset);
        builder.AddContent(14, L("Restore defaults", "Khôi phục mặc định"));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(15, "textarea");
        builder.AddAttribute(16, "class", "form-control font-monospace");
        builder.AddAttribute(17, "id", id);
        builder.AddAttribute(18, "rows", "8");
        builder.AddAttribute(19, "value", BindConverter.FormatValue(text));
        builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, setText, text));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Picks the Vietnamese or English string for the text built on this page. Strings taken from
    /// Resources are not switched by it.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Changes only the language of this component instance. It is neither stored nor applied to
    /// the thread culture, so a reload of the page picks the language from the culture again.
    /// </summary>
    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    /// <summary>
    /// Replaces the textarea text with the default list, one entry per line, without saving. It
    /// then reruns the tester so the result shown matches the new list.
    /// </summary>
    private void ResetEnglishDefaults()
    {
        _englishWordsText = string.Join(Environment.NewLine, BannedWordsConfiguration.DefaultEnglishWords);
        RunPreview();
    }

    private void ResetVietnameseDefaults()
    {
        _vietnameseWordsText = string.Join(Environment.NewLine, BannedWordsConfiguration.DefaultVietnameseWords);
        RunPreview();
    }

    /// <summary>
    /// Clears the result when no configuration is loaded or the sample is empty or whitespace.
    /// Otherwise it evaluates the sample as a name or as chat against a fresh draft, so unsaved
    /// word lists and checkbox changes are included.
    /// </summary>
    private void RunPreview()
    {
        if (_configuration is null || string.IsNullOrWhiteSpace(_previewSample))
        {
            _previewResult = null;
            return;
        }

        var draft = BuildDraftConfiguration();
        _previewResult = _previewAsName
            ? BannedWordsEngine.EvaluateName(_previewSample, draft)
            : BannedWordsEngine.EvaluateChat(_previewSample, draft);
    }

    /// <summary>
    /// Builds a new object and leaves _configuration untouched. The word lists come from parsing
    /// the two textareas, and the other listed settings are copied from the current configuration.
    /// Any BannedWordsConfiguration property not named in this initializer keeps the type's default
    /// value in the draft.
    /// </summary>
    private BannedWordsConfiguration BuildDraftConfiguration()
    {
        var current = _configuration ?? new BannedWordsConfiguration();
        return new BannedWordsConfiguration
        {
            EnglishWords = BannedWordsEngine.ParseWordList(_englishWordsText),
            VietnameseWords = BannedWordsEngine.ParseWordList(_vietnameseWordsText),
            ChatAction = current.ChatAction,
            FilterChat = current.FilterChat,
            FilterCharacterNames = current.FilterCharacterNames,
            FilterGuildNames = current.FilterGuildNames,
            IgnoreVietnameseDiacritics = current.IgnoreVietnameseDiacritics,
            CheckNameSubstrings = current.CheckNameSubstrings,
            ExemptGameMasters = current.ExemptGameMasters,
        };
    }

    /// <summary>
    /// Loads the stored settings into the form. A null stored configuration becomes a new default
    /// one. Serializing and then deserializing produces an independent object, so edits bound to it
    /// do not affect the instance returned by the store. On failure the error is logged and shown,
    /// and the previous form state stays as it was.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // ConfigureAwait(true) keeps the continuation on the renderer's synchronization
            // context, which is needed because the steps that follow assign component fields. The
            // first tuple element is not used here.
            var (_, isActive, config) = await PlugInSettings.ReadStoredAsync<BannedWordsConfiguration>(
                PersistenceContextProvider, typeof(BannedWordsPlugIn)).ConfigureAwait(true);

            _isActive = isActive;
            config ??= new BannedWordsConfiguration();

            var clone = JsonSerializer.Deserialize<BannedWordsConfiguration>(JsonSerializer.Serialize(config))
                        ?? new BannedWordsConfiguration();
            _configuration = clone;

            // A null word list becomes empty text, so the textarea never receives null.
            _englishWordsText = string.Join(Environment.NewLine, clone.EnglishWords ?? new System.Collections.Generic.List<string>());
            _vietnameseWordsText = string.Join(Environment.NewLine, clone.VietnameseWords ?? new System.Collections.Generic.List<string>());
            _previewResult = null;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Banned Words configuration.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Does nothing when no configuration has been loaded, so a save cannot overwrite stored
    /// settings with defaults after a failed load.
    /// </summary>
    private async Task SaveAsync()
    {
        if (_configuration is null)
        {
            return;
        }

        _isSaving = true;
        try
        {
            // The draft becomes the new working copy, so the parsed word lists replace the old
            // ones even before the writes finish.
            var cfg = BuildDraftConfiguration();
            _configuration = cfg;

            var pluginId = typeof(BannedWordsPlugIn).GUID;
            // A temporary PlugInConfiguration is used only to produce the JSON text of the draft
            // through SetConfiguration. A null result falls back to "{}".
            var plugin = new PlugInConfiguration();
            plugin.SetConfiguration(cfg);
            var json = plugin.CustomConfiguration ?? "{}";

            // The first call asks only for a preview. The apply call runs only when that response
            // holds a confirmationToken; when the key is missing, the null-conditional gives a
            // null token.
            var previewNode = await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, apply: false).ConfigureAwait(true);
            var token = previewNode["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, apply: true, confirmationToken: token).ConfigureAwait(true);
            }

            // Reads the active flag as stored after the configuration write. A toggle is then sent
            // only when it differs from the switch, which avoids a redundant activation call.
            var (_, currentlyActive, _) = await PlugInSettings.ReadStoredAsync<BannedWordsConfiguration>(
                PersistenceContextProvider, typeof(BannedWordsPlugIn)).ConfigureAwait(true);
            if (currentlyActive != _isActive)
            {
                // The toggle uses the same preview-then-confirm sequence as the configuration
                // write.
                var toggleNode = await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: false).ConfigureAwait(true);
                var toggleToken = toggleNode["confirmationToken"]?.GetValue<string>();
                if (toggleToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: true, confirmationToken: toggleToken).ConfigureAwait(true);
                }
            }

            ToastService.ShowSuccess(L("Saved Banned Words settings.", "Đã lưu cài đặt bộ lọc từ cấm."));
            // Reloads after saving so the form shows what the store now holds, including the
            // parsed and round-tripped word lists.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (RENVOLOR.Web.AdminPanel.Operations.AdminOperationException ex)
        {
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Banned Words settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on success and on failure, so the buttons are always enabled again afterwards.
            _isSaving = false;
        }
    }
}
