/*
 * Renders an admin page, built by hand with a RenderTreeBuilder, that edits a stored brand
 * configuration and the signed-in admin's e-mail and shows the host's public address.
 * OnInitializedAsync loads the address, a cloned copy of the stored configuration and the current
 * user, and until it finishes the page shows only a loading line. Inputs write straight into that
 * copy and into the e-mail field through input binders. SaveAsync trims and validates the copy and
 * then writes it through the plug-in write operations, possibly in two rounds. SaveEmailAsync
 * stores the e-mail through the identity user manager, and both saves share one busy flag that
 * disables every button and blocks overlapping saves.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>The host profile: the public part the server publishes (the
/// <see cref="GameNamePlugIn"/> plug-in's own card) and the private part that stays
/// on this computer (who is signed in, that account's e-mail, and the public address
/// this hub answers on).</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/host-profile")]
public class HostProfile : ComponentBase
{
    /// <summary>
    /// The injected services are filled in by the Blazor container before OnInitializedAsync runs,
    /// which is why the null-forgiving initialisers are harmless here.
    /// </summary>
    [Inject] private IPersistenceContextProvider ContextProvider { get; set; } = null!;

    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject] private CurrentAdminUserService CurrentUser { get; set; } = null!;

    [Inject] private UserManager<RENVOLOR.Persistence.AdminAuth.AdminUser> UserManager { get; set; } = null!;

    [Inject] private IHostSettingsService SettingsService { get; set; } = null!;

    [Inject] private IToastService ToastService { get; set; } = null!;

    [Inject] private ILogger<HostProfile> Logger { get; set; } = null!;

    /// <summary>The plain-language checks applied before the public profile is saved
    /// (exposed so they can be tested without rendering the page).</summary>
    internal static IReadOnlyList<string> Validate(GameNameConfiguration configuration)
    {
        // A null configuration throws at once instead of reaching the validator.
        ArgumentNullException.ThrowIfNull(configuration);

        List<ValidationResult> results = [];
        // validateAllProperties set to true makes every data-annotation attribute run, not only
        // Required. Failures are collected in results, and nothing is thrown.
        Validator.TryValidateObject(configuration, new ValidationContext(configuration), results, validateAllProperties: true);

        // A null ErrorMessage becomes an empty string and is then dropped, so only readable
        // messages reach the page.
        List<string> messages = [.. results.Select(r => r.ErrorMessage ?? string.Empty).Where(m => m.Length > 0)];
        if (configuration.DiscordLink.Trim().Length > 0 && WebsiteBrand.FromConfiguration(configuration).DiscordLink is null)
            messages.Add(L("The Discord link must be an HTTPS address.", "Liên kết Discord phải là địa chỉ HTTPS."));
        return messages;
    }

    /// <summary>
    /// Holds the messages from the last save attempt. It is read-only as a reference but is cleared
    /// and refilled on each SaveAsync.
    /// </summary>
    private readonly List<string> _errors = [];
    /// <summary>
    /// This is the editable copy of the stored configuration. When it is null the public card shows
    /// the switched-off notice and SaveAsync does nothing.
    /// </summary>
    private GameNameConfiguration? _brand;
    /// <summary>
    /// Null for a bootstrap sign-in or when no user is found. It then hides the e-mail editor and
    /// makes SaveEmailAsync return early.
    /// </summary>
    private AdminUser? _user;
    private string _email = string.Empty;
    private string? _emailError;
    private string _publicAddress = string.Empty;
    /// <summary>
    /// Starts as true so the first render shows only the loading line. The finally block in
    /// OnInitializedAsync clears it.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Shared by both save methods. It disables both buttons through RenderButton and makes a
    /// second click return early while a save is in flight.
    /// </summary>
    private bool _saving;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The loading steps run inside one try, so a failure in any of them leaves the later
            // fields at their defaults. The page then still renders.
            _publicAddress = SettingsService.Load().PublicAddress;
            (bool _, bool compiledIn, GameNameConfiguration? stored) = await PlugInSettings.ReadStoredAsync<GameNameConfiguration>(ContextProvider, typeof(GameNamePlugIn), CancellationToken.None);
            // A copy is made when the plug-in is compiled in or nothing is stored, with a default
            // configuration standing in for a missing one. Any other combination leaves _brand
            // null. Cloning keeps edits off the object returned by ReadStoredAsync.
            _brand = compiledIn || stored is null ? Clone(stored ?? new GameNameConfiguration()) : null;
            _user = await CurrentUser.GetCurrentUserAsync();
            // A bootstrap user is treated as no user, so the private card offers no e-mail field
            // for it.
            if (_user is not null && BootstrapAdminUserProvider.IsBootstrapUser(_user))
                _user = null;
            _email = _user?.Email ?? string.Empty;
        }
        catch (Exception ex) when (ex is InvalidOperationException or NotSupportedException or JsonException)
        {
            Logger.LogError(ex, "The host profile could not be loaded.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title is worked out once per render and shared by the page title, the breadcrumb and
        // the heading.
        string title = L("Host profile", "Hồ sơ máy chủ");

        // Sequence numbers are fixed literals so the diffing can match elements between renders.
        // The loading branch and the full branch use different numbers.
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, nameof(PageTitle.ChildContent), (RenderFragment)(content =>
        {
            content.AddContent(0, "RENVOLOR: ");
            content.AddContent(1, title);
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(2);
        builder.AddComponentParameter(3, "IsFirstFromRoot", true);
        builder.AddComponentParameter(4, "Caption", title);
        builder.CloseComponent();

        builder.OpenElement(5, "h1");
        builder.AddContent(6, title);
        builder.CloseElement();

        builder.OpenElement(7, "p");
        builder.OpenElement(8, "a");
        builder.AddAttribute(9, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(10, "href", "/team");
        builder.AddContent(11, L("Team & permissions", "Nhóm & phân quyền"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", L("What players see about your server (name, short description, your website, your Discord, logo) and what stays private on this computer (your account's e-mail, the public address). The public part appears on the website's home page; the private part is never shown to players and never sent anywhere.", "Những gì người chơi thấy về server (tên, mô tả ngắn, website, Discord, logo) và những gì chỉ ở trên máy này (e-mail tài khoản, địa chỉ công khai). Phần công khai hiện ở trang chủ website; phần riêng không bao giờ hiện cho người chơi và không gửi đi đâu."));
        builder.CloseComponent();

        if (_isLoading)
        {
            builder.OpenElement(14, "p");
            builder.AddAttribute(15, "id", "profile-loading");
            builder.AddContent(16, L("Loading…", "Đang tải…"));
            builder.CloseElement();
            // The early return skips both cards while loading, so they never render with
            // half-filled fields.
            return;
        }

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "row g-3");
        // Each card gets its own region, so the sequence numbers inside the card bodies can
        // restart at zero without clashing with this method's.
        RenderCard(builder, 19, "col-12 col-xl-7", "profile-public", L("Public: shown on the website", "Công khai: hiện trên website"), RenderPublicProfile);
        RenderCard(builder, 20, "col-12 col-xl-5", "profile-private", L("Private: stays on this computer", "Riêng tư: chỉ ở trên máy này"), RenderPrivateProfile);
        builder.CloseElement();
    }

    private static void RenderCard(RenderTreeBuilder builder, int sequence, string columnClass, string id, string title, RenderFragment body)
    {
        // The region resets sequence numbering, and the card and title ids are derived from id.
        // For example "profile-public" gives a title id of "profile-public-title", which
        // aria-labelledby points to.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", columnClass);
        builder.AddAttribute(2, "id", id);
        builder.AddAttribute(3, "aria-labelledby", id + "-title");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card h-100");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body");
        builder.OpenElement(8, "h2");
        builder.AddAttribute(9, "class", "h5");
        builder.AddAttribute(10, "id", id + "-title");
        builder.AddContent(11, title);
        builder.CloseElement();
        // The body fragment renders inside the card body after the heading.
        builder.AddContent(12, body);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderPublicProfile(RenderTreeBuilder builder)
    {
        // The pattern both tests for null and captures the copy into a local, so the setter
        // lambdas below close over that one object.
        if (_brand is not { } brand)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "text-warning-emphasis");
            builder.AddAttribute(2, "id", "profile-public-off");
            builder.AddContent(3, L("The Game name plug-in is switched off, so there is no public profile. Switch it on under Plug-ins.", "Plug-in Tên game đang tắt nên không có hồ sơ công khai. Hãy bật ở Plug-in."));
            builder.CloseElement();
            return;
        }

        // Each setter lambda writes the typed text straight into the copy on every input event.
        // Nothing is trimmed or checked until SaveAsync runs.
        RenderField(builder, 4, "profile-name", L("Server name", "Tên server"), "input", brand.Name, value => brand.Name = value, "60");
        RenderField(builder, 5, "profile-description", L("Short description", "Mô tả ngắn"), "textarea", brand.ShortDescription, value => brand.ShortDescription = value, "200",
            rows: "2", hint: L("One or two sentences, plain text.", "Một hai câu, chữ thường."));
        RenderField(builder, 6, "profile-website", L("Your website (HTTPS)", "Website của bạn (HTTPS)"), "input", brand.WebsiteLink, value => brand.WebsiteLink = value, "200",
            type: "url", placeholder: "https://");
        RenderField(builder, 7, "profile-discord", L("Discord invitation link", "Liên kết mời Discord"), "input", brand.DiscordLink, value => brand.DiscordLink = value, "200",
            type: "url", placeholder: "https://discord.gg/…");
        RenderField(builder, 8, "profile-logo", L("Logo (HTTPS image address, or a path like /images/logo.png)", "Logo (địa chỉ ảnh HTTPS hoặc đường dẫn như /images/logo.png)"), "input", brand.LogoUrl, value => brand.LogoUrl = value, "500");

        // The list appears only after a save attempt has failed validation. An empty list renders
        // nothing.
        if (_errors.Count > 0)
        {
            builder.OpenElement(9, "ul");
            builder.AddAttribute(10, "class", "text-danger");
            builder.AddAttribute(11, "id", "profile-errors");
            foreach (string message in _errors)
            {
                builder.OpenElement(12, "li");
                builder.AddContent(13, message);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // SaveAsync is passed as the click handler, and the button is disabled while either save
        // is running.
        RenderButton(builder, 14, "btn btn-primary", "profile-save", L("Saves the public profile; the website shows it within a minute", "Lưu hồ sơ công khai; website hiện trong vòng một phút"), SaveAsync, L("Save", "Lưu"));
        builder.AddContent(15, " ");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "small text-muted ms-2");
        builder.AddContent(18, L("Colors and the other links are under Plug-ins, Game name.", "Màu sắc và các liên kết khác ở Plug-in, Tên game."));
        builder.CloseElement();
    }

    private void RenderPrivateProfile(RenderTreeBuilder builder)
    {
        // The pattern captures the user, whose login name is shown and whose e-mail is edited
        // through _email rather than on the user object.
        if (_user is { } user)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "mb-2");
            builder.AddContent(2, L("Signed in as", "Đang đăng nhập"));
            builder.AddContent(3, ": ");
            builder.OpenElement(4, "strong");
            builder.AddAttribute(5, "id", "profile-login");
            builder.AddContent(6, user.LoginName);
            builder.CloseElement();
            builder.CloseElement();

            // Edits go into _email, and the user object is touched only when SaveEmailAsync
            // succeeds its format check.
            RenderField(builder, 7, "profile-email", L("Your e-mail (only for resetting a lost password)", "E-mail của bạn (chỉ để đặt lại mật khẩu bị mất)"), "input", _email, value => _email = value, "254",
                type: "email", hint: L("Never shown to players, never sent to the RENVOLOR hub. No mail is sent to check it.", "Không bao giờ hiện cho người chơi, không gửi cho hub RENVOLOR. Không có thư xác nhận nào được gửi."));

            // The error paragraph appears only for a non-empty message, coming either from the
            // format check or from the user manager's errors.
            if (_emailError is { Length: > 0 } emailError)
            {
                builder.OpenElement(8, "p");
                builder.AddAttribute(9, "class", "text-danger");
                builder.AddAttribute(10, "id", "profile-email-error");
                builder.AddContent(11, emailError);
                builder.CloseElement();
            }

            RenderButton(builder, 12, "btn btn-sm btn-primary", "profile-email-save", L("Saves your private e-mail on this computer", "Lưu e-mail riêng của bạn trên máy này"), SaveEmailAsync, L("Save e-mail", "Lưu e-mail"));
        }
        else
        {
            builder.OpenElement(13, "p");
            builder.AddAttribute(14, "class", "text-muted");
            builder.AddAttribute(15, "id", "profile-no-user");
            builder.AddContent(16, L("This sign-in isn't a stored admin user (a bootstrap user), so it has no e-mail to keep.", "Tài khoản này không phải người dùng quản trị đã lưu (tài khoản bootstrap) nên không có e-mail để lưu."));
            builder.CloseElement();
        }

        // Raw markup is rendered as is, which here is only a fixed literal.
        builder.AddMarkupContent(17, "<hr>");

        builder.OpenElement(18, "p");
        builder.AddAttribute(19, "class", "mb-1");
        builder.AddContent(20, L("Public address", "Địa chỉ công khai"));
        builder.AddContent(21, ": ");
        builder.OpenElement(22, "code");
        builder.AddAttribute(23, "id", "profile-public-address");
        builder.AddContent(24, _publicAddress);
        builder.CloseElement();
        builder.AddContent(25, " ");
        // The relative hrefs used here resolve against the document's base URI, unlike the
        // absolute /team link near the top of the page.
        RenderLink(builder, 26, "host-settings", L("change", "đổi"));
        builder.CloseElement();

        builder.OpenElement(27, "p");
        builder.AddAttribute(28, "class", "mb-0 small");
        RenderLink(builder, 29, "account/security", L("Two-factor sign-in and this account's security", "Đăng nhập hai lớp và bảo mật tài khoản này"));
        builder.AddContent(30, " · ");
        RenderLink(builder, 31, "team", L("API keys", "Khóa API"));
        builder.AddContent(32, " · ");
        RenderLink(builder, 33, "team", L("Other admin users and their roles", "Người dùng quản trị khác và vai trò"));
        builder.CloseElement();
    }

    private void RenderField(RenderTreeBuilder builder, int sequence, string id, string label, string element, string value, Action<string> setter, string maxLength,
        string? type = null, string? placeholder = null, string? rows = null, string? hint = null)
    {
        // The region lets each field use sequences 0 to 17 internally however many times it is
        // called.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-2");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, element);
        builder.AddAttribute(7, "id", id);
        builder.AddAttribute(8, "class", "form-control");
        // Blazor omits an attribute whose value is null, so fields without a type, rows or
        // placeholder simply leave those attributes out.
        builder.AddAttribute(9, "type", type);
        builder.AddAttribute(10, "rows", rows);
        builder.AddAttribute(11, "maxlength", maxLength);
        builder.AddAttribute(12, "placeholder", placeholder);
        builder.AddAttribute(13, "value", BindConverter.FormatValue(value));
        // The binder converts the input event's value to a string and calls the setter. Pairing it
        // with value and SetUpdatesAttributeName below makes this behave like @bind with the
        // oninput event, so the stored value tracks each keystroke.
        builder.AddAttribute(14, "oninput", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        if (hint is not null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-text");
            builder.AddContent(17, hint);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderButton(RenderTreeBuilder builder, int sequence, string cssClass, string id, string title, Func<Task> onClick, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "title", title);
        // A false value omits the disabled attribute and a true value renders it.
        builder.AddAttribute(5, "disabled", _saving);
        // Blazor re-renders the component after the handler's task completes, which lets the
        // cleared busy flag re-enable the button.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddContent(7, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private static void RenderLink(RenderTreeBuilder builder, int sequence, string href, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", href);
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The UI culture's two-letter code picks the text. "vi-VN" gives "vi" and returns the
    /// Vietnamese string, while "fr-FR" or the invariant culture falls back to English.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// A JSON round trip yields a separate instance holding the serialised properties. A null
    /// result is replaced with a default configuration.
    /// </summary>
    private static GameNameConfiguration Clone(GameNameConfiguration source) =>
        JsonSerializer.Deserialize<GameNameConfiguration>(JsonSerializer.Serialize(source)) ?? new GameNameConfiguration();

    private async Task SaveAsync()
    {
        // The method does nothing when there is no public profile or a save is already running.
        if (_brand is not { } brand || _saving) return;
        // Trimmed values are written back into the copy, so validation sees them and the form
        // shows them after the next render.
        brand.Name = brand.Name.Trim();
        brand.ShortDescription = brand.ShortDescription.Trim();
        brand.WebsiteLink = brand.WebsiteLink.Trim();
        brand.DiscordLink = brand.DiscordLink.Trim();
        brand.LogoUrl = brand.LogoUrl.Trim();
        // Old messages are cleared first, so a successful attempt leaves none behind.
        _errors.Clear();
        _errors.AddRange(Validate(brand));
        if (_errors.Count > 0) return;

        // The busy flag is set only after validation passes, so a failed check never disables the
        // buttons.
        _saving = true;
        try
        {
            // Serialising through a plug-in configuration envelope produces the JSON form that is
            // sent along with the object. A null CustomConfiguration falls back to an empty
            // object.
            PlugInConfiguration envelope = new();
            envelope.SetConfiguration(brand);
            string json = envelope.CustomConfiguration ?? "{}";
            // The plug-in type's GUID is the identifier passed to the write operation.
            Guid id = typeof(GameNamePlugIn).GUID;
            // The first call is made without confirmation. If its reply carries a
            // confirmationToken, the same replacement is repeated with confirmation set and that
            // token, and a reply without a token needs no second call.
            string? token = (await PluginOperations.ReplaceFromPanelAsync(id, brand, json, false, null, CancellationToken.None))["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await PluginOperations.ReplaceFromPanelAsync(id, brand, json, true, token, CancellationToken.None);
            ToastService.ShowSuccess(L("Saved. The website shows it within a minute.", "Đã lưu. Website sẽ hiện trong vòng một phút."));
        }
        catch (AdminOperationException ex)
        {
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _saving = false;
        }
    }

    private async Task SaveEmailAsync()
    {
        // The method does nothing without a stored user or while a save is running.
        if (_user is not { } user || _saving) return;
        string trimmed = _email.Trim();
        // The trimmed text is checked before anything is written. A failure sets the message shown
        // under the field and stops here.
        _emailError = FirstHostAccountService.IsValidEmail(trimmed) ? null : L("That doesn't look like an e-mail address.", "Đây không giống địa chỉ e-mail.");
        if (_emailError is not null) return;
        _saving = true;
        try
        {
            // The new e-mail is set on the signed-in user object before the update.
            user.Email = trimmed;
            IdentityResult result = await UserManager.UpdateAsync(user);
            if (result.Succeeded)
                ToastService.ShowSuccess(L("E-mail saved.", "Đã lưu e-mail."));
            else
                _emailError = string.Join(' ', result.Errors.Select(e => e.Description));
        }
        finally
        {
            // The busy flag is always cleared, even when UpdateAsync throws, so the buttons are
            // not left disabled.
            _saving = false;
        }
    }
}
