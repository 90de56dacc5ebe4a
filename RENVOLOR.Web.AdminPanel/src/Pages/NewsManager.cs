/*
 * Renders an admin page that edits the news plug-in's settings and its posts, each post in English
 * and Vietnamese, through NewsAdminOperations and PluginWriteOperations. After the first render it
 * calls LoadAsync, which fills the plug-in active flag, the NewsConfiguration and the post list;
 * until that finishes, BuildRenderTree shows only a loading line. The settings card binds directly
 * onto _configuration and _isActive, and SaveConfigAsync sends them as plug-in configuration and
 * active state, each as a preview call followed by a token-confirmed call. The editor card binds
 * to separate form fields that StartEdit fills from a listed post and ResetForm clears, and
 * SavePostAsync builds a NewsPost from them. Each save, broadcast and delete raises _isSaving for
 * its duration and reports its outcome in a toast.
 */
using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.News;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Admin page for news settings and posts, built as a hand-written render tree. Both Authorize
/// attributes apply, so a user must be signed in and must also pass the "RENVOLOR.Administrator"
/// policy. The fields below hold the editor form; _isSaving disables the form and settings buttons
/// while any operation runs.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/news")]
public class NewsManager: ComponentBase
{
    /// <summary>
    /// LoadAsync replaces this object with the one it gets back. Until then, the defaults of a
    /// fresh NewsConfiguration drive the settings switches. The switches edit this same instance,
    /// and SaveConfigAsync sends it.
    /// </summary>
    private NewsConfiguration _configuration = new NewsConfiguration();
    /// <summary>
    /// Rebuilt from each LoadAsync result; both the table rows and the count in the list heading
    /// come from it.
    /// </summary>
    private List<NewsPost> _posts = [];
    /// <summary>
    /// Bound to the "Enable news system" switch. SaveConfigAsync sends it as the plug-in's active
    /// state, separately from the serialized configuration.
    /// </summary>
    private bool _isActive = true;
    /// <summary>
    /// Starts as true because the first render happens before LoadAsync runs, so that render shows
    /// only the loading line. LoadAsync clears it in its finally block even when loading fails.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving = false;

    /// <summary>
    /// Empty means the editor is creating a new post. Otherwise it holds the Id of the post that
    /// StartEdit loaded, and SavePostAsync sends it as the draft Id. The heading and the save
    /// button text also switch on it.
    /// </summary>
    private string _editingId = string.Empty;
    private string _titleEn = string.Empty;
    private string _titleVi = string.Empty;
    private string _bodyEn = string.Empty;
    private string _bodyVi = string.Empty;
    private string _imageUrl = string.Empty;
    /// <summary>
    /// Held as text in the yyyy-MM-ddTHH:mm form that a datetime-local input expects, in Sydney
    /// local time. It is sent to the server as this string rather than converted to UTC here.
    /// </summary>
    private string _publishSydneyLocal = FormatSydneyLocalInput(DateTime.UtcNow);
    private bool _isPinned = false;
    /// <summary>
    /// Defaults to on for a new post, and ResetForm restores that default.
    /// </summary>
    private bool _notifyInChat = true;
    /// <summary>
    /// Shown as a red alert in the editor card when not empty. Title validation or a failed save
    /// sets it; starting a save, starting an edit or resetting the form clears it.
    /// </summary>
    private string? _formError;

    /// <summary>
    /// Loads the active flag, the configuration and the posts, and saves, broadcasts and deletes
    /// posts; PluginWriteOperations below is used only when saving the settings card.
    /// </summary>
    [Inject]
    private NewsAdminOperations NewsOperations { get; set; } = null!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private Shared.Components.Toast.IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<NewsManager> Logger { get; set; } = null!;

    /// <summary>
    /// Loading waits until after the first render, so that render always shows the loading text.
    /// StateHasChanged is called explicitly because finishing OnAfterRenderAsync does not re-render
    /// the component by itself; without the call, the loaded data would stay hidden until some
    /// later event.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await LoadAsync().ConfigureAwait(true);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Each builder call carries a fixed sequence number that Blazor's diffing uses to match frames
    /// between renders. These numbers must stay unique per call site and rise in source order. Rows
    /// built inside the post loop reuse the same numbers on every pass, which is how Blazor expects
    /// loops to be written. The markup content strings only add whitespace between elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle sets the document title to the fixed prefix followed by the localized page
        // name.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, L("News manager", "Quản lý tin tức"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<Shared.Components.Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("News manager", "Quản lý tin tức"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mb-2");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(13, "h1");
        builder.AddAttribute(14, "class", "mb-0");
        builder.AddContent(15, L("News & announcements manager", "Quản lý tin tức & thông báo"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n\n");
        // The help box receives its summary text from the resources, plus a bullet list as child
        // content. The bullets describe behaviour that lives in the news plug-in, not in this
        // page.
        builder.OpenComponent<PageHelp>(17);
        builder.AddComponentParameter(18, "Text", Resources.PageHelpTextNewsManager);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(helpBuilder =>
        {
            helpBuilder.OpenElement(20, "ul");
            helpBuilder.AddAttribute(21, "class", "mb-0 mt-1");
            helpBuilder.OpenElement(22, "li");
            helpBuilder.AddContent(23, L("Publish time uses Australia/Sydney time. Future timestamps stay hidden on the homepage and login panel until their scheduled time.", "Thời gian đăng dùng múi giờ Australia/Sydney. Bài hẹn giờ tương lai sẽ ẩn trên website và màn hình đăng nhập cho tới giờ đăng."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(24, "\n        ");
            helpBuilder.OpenElement(25, "li");
            helpBuilder.AddContent(26, L("Pinned posts stay at the top of the website homepage and login screen news list.", "Bài ghim luôn hiển thị trên cùng ở trang chủ và bảng tin màn hình đăng nhập."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(27, "\n        ");
            helpBuilder.OpenElement(28, "li");
            helpBuilder.AddContent(29, L("Image URL is optional and accepts relative paths (/images/...) or http(s) URLs.", "Ảnh minh họa là tùy chọn, chấp nhận đường dẫn tương đối (/images/...) hoặc URL http(s)."));
            helpBuilder.CloseElement();
            helpBuilder.AddMarkupContent(30, "\n        ");
            helpBuilder.OpenElement(31, "li");
            helpBuilder.AddContent(32, L("Enable 'Notify online players in chat' to immediately push a notice packet (C2 F5 2A) into online players' chat box.", "Bật 'Thông báo chat cho người chơi đang online' để đẩy ngay thông báo vào khung chat trong game."));
            helpBuilder.CloseElement();
            helpBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Returning here still leaves the tree balanced, because every element and component
        // opened above has already been closed. While loading, the settings, editor and list cards
        // are not built at all.
        if (_isLoading)
        {
            builder.OpenElement(33, "p");
            builder.AddContent(34, Resources.Loading);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(35, "section");
        builder.AddAttribute(36, "class", "card mb-3");
        builder.AddAttribute(37, "id", "news-settings-card");
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "card-body");
        builder.OpenElement(40, "h2");
        builder.AddAttribute(41, "class", "h5");
        builder.AddContent(42, L("Display & notification settings", "Cài đặt hiển thị & thông báo"));
        builder.CloseElement();
        builder.AddMarkupContent(43, "\n            ");
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "row g-3");

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "col-md-3");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "form-check form-switch");
        builder.AddAttribute(50, "title", L("Turn the News Manager plug-in on or off.", "Bật hoặc tắt plug-in Tin tức."));
        builder.OpenElement(51, "input");
        builder.AddAttribute(52, "class", "form-check-input");
        builder.AddAttribute(53, "type", "checkbox");
        builder.AddAttribute(54, "id", "news-active");
        // The binder writes the parsed checkbox state into the field on change.
        // SetUpdatesAttributeName tells the renderer that this event updates the checked
        // attribute, which keeps the DOM and the field in step. The other switches and text inputs
        // follow the same three-call pattern.
        builder.AddAttribute(55, "checked", BindConverter.FormatValue(_isActive));
        builder.AddAttribute(56, "onchange", EventCallback.Factory.CreateBinder(this, value => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(57, "\n                        ");
        builder.OpenElement(58, "label");
        builder.AddAttribute(59, "class", "form-check-label");
        builder.AddAttribute(60, "for", "news-active");
        builder.AddContent(61, L("Enable news system", "Bật hệ thống tin tức"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(62, "\n                ");

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "col-md-3");
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "form-check form-switch");
        builder.AddAttribute(67, "title", L("Expose published posts in /website/news and home.html #news.", "Hiển thị tin tức trên trang chủ website."));
        builder.OpenElement(68, "input");
        builder.AddAttribute(69, "class", "form-check-input");
        builder.AddAttribute(70, "type", "checkbox");
        builder.AddAttribute(71, "id", "news-allow-website");
        // These toggles write straight into the loaded configuration object. Nothing reaches the
        // server until the Save settings button runs SaveConfigAsync.
        builder.AddAttribute(72, "checked", BindConverter.FormatValue(_configuration.AllowWebsite));
        builder.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, value => _configuration.AllowWebsite = value, _configuration.AllowWebsite));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n                        ");
        builder.OpenElement(75, "label");
        builder.AddAttribute(76, "class", "form-check-label");
        builder.AddAttribute(77, "for", "news-allow-website");
        builder.AddContent(78, L("Show on website home", "Hiện trên trang chủ"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\n                ");

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "col-md-3");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "form-check form-switch");
        builder.AddAttribute(84, "title", L("Show the collapsible news card on the web game login and character selection screen.", "Hiện bảng tin ở màn hình đăng nhập và chọn nhân vật."));
        builder.OpenElement(85, "input");
        builder.AddAttribute(86, "class", "form-check-input");
        builder.AddAttribute(87, "type", "checkbox");
        builder.AddAttribute(88, "id", "news-login-panel");
        builder.AddAttribute(89, "checked", BindConverter.FormatValue(_configuration.ShowLoginPanel));
        builder.AddAttribute(90, "onchange", EventCallback.Factory.CreateBinder(this, value => _configuration.ShowLoginPanel = value, _configuration.ShowLoginPanel));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n                        ");
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "form-check-label");
        builder.AddAttribute(94, "for", "news-login-panel");
        builder.AddContent(95, L("Show on login screen", "Hiện ở màn hình đăng nhập"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(96, "\n                ");

        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "col-md-3");
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "form-check form-switch");
        builder.AddAttribute(101, "title", L("Send the latest news notice to chat when a player enters the world.", "Gửi thông báo tin mới nhất vào chat khi người chơi vào game."));
        builder.OpenElement(102, "input");
        builder.AddAttribute(103, "class", "form-check-input");
        builder.AddAttribute(104, "type", "checkbox");
        builder.AddAttribute(105, "id", "news-enter-chat");
        builder.AddAttribute(106, "checked", BindConverter.FormatValue(_configuration.ChatNoticeOnEnterWorld));
        builder.AddAttribute(107, "onchange", EventCallback.Factory.CreateBinder(this, value => _configuration.ChatNoticeOnEnterWorld = value, _configuration.ChatNoticeOnEnterWorld));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(108, "\n                        ");
        builder.OpenElement(109, "label");
        builder.AddAttribute(110, "class", "form-check-label");
        builder.AddAttribute(111, "for", "news-enter-chat");
        builder.AddContent(112, L("Chat notice on enter world", "Thông báo chat khi vào game"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(113, "\n            ");

        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "class", "row g-3 align-items-end mt-1");
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "col-md-3");
        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "form-check form-switch");
        builder.AddAttribute(120, "title", L("Automatically broadcast to online players whenever a published post is saved.", "Tự động gửi thông báo chat ngay khi đăng bài mới."));
        builder.OpenElement(121, "input");
        builder.AddAttribute(122, "class", "form-check-input");
        builder.AddAttribute(123, "type", "checkbox");
        builder.AddAttribute(124, "id", "news-publish-chat");
        builder.AddAttribute(125, "checked", BindConverter.FormatValue(_configuration.ChatNoticeOnPublish));
        builder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, value => _configuration.ChatNoticeOnPublish = value, _configuration.ChatNoticeOnPublish));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(127, "\n                        ");
        builder.OpenElement(128, "label");
        builder.AddAttribute(129, "class", "form-check-label");
        builder.AddAttribute(130, "for", "news-publish-chat");
        builder.AddContent(131, L("Broadcast chat on publish", "Gửi chat ngay khi đăng bài"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(132, "\n                ");

        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "class", "col-md-3");
        builder.AddAttribute(135, "title", L("Maximum number of published posts sent to homepage and login panel (1-100).", "Số bài viết tối đa hiển thị công khai (1-100)."));
        builder.OpenElement(136, "label");
        builder.AddAttribute(137, "class", "form-label");
        builder.AddAttribute(138, "for", "news-max-posts");
        builder.AddContent(139, L("Max visible posts", "Số bài hiển thị tối đa"));
        builder.CloseElement();
        builder.AddMarkupContent(140, "\n                    ");
        builder.OpenElement(141, "input");
        builder.AddAttribute(142, "class", "form-control");
        builder.AddAttribute(143, "type", "number");
        builder.AddAttribute(144, "min", "1");
        builder.AddAttribute(145, "max", "100");
        builder.AddAttribute(146, "id", "news-max-posts");
        // Parsed and formatted with the invariant culture, so the number input's value does not
        // depend on the UI culture. The min and max attributes only guide the browser;
        // SaveConfigAsync clamps the value again before sending it.
        builder.AddAttribute(147, "value", BindConverter.FormatValue(_configuration.MaxVisiblePosts, CultureInfo.InvariantCulture));
        builder.AddAttribute(148, "onchange", EventCallback.Factory.CreateBinder(this, value => _configuration.MaxVisiblePosts = value, _configuration.MaxVisiblePosts, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(149, "\n                ");

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "col-md-3");
        builder.OpenElement(152, "button");
        builder.AddAttribute(153, "type", "button");
        builder.AddAttribute(154, "class", "btn btn-primary");
        builder.AddAttribute(155, "id", "news-save-config");
        builder.AddAttribute(156, "title", L("Save website, login panel, and chat notification settings", "Lưu cài đặt hiển thị và thông báo tin tức"));
        // Disabled while any operation on this page runs, so a second save cannot start while one
        // is awaiting. The label changes to the saving text because an event callback re-renders
        // the component after its synchronous part, before the awaited call completes.
        builder.AddAttribute(157, "disabled", _isSaving);
        builder.AddAttribute(158, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveConfigAsync));
        builder.AddContent(159, _isSaving ? L("Saving...", "Đang lưu...") : L("Save settings", "Lưu cài đặt"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(160, "section");
        builder.AddAttribute(161, "class", "card mb-3");
        builder.AddAttribute(162, "id", "news-editor-card");
        builder.OpenElement(163, "div");
        builder.AddAttribute(164, "class", "card-body");
        builder.OpenElement(165, "h2");
        builder.AddAttribute(166, "class", "h5");
        // A non-empty _editingId means StartEdit has loaded a post, so the card is labelled as
        // editing rather than creating.
        builder.AddContent(167, string.IsNullOrEmpty(_editingId) ? L("Create announcement", "Tạo bài viết mới") : L("Edit announcement", "Chỉnh sửa bài viết"));
        builder.CloseElement();
        // Holds validation and server errors from SavePostAsync. Settings, broadcast and delete
        // errors appear only as toasts.
        if (!string.IsNullOrEmpty(_formError))
        {
            builder.OpenElement(168, "div");
            builder.AddAttribute(169, "class", "alert alert-danger");
            builder.AddAttribute(170, "role", "alert");
            builder.AddContent(171, _formError);
            builder.CloseElement();
        }

        builder.OpenElement(172, "div");
        builder.AddAttribute(173, "class", "row g-3");

        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "col-md-6");
        builder.AddAttribute(176, "title", L("Headline displayed to English players.", "Tiêu đề hiển thị bằng tiếng Anh."));
        builder.OpenElement(177, "label");
        builder.AddAttribute(178, "class", "form-label");
        builder.AddAttribute(179, "for", "news-title-en");
        builder.AddContent(180, L("English title", "Tiêu đề tiếng Anh"));
        builder.CloseElement();
        builder.AddMarkupContent(181, "\n                    ");
        builder.OpenElement(182, "input");
        builder.AddAttribute(183, "class", "form-control");
        builder.AddAttribute(184, "id", "news-title-en");
        builder.AddAttribute(185, "maxlength", "160");
        builder.AddAttribute(186, "value", BindConverter.FormatValue(_titleEn));
        // As with the other text inputs, the new value is stored with a null-forgiving assignment,
        // so the field's non-nullable type is asserted rather than checked.
        builder.AddAttribute(187, "onchange", EventCallback.Factory.CreateBinder(this, value => _titleEn = value!, _titleEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(188, "\n                ");

        builder.OpenElement(189, "div");
        builder.AddAttribute(190, "class", "col-md-6");
        builder.AddAttribute(191, "title", L("Headline displayed to Vietnamese players.", "Tiêu đề hiển thị bằng tiếng Việt."));
        builder.OpenElement(192, "label");
        builder.AddAttribute(193, "class", "form-label");
        builder.AddAttribute(194, "for", "news-title-vi");
        builder.AddContent(195, L("Vietnamese title", "Tiêu đề tiếng Việt"));
        builder.CloseElement();
        builder.AddMarkupContent(196, "\n                    ");
        builder.OpenElement(197, "input");
        builder.AddAttribute(198, "class", "form-control");
        builder.AddAttribute(199, "id", "news-title-vi");
        builder.AddAttribute(200, "maxlength", "160");
        builder.AddAttribute(201, "value", BindConverter.FormatValue(_titleVi));
        builder.AddAttribute(202, "onchange", EventCallback.Factory.CreateBinder(this, value => _titleVi = value!, _titleVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(203, "\n                ");

        builder.OpenElement(204, "div");
        builder.AddAttribute(205, "class", "col-md-6");
        builder.AddAttribute(206, "title", L("Full post content in English.", "Nội dung đầy đủ bằng tiếng Anh."));
        builder.OpenElement(207, "label");
        builder.AddAttribute(208, "class", "form-label");
        builder.AddAttribute(209, "for", "news-body-en");
        builder.AddContent(210, L("English content", "Nội dung tiếng Anh"));
        builder.CloseElement();
        builder.AddMarkupContent(211, "\n                    ");
        builder.OpenElement(212, "textarea");
        builder.AddAttribute(213, "class", "form-control");
        builder.AddAttribute(214, "id", "news-body-en");
        builder.AddAttribute(215, "rows", "4");
        builder.AddAttribute(216, "value", BindConverter.FormatValue(_bodyEn));
        builder.AddAttribute(217, "onchange", EventCallback.Factory.CreateBinder(this, value => _bodyEn = value!, _bodyEn));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(218, "\n                ");

        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "col-md-6");
        builder.AddAttribute(221, "title", L("Full post content in Vietnamese.", "Nội dung đầy đủ bằng tiếng Việt."));
        builder.OpenElement(222, "label");
        builder.AddAttribute(223, "class", "form-label");
        builder.AddAttribute(224, "for", "news-body-vi");
        builder.AddContent(225, L("Vietnamese content", "Nội dung tiếng Việt"));
        builder.CloseElement();
        builder.AddMarkupContent(226, "\n                    ");
        builder.OpenElement(227, "textarea");
        builder.AddAttribute(228, "class", "form-control");
        builder.AddAttribute(229, "id", "news-body-vi");
        builder.AddAttribute(230, "rows", "4");
        builder.AddAttribute(231, "value", BindConverter.FormatValue(_bodyVi));
        builder.AddAttribute(232, "onchange", EventCallback.Factory.CreateBinder(this, value => _bodyVi = value!, _bodyVi));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(233, "\n                ");

        builder.OpenElement(234, "div");
        builder.AddAttribute(235, "class", "col-md-4");
        builder.AddAttribute(236, "title", L("Optional image URL (/images/... or https://...).", "Đường dẫn ảnh tùy chọn (/images/... hoặc https://...)."));
        builder.OpenElement(237, "label");
        builder.AddAttribute(238, "class", "form-label");
        builder.AddAttribute(239, "for", "news-image-url");
        builder.AddContent(240, L("Image URL (optional)", "Link ảnh (tùy chọn)"));
        builder.CloseElement();
        builder.AddMarkupContent(241, "\n                    ");
        builder.OpenElement(242, "input");
        builder.AddAttribute(243, "class", "form-control");
        builder.AddAttribute(244, "id", "news-image-url");
        builder.AddAttribute(245, "maxlength", "512");
        builder.AddAttribute(246, "placeholder", "/images/banner.jpg");
        builder.AddAttribute(247, "value", BindConverter.FormatValue(_imageUrl));
        builder.AddAttribute(248, "onchange", EventCallback.Factory.CreateBinder(this, value => _imageUrl = value!, _imageUrl));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(249, "\n                ");

        builder.OpenElement(250, "div");
        builder.AddAttribute(251, "class", "col-md-4");
        builder.AddAttribute(252, "title", L("Publish date and time in Australia/Sydney timezone.", "Thời gian đăng bài theo giờ Australia/Sydney."));
        builder.OpenElement(253, "label");
        builder.AddAttribute(254, "class", "form-label");
        builder.AddAttribute(255, "for", "news-publish-sydney");
        builder.AddContent(256, L("Publish time (Sydney)", "Giờ đăng (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(257, "\n                    ");
        builder.OpenElement(258, "input");
        builder.AddAttribute(259, "class", "form-control");
        builder.AddAttribute(260, "type", "datetime-local");
        builder.AddAttribute(261, "id", "news-publish-sydney");
        // This input uses a plain change handler instead of a binder, so that OnPublishTimeChanged
        // can ignore blank values. The rendered value is always the last string that handler
        // accepted.
        builder.AddAttribute(262, "value", _publishSydneyLocal);
        builder.AddAttribute(263, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnPublishTimeChanged));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(264, "\n                ");

        builder.OpenElement(265, "div");
        builder.AddAttribute(266, "class", "col-md-4 d-flex flex-column justify-content-end gap-2");
        builder.OpenElement(267, "div");
        builder.AddAttribute(268, "class", "form-check");
        builder.AddAttribute(269, "title", L("Pin this announcement above regular posts.", "Ghim bài viết này lên đầu danh sách."));
        builder.OpenElement(270, "input");
        builder.AddAttribute(271, "class", "form-check-input");
        builder.AddAttribute(272, "type", "checkbox");
        builder.AddAttribute(273, "id", "news-pinned");
        builder.AddAttribute(274, "checked", BindConverter.FormatValue(_isPinned));
        builder.AddAttribute(275, "onchange", EventCallback.Factory.CreateBinder(this, value => _isPinned = value, _isPinned));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(276, "\n                        ");
        builder.OpenElement(277, "label");
        builder.AddAttribute(278, "class", "form-check-label");
        builder.AddAttribute(279, "for", "news-pinned");
        builder.AddContent(280, L("Pinned post", "Ghim bài viết"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(281, "\n                    ");
        builder.OpenElement(282, "div");
        builder.AddAttribute(283, "class", "form-check");
        builder.AddAttribute(284, "title", L("Send an in-game chat notice to online players when saving a published post.", "Gửi thông báo vào khung chat trong game khi lưu bài đã tới giờ đăng."));
        builder.OpenElement(285, "input");
        builder.AddAttribute(286, "class", "form-check-input");
        builder.AddAttribute(287, "type", "checkbox");
        builder.AddAttribute(288, "id", "news-notify-chat");
        builder.AddAttribute(289, "checked", BindConverter.FormatValue(_notifyInChat));
        // The server decides whether this flag leads to a broadcast on save; the page only passes
        // it along in the draft.
        builder.AddAttribute(290, "onchange", EventCallback.Factory.CreateBinder(this, value => _notifyInChat = value, _notifyInChat));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(291, "\n                        ");
        builder.OpenElement(292, "label");
        builder.AddAttribute(293, "class", "form-check-label");
        builder.AddAttribute(294, "for", "news-notify-chat");
        builder.AddContent(295, L("Notify online players in chat", "Thông báo chat trong game"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(296, "\n            ");

        builder.OpenElement(297, "div");
        builder.AddAttribute(298, "class", "d-flex gap-2 mt-3");
        builder.OpenElement(299, "button");
        builder.AddAttribute(300, "type", "button");
        builder.AddAttribute(301, "class", "btn btn-success");
        builder.AddAttribute(302, "id", "news-save-post");
        builder.AddAttribute(303, "title", L("Save and publish or schedule this announcement", "Lưu và đăng hoặc hẹn giờ bài viết này"));
        builder.AddAttribute(304, "disabled", _isSaving);
        // SavePostAsync handles both creating and updating a post; which one happens depends on
        // whether _editingId is empty.
        builder.AddAttribute(305, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SavePostAsync));
        builder.AddContent(306, string.IsNullOrEmpty(_editingId) ? L("Publish post", "Đăng bài viết") : L("Save changes", "Lưu thay đổi"));
        builder.CloseElement();
        builder.AddMarkupContent(307, "\n                ");
        builder.OpenElement(308, "button");
        builder.AddAttribute(309, "type", "button");
        builder.AddAttribute(310, "class", "btn btn-outline-secondary");
        builder.AddAttribute(311, "id", "news-reset-form");
        builder.AddAttribute(312, "title", L("Clear inputs and start a new announcement", "Xóa biểu mẫu để soạn bài mới"));
        builder.AddAttribute(313, "disabled", _isSaving);
        // Clears only the editor form; nothing is sent to the server.
        builder.AddAttribute(314, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetForm));
        builder.AddContent(315, L("New / clear form", "Soạn bài mới"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(316, "section");
        builder.AddAttribute(317, "class", "card");
        builder.AddAttribute(318, "id", "news-list-card");
        builder.OpenElement(319, "div");
        builder.AddAttribute(320, "class", "card-body");
        builder.OpenElement(321, "h2");
        builder.AddAttribute(322, "class", "h5");
        builder.AddContent(323, L("All posts", "Danh sách bài viết"));
        // The number in brackets counts every stored post, scheduled ones included, and does not
        // reflect the visible-posts limit.
        builder.AddContent(324, " (");
        builder.AddContent(325, _posts.Count);
        builder.AddContent(326, ")");
        builder.CloseElement();
        // An empty list shows a short note instead of an empty table.
        if (_posts.Count == 0)
        {
            builder.OpenElement(327, "p");
            builder.AddAttribute(328, "class", "text-muted mb-0");
            builder.AddContent(329, L("No news posts yet.", "Chưa có bài viết nào."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(330, "div");
            builder.AddAttribute(331, "class", "table-responsive");
            builder.OpenElement(332, "table");
            builder.AddAttribute(333, "class", "table table-sm align-middle");
            builder.AddAttribute(334, "id", "news-posts-table");
            builder.OpenElement(335, "thead");
            builder.OpenElement(336, "tr");
            builder.OpenElement(337, "th");
            builder.AddContent(338, L("Status", "Trạng thái"));
            builder.CloseElement();
            builder.AddMarkupContent(339, "\n                                ");
            builder.OpenElement(340, "th");
            builder.AddContent(341, L("Publish time (Sydney)", "Giờ đăng (Sydney)"));
            builder.CloseElement();
            builder.AddMarkupContent(342, "\n                                ");
            builder.OpenElement(343, "th");
            builder.AddContent(344, L("EN Title", "Tiêu đề EN"));
            builder.CloseElement();
            builder.AddMarkupContent(345, "\n                                ");
            builder.OpenElement(346, "th");
            builder.AddContent(347, L("VI Title", "Tiêu đề VI"));
            builder.CloseElement();
            builder.AddMarkupContent(348, "\n                                ");
            builder.OpenElement(349, "th");
            builder.AddContent(350, L("Actions", "Thao tác"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(351, "\n                        ");
            builder.OpenElement(352, "tbody");
            // Each iteration gets its own post variable, so the click lambdas below capture that
            // row's own post and Id.
            foreach (var post in _posts)
            {
                // Status is computed against the clock at render time: a post whose publish
                // instant is later than now shows Scheduled, and one at or before now shows
                // Published. It changes only when the page renders again, not as time passes.
                bool isScheduled = post.PublishAtUtc > DateTime.UtcNow;
                builder.OpenElement(353, "tr");
                // Puts the post Id on the row so that the row can be found in the DOM.
                builder.AddAttribute(354, "data-news-id", post.Id);
                builder.OpenElement(355, "td");
                if (post.IsPinned)
                {
                    builder.OpenElement(356, "span");
                    builder.AddAttribute(357, "class", "badge text-bg-warning me-1");
                    builder.AddContent(358, L("Pinned", "Ghim"));
                    builder.CloseElement();
                }

                if (isScheduled)
                {
                    builder.OpenElement(359, "span");
                    builder.AddAttribute(360, "class", "badge text-bg-secondary");
                    builder.AddContent(361, L("Scheduled", "Hẹn giờ"));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(362, "span");
                    builder.AddAttribute(363, "class", "badge text-bg-success");
                    builder.AddContent(364, L("Published", "Đã đăng"));
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(365, "\n                                    ");
                builder.OpenElement(366, "td");
                builder.OpenElement(367, "code");
                // Stored times are UTC; NewsStore.FormatSydney shows them in the same Sydney time
                // zone that the editor uses.
                builder.AddContent(368, NewsStore.FormatSydney(post.PublishAtUtc));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(369, "\n                                    ");
                builder.OpenElement(370, "td");
                builder.AddContent(371, post.TitleEn);
                builder.CloseElement();
                builder.AddMarkupContent(372, "\n                                    ");
                builder.OpenElement(373, "td");
                builder.AddContent(374, post.TitleVi);
                builder.CloseElement();
                builder.AddMarkupContent(375, "\n                                    ");
                builder.OpenElement(376, "td");
                builder.OpenElement(377, "div");
                builder.AddAttribute(378, "class", "btn-group btn-group-sm");
                builder.OpenElement(379, "button");
                builder.AddAttribute(380, "type", "button");
                builder.AddAttribute(381, "class", "btn btn-outline-primary");
                builder.AddAttribute(382, "title", L("Edit this post", "Sửa bài viết"));
                // Editing only copies the post into the form; nothing is saved until the save
                // button runs SavePostAsync.
                builder.AddAttribute(383, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StartEdit(post)));
                builder.AddContent(384, L("Edit", "Sửa"));
                builder.CloseElement();
                builder.AddMarkupContent(385, "\n                                            ");
                builder.OpenElement(386, "button");
                builder.AddAttribute(387, "type", "button");
                builder.AddAttribute(388, "class", "btn btn-outline-info");
                builder.AddAttribute(389, "title", L("Broadcast chat notice to online players", "Gửi thông báo chat cho người đang online"));
                // Only the Id is sent; BroadcastAsync reports how many servers received the
                // notice.
                builder.AddAttribute(390, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BroadcastAsync(post.Id)));
                builder.AddContent(391, L("Notify", "Báo chat"));
                builder.CloseElement();
                builder.AddMarkupContent(392, "\n                                            ");
                builder.OpenElement(393, "button");
                builder.AddAttribute(394, "type", "button");
                builder.AddAttribute(395, "class", "btn btn-outline-danger");
                builder.AddAttribute(396, "title", L("Delete this post", "Xóa bài viết"));
                // Deletes as soon as it is clicked; DeleteAsync then reloads the list.
                builder.AddAttribute(397, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteAsync(post.Id)));
                builder.AddContent(398, L("Delete", "Xóa"));
                builder.CloseElement();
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
    /// Picks the Vietnamese text only when the current UI culture's two-letter language name is
    /// "vi", compared without regard to case. For example, vi-VN gives the Vietnamese string, while
    /// en-AU or the invariant culture (two-letter name "iv") gives English.
    /// </summary>
    private static string L(string en, string vi) => !CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? en : vi;

    /// <summary>
    /// Turns a UTC instant into the Sydney-local text that the datetime-local input shows. For
    /// example, 02:30 UTC while Sydney is at UTC+10 becomes "…T12:30"; during daylight time, at
    /// UTC+11, it becomes "…T13:30".
    /// </summary>
    private static string FormatSydneyLocalInput(DateTime utc)
    {
        // The zone comes from NewsStore, so the form and the list render with the same time zone.
        var sydney = NewsStore.ResolveSydneyZone();
        // SpecifyKind relabels the value as UTC without shifting it, so the conversion treats the
        // input as UTC whatever Kind it carried.
        DateTime sydneyTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), sydney);
        // Minutes are the finest unit kept; seconds are dropped, and the invariant culture keeps
        // the digits and separators fixed.
        return sydneyTime.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fetches the active flag, the configuration and the posts in a single call and replaces all
    /// three fields only if that call succeeds. On failure, the previous values stay in place and
    /// the error is both logged and shown as a toast.
    /// </summary>
    private async Task LoadAsync()
    {
        // Setting the flag here has no visible effect until the next render; the settings and post
        // callers also keep _isSaving raised while this runs.
        _isLoading = true;
        try
        {
            (bool isActive, NewsConfiguration configuration, IReadOnlyList<NewsPost> posts) = await NewsOperations.LoadAsync(default).ConfigureAwait(true);
            _isActive = isActive;
            _configuration = configuration;
            // Copied into a List so the page holds its own mutable list instead of the read-only
            // one it was given.
            _posts = posts.ToList();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to load news posts.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared even on failure, so the page leaves the loading state and renders whatever
            // values it already held.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Accepts the input's raw value as text. A blank or whitespace value, such as after the field
    /// is cleared, is ignored, and the previous publish time stays in the field.
    /// </summary>
    private void OnPublishTimeChanged(ChangeEventArgs args)
    {
        string? value = args.Value?.ToString();
        if (!string.IsNullOrWhiteSpace(value))
        {
            // Trimmed before storing; the string is otherwise passed on as the browser gave it.
            _publishSydneyLocal = value.Trim();
        }
    }

    /// <summary>
    /// Copies a listed post into the editor fields. Setting _editingId switches the form to edit
    /// mode, so the next SavePostAsync sends this Id and updates the post rather than creating a
    /// new one.
    /// </summary>
    private void StartEdit(NewsPost post)
    {
        _formError = null;
        _editingId = post.Id;
        _titleEn = post.TitleEn;
        _titleVi = post.TitleVi;
        _bodyEn = post.BodyEn;
        _bodyVi = post.BodyVi;
        _imageUrl = post.ImageUrl;
        // The stored UTC publish time is converted back into the Sydney-local input format.
        _publishSydneyLocal = FormatSydneyLocalInput(post.PublishAtUtc);
        _isPinned = post.IsPinned;
        _notifyInChat = post.NotifyInChat;
    }

    /// <summary>
    /// Returns every editor field to the same values the field initializers give, except the
    /// publish time, which is recomputed from the current moment instead of page-load time.
    /// </summary>
    private void ResetForm()
    {
        _formError = null;
        _editingId = string.Empty;
        _titleEn = string.Empty;
        _titleVi = string.Empty;
        _bodyEn = string.Empty;
        _bodyVi = string.Empty;
        _imageUrl = string.Empty;
        _publishSydneyLocal = FormatSydneyLocalInput(DateTime.UtcNow);
        _isPinned = false;
        _notifyInChat = true;
    }

    /// <summary>
    /// Clamps the limit, serializes the configuration, then sends the configuration and after it
    /// the active flag. Each is sent as a first call without a token, then a second call only when
    /// the first returns a confirmationToken. An exception at any step skips the remaining steps
    /// and the reload, but steps already confirmed stay applied.
    /// </summary>
    private async Task SaveConfigAsync()
    {
        _isSaving = true;
        try
        {
            // Forces the visible-post limit into the range 1–100 before serializing. For example,
            // 0 becomes 1 and 250 becomes 100, and the on-screen field shows the clamped value
            // afterwards.
            _configuration.MaxVisiblePosts = Math.Clamp(_configuration.MaxVisiblePosts, 1, 100);
            // A fresh PlugInConfiguration is used only to produce the serialized form of
            // _configuration; its CustomConfiguration text becomes the json argument.
            PlugInConfiguration state = new ();
            state.SetConfiguration(_configuration);
            // Falls back to an empty JSON object when no custom configuration text was produced.
            string json = state.CustomConfiguration ?? "{}";
            // The plug-in is identified by the GUID of the NewsPlugIn type.
            Guid plugInId = typeof(NewsPlugIn).GUID;

            // The first call passes false and no token. Its returned JSON object is checked only
            // for a confirmationToken string.
            System.Text.Json.Nodes.JsonObject previewConfig = await PluginOperations
                .ReplaceFromPanelAsync(plugInId, _configuration, json, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            string? confirmationToken = previewConfig["confirmationToken"]?.GetValue<string>();
            // When no token comes back, the second call is skipped and the code moves straight on
            // to the active state.
            if (confirmationToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(plugInId, _configuration, json, true, confirmationToken, cancellationToken: default).ConfigureAwait(true);
            }

            // The active flag goes through the same preview-then-confirm pair, after the
            // configuration pair has finished.
            System.Text.Json.Nodes.JsonObject previewActive = await PluginOperations
                .SetActiveAsync(plugInId, _isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            string? activeToken = previewActive["confirmationToken"]?.GetValue<string>();
            if (activeToken is not null)
            {
                await PluginOperations.SetActiveAsync(plugInId, _isActive, true, activeToken, cancellationToken: default).ConfigureAwait(true);
            }

            // Reached only when every call above has finished without throwing.
            ToastService.ShowSuccess(L("Saved news settings.", "Đã lưu cài đặt tin tức."));
            // Reloads so the page shows what the server now holds, including any changes it made
            // to the values.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving news settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared in finally so the buttons re-enable even after a failure.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Needs at least one non-blank title; other fields are sent as they are. On success the editor
    /// resets and the list reloads. On failure the form keeps its contents, and the message appears
    /// both inline and as a toast.
    /// </summary>
    private async Task SavePostAsync()
    {
        _formError = null;
        // Fails only when both titles are blank or whitespace. This check returns before _isSaving
        // is raised, so the buttons stay enabled.
        if (string.IsNullOrWhiteSpace(_titleEn) && string.IsNullOrWhiteSpace(_titleVi))
        {
            _formError = L("Please enter an English or Vietnamese title.", "Vui lòng nhập tiêu đề tiếng Anh hoặc tiếng Việt.");
            return;
        }

        _isSaving = true;
        try
        {
            // The draft carries no publish instant; the Sydney-local string is passed next to it,
            // and the server works out the time. An empty Id marks a new post.
            var draft = new NewsPost
            {
                Id = _editingId,
                TitleEn = _titleEn,
                TitleVi = _titleVi,
                BodyEn = _bodyEn,
                BodyVi = _bodyVi,
                ImageUrl = _imageUrl,
                IsPinned = _isPinned,
                NotifyInChat = _notifyInChat,
            };
            (NewsPost saved, int broadcast) = await NewsOperations.SavePostAsync(draft, _publishSydneyLocal, default).ConfigureAwait(true);
            // A positive broadcast count chooses the published-and-notified message, for example
            // "Published 'X' and notified 2 server(s)."; zero chooses the plain saved message. The
            // English title is used in both.
            string message = broadcast > 0
                ? string.Format(CultureInfo.InvariantCulture, L("Published '{0}' and notified {1} server(s).", "Đã đăng '{0}' và thông báo cho {1} máy chủ."), saved.TitleEn, broadcast)
                : string.Format(CultureInfo.InvariantCulture, L("Saved post '{0}'.", "Đã lưu bài viết '{0}'."), saved.TitleEn);
            ToastService.ShowSuccess(message);
            // Resetting before reloading leaves the editor in create mode, so saving again makes a
            // new post instead of overwriting the one just saved.
            ResetForm();
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving news post.");
            // The server message also goes into the inline alert, so it remains visible after the
            // toast is gone.
            _formError = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Asks the server to send one post's chat notice now. A missing post returns found as false
    /// and shows an error toast. On success, the toast shows the server count, which may be zero.
    /// The list is not reloaded.
    /// </summary>
    private async Task BroadcastAsync(string id)
    {
        _isSaving = true;
        try
        {
            (bool found, int count) = await NewsOperations.BroadcastPostAsync(id, default).ConfigureAwait(true);
            if (!found)
            {
                ToastService.ShowError(L("Post not found.", "Không tìm thấy bài viết."));
            }
            else
            {
                // The count is formatted with the invariant culture into the localized template.
                ToastService.ShowSuccess(string.Format(CultureInfo.InvariantCulture, L("Sent chat notice to {0} server(s).", "Đã gửi thông báo chat tới {0} máy chủ."), count));
            }
        }
        catch (Exception ex)
        {
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Deletes a post by Id, then reloads the list. If the editor was holding the deleted post, the
    /// form is reset first.
    /// </summary>
    private async Task DeleteAsync(string id)
    {
        _isSaving = true;
        try
        {
            await NewsOperations.DeletePostAsync(id, default).ConfigureAwait(true);
            // Without this reset, a later save would send an Id that no longer exists. The
            // comparison is ordinal, so Ids must match exactly, including case.
            if (string.Equals(_editingId, id, StringComparison.Ordinal))
            {
                ResetForm();
            }
            ToastService.ShowSuccess(L("Deleted post.", "Đã xóa bài viết."));
            // The list shown afterwards comes from the server, not from removing the row locally.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
