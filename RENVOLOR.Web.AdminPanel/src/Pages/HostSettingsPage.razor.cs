/*
 * Lets an administrator view and edit the host's settings object, manage the plan (licence) file,
 * ask the RENVOLOR developer's hub for a plan, and restart RENVOLOR. OnInitialized loads the
 * settings once and takes snapshots of the ports and time zone id. Every form field then writes
 * straight into that one loaded object through binder lambdas, and nothing reaches disk until
 * SaveAsync validates it and passes it to the settings service. The ports, bridge and database
 * cards and the save and restart buttons appear only when the request comes from the host
 * computer; the licence card appears for every caller. Plan files that are uploaded, pasted or
 * fetched from the hub all go through UseLicenseAsync, which checks the bytes, saves them and
 * applies them.
 */
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using System.Globalization;
using System.Text;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Host configuration editor for renvolor-settings.json.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/host-settings")]
public class HostSettingsPage : ComponentBase
{
    /// <summary>Gets the host settings service.</summary>
    [Inject]
    private IHostSettingsService SettingsService { get; set; } = default!;

    /// <summary>Gets the restart service.</summary>
    [Inject]
    private IServerRestartService RestartService { get; set; } = default!;

    /// <summary>Gets the JavaScript runtime, used to put text on the clipboard.</summary>
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>Gets the HTTP context accessor.</summary>
    [Inject]
    private IHttpContextAccessor HttpContextAccessor { get; set; } = default!;

    /// <summary>
    /// The timezone choices offered by the timezone dropdown. Collected once in
    /// <see cref="OnInitialized"/> from the host's own time-zone database; an empty collection leaves
    /// only the default option.
    /// </summary>
    private IReadOnlyCollection<TimeZoneInfo> _timeZones = [];

    /// <summary>Gets a value indicating whether this page is served on the host computer.</summary>
    private bool IsHostComputer { get; set; }

    /// <summary>
    /// The settings instance every field edits in place. It is null only until OnInitialized
    /// assigns it. SaveAsync hands this same object to the service and keeps using it afterwards.
    /// </summary>
    private HostSettings? _settings;

    /// <summary>
    /// Messages for the red alert list. Most actions clear it before they start, and
    /// SaveLicenseTextAsync reads its count after UseLicenseAsync to tell whether the plan was
    /// taken.
    /// </summary>
    private List<string> _errors = [];

    /// <summary>
    /// The plan status that is shown. It is refreshed at start, after a save and after a plan is
    /// applied. While it is null, the status block is not drawn and copying the machine id does
    /// nothing.
    /// </summary>
    private LicenseStatusInfo? _licenseStatus;

    /// <summary>
    /// Text for the green status alert. Nothing is drawn while it is null or empty.
    /// </summary>
    private string? _statusMessage;

    /// <summary>
    /// Editable text form of RelayAllowedHosts. The relay-hosts field edits this string instead of
    /// the array, and SaveAsync splits it back into the array just before validating.
    /// </summary>
    private string _relayAllowedHostsText = string.Empty;

    /// <summary>
    /// Bound to the new-password box and passed to the service on save. It is emptied only after a
    /// successful save, so a failed save keeps what was typed.
    /// </summary>
    private string _newDatabasePassword = string.Empty;

    /// <summary>
    /// Makes restart a two-click action. False shows a single restart button; true shows a warning,
    /// a confirm button and a cancel button.
    /// </summary>
    private bool _confirmRestart;

    /// <summary>
    /// The four ports as loaded or as last saved, handed to SettingsService.Validate beside the
    /// edited settings. It is a set, so two equal ports count once. It is rebuilt after each
    /// successful save, so the next check compares against the saved values.
    /// </summary>
    private HashSet<int> _initialPorts = [];

    /// <summary>
    /// The time zone id the settings were loaded with, so a save can tell whether the admin changed it.
    /// Only a change arms the restart notice, since the field applies on restart and a save that left
    /// it untouched should not nag.
    /// </summary>
    private string _initialTimeZoneId = string.Empty;

    /// <summary>
    /// Warning shown under the status alert. SaveAsync sets it only when the saved time zone id
    /// differs from the one loaded or last saved.
    /// </summary>
    private string? _timeZoneNotice;

    /// <summary>
    /// Pasted plan-file text. It is cleared only after UseLicenseAsync accepts it.
    /// </summary>
    private string _licenseText = string.Empty;

    /// <summary>
    /// Drives the copy button's label. It becomes true after the first successful copy and stays
    /// true for as long as this page instance lives.
    /// </summary>
    private bool _copied;

    // The request-a-plan form: who is asking, how to reach them, how many players, a note.
    private string _requestName = string.Empty;

    /// <summary>
    /// Contact text sent with the plan request. It is trimmed when sent and may be empty.
    /// </summary>
    private string _requestContact = string.Empty;

    /// <summary>
    /// Optional note sent with the request. It is cleared after a request the hub accepts; name and
    /// contact are kept.
    /// </summary>
    private string _requestMessage = string.Empty;

    /// <summary>
    /// Null while the number box is empty. RequestLicenseAsync sends it as 0 in that case.
    /// </summary>
    private int? _requestPlayers;

    /// <summary>
    /// Set while a hub call is running. It is shared by the send and check actions: each returns at
    /// once if it is set, and the buttons render disabled while it is set.
    /// </summary>
    private bool _requestSending;

    /// <summary>
    /// A snapshot of the hub state from DeveloperHub.ReadState. It is re-read after each send or
    /// check, and its Request drives the "last request" line.
    /// </summary>
    private DeveloperHubState _hubState = new();

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        // Decided once per page instance, from the HTTP context at initialisation. It gates the
        // host-only cards, the buttons and the SaveAsync and RestartAsync handlers.
        IsHostComputer = HostComputerRequest.IsFromHostComputer(HttpContextAccessor.HttpContext);
        // The host's own time-zone list. Each entry's Id becomes an option value and can end up
        // stored as TimeZoneId.
        _timeZones = TimeZoneInfo.GetSystemTimeZones();
        _settings = SettingsService.Load();
        // Trimmed here, and again in SaveAsync before the comparison, so surrounding spaces alone
        // never count as a change; " X " and "X" compare equal.
        _initialTimeZoneId = (_settings.TimeZoneId ?? string.Empty).Trim();
        // Joins the array for editing, so ["a.com", "b.com"] shows as "a.com, b.com".
        _relayAllowedHostsText = string.Join(", ", _settings.RelayAllowedHosts);
        // The ports snapshot that Validate receives; see _initialPorts.
        _initialPorts =
        [
            _settings.WebPort,
            _settings.AdminPort,
            _settings.ConnectServerPort,
            _settings.DatabasePort,
        ];

        // Status of the plan file at the path currently in settings.
        _licenseStatus = SettingsService.GetLicenseStatus(_settings.LicenseFilePath);
        _hubState = DeveloperHub.ReadState();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sets the browser tab title to the page's resource name.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, Properties.Resources.HostSettingsPage)));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-center gap-2 mb-3");
        builder.OpenElement(5, "h1");
        builder.AddAttribute(6, "class", "mb-0");
        builder.AddContent(7, Properties.Resources.HostSettingsPage);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(8);
        builder.AddComponentParameter(9, "Text", Properties.Resources.PageHelpTextHostSettings);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(helpBuilder =>
        {
            helpBuilder.OpenElement(11, "p");
            helpBuilder.AddAttribute(12, "class", "mb-1");
            helpBuilder.AddContent(13, Properties.Resources.HostSettingsHelpBody);
            helpBuilder.CloseElement();
            helpBuilder.OpenElement(14, "small");
            helpBuilder.AddContent(15, Properties.Resources.HostSettingsRestartNote);
            helpBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // One list item per message, all in one danger alert.
        if (_errors.Count > 0)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "id", "host-settings-errors");
            builder.AddAttribute(18, "class", "alert alert-danger");
            builder.AddAttribute(19, "role", "alert");
            builder.OpenElement(20, "ul");
            builder.AddAttribute(21, "class", "mb-0");
            foreach (var error in _errors)
            {
                builder.OpenElement(22, "li");
                builder.AddContent(23, error);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(_statusMessage))
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "id", "host-settings-status");
            builder.AddAttribute(26, "class", "alert alert-success");
            builder.AddAttribute(27, "role", "status");
            builder.AddContent(28, _statusMessage);
            builder.CloseElement();
        }

        // Shown only after a save that changed the time zone.
        if (!string.IsNullOrEmpty(_timeZoneNotice))
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "id", "host-settings-timezone-restart-notice");
            builder.AddAttribute(31, "class", "alert alert-warning");
            builder.AddAttribute(32, "role", "status");
            builder.AddContent(33, _timeZoneNotice);
            builder.CloseElement();
        }

        // This restart note is drawn for every caller, unlike the host-only notice below.
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "alert alert-warning py-2");
        builder.AddContent(36, Properties.Resources.HostSettingsRestartNote);
        builder.CloseElement();

        // A caller from another machine sees this warning, and only the licence card follows it.
        if (!IsHostComputer)
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "alert alert-warning");
            builder.AddAttribute(39, "id", "host-settings-host-only");
            builder.AddAttribute(40, "role", "alert");
            builder.AddContent(41, Properties.Resources.HostSettingsHostOnly);
            builder.CloseElement();
        }

        // Stops rendering before the cards if settings were never loaded.
        if (_settings is null)
        {
            return;
        }

        // Each card helper numbers its frames from 0. The region gives each helper its own
        // sequence space, so those numbers do not clash with this method's.
        if (IsHostComputer)
        {
            builder.OpenRegion(42);
            BuildPortsCard(builder, _settings);
            builder.CloseRegion();
            builder.OpenRegion(43);
            BuildBridgeCard(builder, _settings);
            builder.CloseRegion();
            builder.OpenRegion(44);
            BuildDatabaseCard(builder, _settings);
            builder.CloseRegion();
        }

        // Rendered whether or not the request is from the host computer.
        builder.OpenRegion(45);
        BuildLicenseCard(builder, _settings);
        builder.CloseRegion();

        if (IsHostComputer)
        {
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "d-flex gap-2 mb-4");
            builder.OpenElement(48, "button");
            builder.AddAttribute(49, "type", "button");
            builder.AddAttribute(50, "id", "save-host-settings-btn");
            builder.AddAttribute(51, "class", "btn btn-primary");
            // The save button runs SaveAsync, which re-checks IsHostComputer itself.
            builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
            builder.AddAttribute(53, "title", Properties.Resources.PageHelpHintSave);
            builder.AddContent(54, Properties.Resources.HostSettingsSaveButton);
            builder.CloseElement();
            // The first click only flips _confirmRestart, and the re-render swaps in the confirm
            // pair; nothing restarts until the second button.
            if (!_confirmRestart)
            {
                builder.OpenElement(55, "button");
                builder.AddAttribute(56, "type", "button");
                builder.AddAttribute(57, "id", "restart-renvolor-btn");
                builder.AddAttribute(58, "class", "btn btn-danger");
                builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmRestart = true));
                builder.AddAttribute(60, "title", Properties.Resources.PageHelpHintAction);
                builder.AddContent(61, Properties.Resources.HostSettingsRestartButton);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(62, "span");
                builder.AddAttribute(63, "class", "align-self-center text-danger fw-bold");
                builder.AddContent(64, Properties.Resources.HostSettingsRestartConfirm);
                builder.CloseElement();
                builder.OpenElement(65, "button");
                builder.AddAttribute(66, "type", "button");
                builder.AddAttribute(67, "id", "confirm-restart-renvolor-btn");
                builder.AddAttribute(68, "class", "btn btn-danger");
                // Only this button calls RestartAsync.
                builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestartAsync));
                builder.AddAttribute(70, "title", Properties.Resources.PageHelpHintAction);
                builder.AddContent(71, Properties.Resources.HostSettingsRestartButton);
                builder.CloseElement();
                builder.OpenElement(72, "button");
                builder.AddAttribute(73, "type", "button");
                builder.AddAttribute(74, "class", "btn btn-secondary");
                // Cancelling puts back the single restart button.
                builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmRestart = false));
                builder.AddAttribute(76, "title", Properties.Resources.PageHelpHintCancel);
                builder.AddContent(77, "Cancel");
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Picks the Vietnamese text when the current UI culture's language is "vi", whatever the
    /// region, and English for any other language. For example, vi-VN gives vi and fr-FR gives en.
    /// It is evaluated at each call, so the culture in effect while rendering or handling decides.
    /// </summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// The errors a game address keeps its form from being saved with, empty when it may be saved: the
    /// address is blank, public, a DNS name or an IPv4 address, and the lookup timer is off or within
    /// 30 to 86400 seconds.
    /// </summary>
    private static List<string> ValidateGameAddress(HostSettings settings)
    {
        List<string> errors = [];
        // The allowed forms are decided by HostSettingsValidator. SaveAsync trims the address
        // before this runs.
        if (!HostSettingsValidator.IsValidGameAddress(settings.GameAddress))
        {
            errors.Add(L(
                "Game address: leave it empty, or write public, a DNS name or an IPv4 address (no URL, port or IPv6).",
                "Địa chỉ game: để trống, hoặc ghi public, một tên miền hay một địa chỉ IPv4 (không ghi URL, cổng hay IPv6)."));
        }

        // Zero means off and is always accepted.
        if (settings.GameAddressRefreshSeconds != 0)
        {
            int seconds = settings.GameAddressRefreshSeconds;
            // Both bounds are inclusive: 29 and 86401 fail, 30 and 86400 pass, and negative values
            // such as -5 fail.
            if (seconds < 30 || seconds > 86_400)
            {
                errors.Add(L(
                    "Look up again every: 0 (off) or 30 to 86400 seconds.",
                    "Tra lại mỗi: 0 (tắt) hoặc từ 30 đến 86400 giây."));
            }
        }

        // Both errors can be returned together.
        return errors;
    }

    /// <summary>Renders a column with a label and a text box bound to a value.</summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string columnClass, string? id, string label, string title, string? value, Action<string?> setValue)
    {
        // Opening a region with the caller's number lets the inner frames restart at 0. Each call
        // then uses one sequence number in the caller, and several fields can share these fixed
        // inner numbers.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "title", title);
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        // Without an id the attribute is skipped; the gap at 7 does no harm because sequence
        // numbers need only stay in order.
        if (id is not null)
        {
            builder.AddAttribute(7, "id", id);
        }

        builder.AddAttribute(8, "type", "text");
        builder.AddAttribute(9, "class", "form-control");
        // The rendered value comes from the value as passed in, so after an edit the setter's
        // target must be what the next render reads.
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value));
        // The change event calls setValue with the new text, which is how each caller's lambda
        // writes into settings or a page field.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        // Tells the renderer that this event updates "value", so the element's value is kept in
        // step with the bound data during diffing.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Renders a column with a label and a number box bound to a value.</summary>
    private void AddNumberField(RenderTreeBuilder builder, int sequence, string columnClass, string? id, string label, string title, int value, Action<int> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "title", title);
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        if (id is not null)
        {
            builder.AddAttribute(7, "id", id);
        }

        builder.AddAttribute(8, "type", "number");
        builder.AddAttribute(9, "class", "form-control");
        // Formats and parses with the invariant culture, so a number reads the same under any UI
        // culture.
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        // If the typed text does not parse as an int, the binder falls back to the existing value
        // that was passed in, so the setting keeps its old number.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Renders a check box with its label.</summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setValue, string label, string title)
    {
        // Same region scheme as the text and number fields.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-check");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "class", "form-check-input");
        // The checkbox binds through the "checked" attribute; the event and update name below
        // match it.
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        // The label's for points at the checkbox id, so clicking the text toggles the box.
        builder.AddAttribute(10, "for", id);
        builder.AddAttribute(11, "title", title);
        builder.AddContent(12, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Label helper. forId and title are optional, and each is omitted from the markup when null.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string? forId, string? title, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "form-label");
        if (forId is not null)
        {
            builder.AddAttribute(2, "for", forId);
        }

        if (title is not null)
        {
            builder.AddAttribute(3, "title", title);
        }

        builder.AddContent(4, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Draws a muted help line beneath a field.
    /// </summary>
    private static void AddFormText(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-text");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Ports card. Every field writes straight into settings on change, and nothing is stored until
    /// SaveAsync succeeds.
    /// </summary>
    private void BuildPortsCard(RenderTreeBuilder builder, HostSettings settings)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header fw-bold");
        builder.AddContent(4, Properties.Resources.HostSettingsPortsSection);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body row g-3");
        AddNumberField(builder, 7, "col-md-3", "web-port", "Web port", "HTTP port for the web game bridge (default 8080)", settings.WebPort, value => settings.WebPort = value);
        AddNumberField(builder, 8, "col-md-3", "admin-port", "Admin port", "Loopback HTTP port for the admin panel (default 8095)", settings.AdminPort, value => settings.AdminPort = value);
        AddNumberField(builder, 9, "col-md-3", "connect-port", "Connect server port", "TCP port for the Connect Server (default 44406)", settings.ConnectServerPort, value => settings.ConnectServerPort = value);
        AddNumberField(builder, 10, "col-md-3", "db-port", "Database port", "PostgreSQL port on 127.0.0.1 (default 55432)", settings.DatabasePort, value => settings.DatabasePort = value);
        AddTextField(builder, 11, "col-md-6", "public-address", "Public address", "Public domain or IP players use to reach the web game", settings.PublicAddress, value => settings.PublicAddress = value!);
        AddTextField(builder, 12, "col-md-6", "open-browser-url", "Open browser URL", "URL opened automatically when RENVOLOR starts", settings.OpenBrowserUrl, value => settings.OpenBrowserUrl = value!);

        // The game address is built by hand instead of with AddTextField, so it can carry a
        // placeholder and a help line.
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-md-6");
        AddLabel(
            builder,
            15,
            "game-address",
            L(
                "The address game clients from the internet are told. Empty: this computer (players are told the address they used). public: asks a public IP service. Or a DNS name or an IPv4 address.",
                "Địa chỉ báo cho máy chơi game từ internet. Để trống: máy này (người chơi được báo địa chỉ họ đã dùng). public: hỏi một dịch vụ IP công khai. Hoặc một tên miền hay một địa chỉ IPv4."),
            L("Game address (behind a router or cloud NAT)", "Địa chỉ game (sau router hoặc NAT của cloud)"));
        builder.OpenElement(16, "input");
        builder.AddAttribute(17, "id", "game-address");
        builder.AddAttribute(18, "type", "text");
        builder.AddAttribute(19, "class", "form-control");
        builder.AddAttribute(20, "placeholder", L("empty = this computer", "trống = máy này"));
        builder.AddAttribute(21, "value", BindConverter.FormatValue(settings.GameAddress));
        // Edits land untrimmed; SaveAsync trims before validating.
        builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => settings.GameAddress = value!, settings.GameAddress));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        AddFormText(
            builder,
            23,
            L(
                "Leave it empty when the public IP is on this computer's network card. Behind a router or cloud NAT: your DNS name, your public IPv4, or public. No URL, port or IPv6.",
                "Để trống khi IP công khai nằm trên card mạng của máy này. Sau router hoặc NAT của cloud: tên miền, IPv4 công khai của bạn, hoặc public. Không ghi URL, cổng hay IPv6."));
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-md-3");
        AddLabel(
            builder,
            26,
            "game-address-refresh",
            L(
                "How often a DNS name or public is looked up again, in seconds: 0 (off) or 30 to 86400. A fixed IPv4 is never looked up.",
                "Bao lâu tra lại tên miền hoặc public một lần, tính bằng giây: 0 (tắt) hoặc từ 30 đến 86400. Một IPv4 cố định thì không tra lại."),
            L("Look up again every (s)", "Tra lại mỗi (giây)"));
        builder.OpenElement(27, "input");
        builder.AddAttribute(28, "id", "game-address-refresh");
        builder.AddAttribute(29, "type", "number");
        // min and max are only browser hints. A value of 1 to 29 still passes the browser and is
        // then refused by ValidateGameAddress on save.
        builder.AddAttribute(30, "min", "0");
        builder.AddAttribute(31, "max", "86400");
        builder.AddAttribute(32, "class", "form-control");
        builder.AddAttribute(33, "value", BindConverter.FormatValue(settings.GameAddressRefreshSeconds, CultureInfo.InvariantCulture));
        // Same fallback as AddNumberField: text that does not parse keeps the current seconds.
        builder.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => settings.GameAddressRefreshSeconds = value, settings.GameAddressRefreshSeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        AddFormText(builder, 35, L("0 = off; 30 to 86400. Default 300.", "0 = tắt; từ 30 đến 86400. Mặc định 300."));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Bridge card: web bridge paths and flags, launcher and seasons switches, and the host time
    /// zone, all bound into settings.
    /// </summary>
    private void BuildBridgeCard(RenderTreeBuilder builder, HostSettings settings)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header fw-bold");
        builder.AddContent(4, Properties.Resources.HostSettingsBridgeSection);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body row g-3");
        AddTextField(builder, 7, "col-md-6", "web-urls", "Web URLs", "Listening URLs for the web bridge (e.g. http://0.0.0.0:8080)", settings.WebUrls, value => settings.WebUrls = value!);
        // This field edits _relayAllowedHostsText instead of settings. SaveAsync splits it by
        // commas into RelayAllowedHosts.
        AddTextField(builder, 8, "col-md-6", "relay-hosts", "Relay allowed hosts", "Comma-separated hosts the WebSocket relay may connect to", _relayAllowedHostsText, value => _relayAllowedHostsText = value!);
        AddTextField(builder, 9, "col-md-4", null, "WebRoot", "Path to web client static files", settings.WebRoot, value => settings.WebRoot = value!);
        AddTextField(builder, 10, "col-md-4", null, "DataPath", "Path to game Data folder", settings.DataPath, value => settings.DataPath = value!);
        AddTextField(builder, 11, "col-md-4", null, "VendorPath", "Path to vendor libraries", settings.VendorPath, value => settings.VendorPath = value!);
        AddNumberField(builder, 12, "col-md-3", null, "Relay timeout (s)", "TCP connect timeout in seconds (1-120)", settings.RelayConnectTimeoutSeconds, value => settings.RelayConnectTimeoutSeconds = value);

        // Built by hand so the hint appears as a title on both the label and the input.
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-md-3");
        AddLabel(builder, 15, "connection-idle-timeout", Properties.Resources.HostSettingsConnectionIdleTimeoutHint, Properties.Resources.HostSettingsConnectionIdleTimeout);
        builder.OpenElement(16, "input");
        builder.AddAttribute(17, "id", "connection-idle-timeout");
        builder.AddAttribute(18, "type", "number");
        builder.AddAttribute(19, "class", "form-control");
        builder.AddAttribute(20, "title", Properties.Resources.HostSettingsConnectionIdleTimeoutHint);
        builder.AddAttribute(21, "value", BindConverter.FormatValue(settings.ConnectionIdleTimeoutSeconds, CultureInfo.InvariantCulture));
        builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => settings.ConnectionIdleTimeoutSeconds = value, settings.ConnectionIdleTimeoutSeconds, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-md-3 d-flex align-items-end");
        AddCheckBox(builder, 25, "relay-loopback", settings.RelayAllowLoopback, value => settings.RelayAllowLoopback = value, "Relay allow loopback", "Allow relay connections to 127.0.0.1 / ::1");
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-md-3 d-flex align-items-end");
        AddCheckBox(builder, 28, "launcher-enabled", settings.LauncherEnabled, value => settings.LauncherEnabled = value, "Launcher enabled", "Start PostgreSQL and game server from the web bridge");
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "col-md-3 d-flex align-items-end");
        // The Season 9 and arena checkboxes share one column with the seasons link. The link's
        // relative href points at the seasons page.
        AddCheckBox(
            builder,
            31,
            "season-nine-enabled",
            settings.SeasonNineEnabled,
            value => settings.SeasonNineEnabled = value,
            Properties.Resources.SeasonNineButton,
            "The launcher also starts a Season 9 server (its own database, connect server port +100, admin panel on the next port; accounts and coins shared). Restart RENVOLOR after changing it.");
        AddCheckBox(builder, 32, "arena-enabled", settings.ArenaEnabled, value => settings.ArenaEnabled = value, Properties.Resources.ArenaButton, Properties.Resources.ArenaEnabledHint);
        builder.OpenElement(33, "a");
        builder.AddAttribute(34, "class", "btn btn-sm btn-outline-secondary mt-1");
        builder.AddAttribute(35, "id", "host-seasons-link");
        builder.AddAttribute(36, "href", "seasons");
        builder.AddContent(37, Properties.Resources.SeasonsManageLink);
        builder.CloseElement();
        builder.CloseElement();

        AddTextField(builder, 38, "col-md-3", null, "PostgresPath", "PostgreSQL bin directory", settings.PostgresPath, value => settings.PostgresPath = value!);
        AddTextField(builder, 39, "col-md-4", null, "SavePath", "Save directory containing renvolor-settings.json and database", settings.SavePath, value => settings.SavePath = value!);
        AddTextField(builder, 40, "col-md-4", null, "ServerPath", "Game server directory", settings.ServerPath, value => settings.ServerPath = value!);
        AddTextField(builder, 41, "col-md-4", null, "ServerProgram", "Game server executable name", settings.ServerProgram, value => settings.ServerProgram = value!);

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "col-md-6");
        AddLabel(builder, 44, "host-settings-timezone", null, L("Host timezone", "Múi giờ máy chủ"));
        // A select bound to TimeZoneId. Its options are one blank default option followed by the
        // host's zones.
        builder.OpenElement(45, "select");
        builder.AddAttribute(46, "id", "host-settings-timezone");
        builder.AddAttribute(47, "class", "form-select");
        builder.AddAttribute(48, "value", BindConverter.FormatValue(settings.TimeZoneId));
        builder.AddAttribute(49, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => settings.TimeZoneId = value!, settings.TimeZoneId));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(50, "option");
        // A bare value attribute gives this option an empty value, so picking it stores an empty
        // TimeZoneId.
        builder.AddAttribute(51, "value");
        builder.AddContent(52, L("Sydney default (Australia/Sydney)", "Mặc định (Sydney — Australia/Sydney)"));
        builder.CloseElement();
        // One option per system zone: its Id is the stored value and its DisplayName is the
        // visible text.
        foreach (var timeZone in _timeZones)
        {
            builder.OpenElement(53, "option");
            builder.AddAttribute(54, "value", timeZone.Id);
            builder.AddContent(55, timeZone.DisplayName);
            builder.CloseElement();
        }

        builder.CloseElement();
        AddFormText(
            builder,
            56,
            L(
                "Used for events, daily claims, timetable, and web timers. Restart game servers after changing.",
                "Dùng cho lịch sự kiện, nhận thưởng ngày, bảng lịch và giờ web. Hãy khởi động lại các máy chủ game sau khi đổi."));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Database card: host, name and user bind into settings. The password is never read into the
    /// page; only a replacement is collected.
    /// </summary>
    private void BuildDatabaseCard(RenderTreeBuilder builder, HostSettings settings)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header fw-bold");
        builder.AddContent(4, Properties.Resources.HostSettingsDatabaseSection);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body row g-3");
        AddTextField(builder, 7, "col-md-4", "db-host", "Database host", "PostgreSQL hostname or IP", settings.DatabaseHost, value => settings.DatabaseHost = value!);
        AddTextField(builder, 8, "col-md-4", "db-name", "Database name", "PostgreSQL database name", settings.DatabaseName, value => settings.DatabaseName = value!);
        AddTextField(builder, 9, "col-md-4", "db-user", "Database user", "PostgreSQL username", settings.DatabaseUser, value => settings.DatabaseUser = value!);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-md-6");
        AddLabel(builder, 12, null, "Current password is never displayed", "Current database password");
        builder.OpenElement(13, "input");
        builder.AddAttribute(14, "id", "db-password-masked");
        builder.AddAttribute(15, "type", "text");
        builder.AddAttribute(16, "class", "form-control");
        // A fixed mask; no real password value is put into this page.
        builder.AddAttribute(17, "value", "••••••••");
        builder.AddAttribute(18, "readonly", true);
        builder.CloseElement();
        AddFormText(builder, 19, Properties.Resources.HostSettingsPasswordMasked);
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-md-6");
        AddLabel(builder, 22, null, "Leave blank to keep current password", "New database password");
        builder.OpenElement(23, "input");
        builder.AddAttribute(24, "id", "db-password-new");
        builder.AddAttribute(25, "type", "password");
        builder.AddAttribute(26, "class", "form-control");
        // new-password asks browsers not to fill in a saved password here.
        builder.AddAttribute(27, "autocomplete", "new-password");
        builder.AddAttribute(28, "value", BindConverter.FormatValue(_newDatabasePassword));
        // Writes to _newDatabasePassword, not to settings; SaveAsync passes it to the service
        // separately.
        builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => _newDatabasePassword = value!, _newDatabasePassword));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Licence card, rendered for every caller: current status, upload, paste, hub request and the
    /// file path.
    /// </summary>
    private void BuildLicenseCard(RenderTreeBuilder builder, HostSettings settings)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "license-card");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-header fw-bold");
        builder.AddContent(5, Properties.Resources.HostSettingsLicenseSection);
        builder.CloseElement();
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body row g-3");
        // The status block appears only once a status exists.
        if (_licenseStatus is { } status)
        {
            builder.OpenRegion(8);
            BuildLicenseStatus(builder, status);
            builder.CloseRegion();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-md-6");
        AddLabel(builder, 11, "license-upload", null, L("Upload a plan file (.renvolor)", "Tải tệp gói lên (.renvolor)"));
        // The browser file picker. The accept filter only narrows what the dialog offers.
        builder.OpenComponent<InputFile>(12);
        builder.AddComponentParameter(13, "id", "license-upload");
        builder.AddComponentParameter(14, "class", "form-control");
        builder.AddComponentParameter(15, "accept", ".renvolor");
        // Choosing a file runs OnLicenseUploadAsync at once; there is no separate confirm step.
        builder.AddComponentParameter(16, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnLicenseUploadAsync));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-md-6");
        AddLabel(builder, 19, "license-text", null, L("…or paste its content", "…hoặc dán nội dung file"));
        builder.OpenElement(20, "textarea");
        builder.AddAttribute(21, "id", "license-text");
        builder.AddAttribute(22, "class", "form-control");
        builder.AddAttribute(23, "rows", "2");
        // The placeholder shows the expected shape: a JSON object with payload and signature.
        builder.AddAttribute(24, "placeholder", "{\"payload\": \"...\", \"signature\": \"...\"}");
        builder.AddAttribute(25, "value", BindConverter.FormatValue(_licenseText));
        builder.AddAttribute(26, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => _licenseText = value!, _licenseText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(27, "button");
        builder.AddAttribute(28, "type", "button");
        builder.AddAttribute(29, "class", "btn btn-sm btn-primary mt-2");
        builder.AddAttribute(30, "id", "license-paste-save");
        builder.AddAttribute(31, "title", L("Checks the pasted plan file and uses it at once if it is good", "Kiểm tra tệp gói vừa dán và dùng ngay nếu hợp lệ"));
        // Runs the pasted text through the same check-save-apply path as an upload.
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveLicenseTextAsync));
        builder.AddContent(33, L("Check and use this plan", "Kiểm tra và dùng gói này"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col-12");
        builder.OpenElement(36, "small");
        builder.AddAttribute(37, "class", "text-muted");
        builder.AddContent(
            38,
            L(
                "A plan file is checked before it is saved; a good one is used at once (no restart). It is kept in the RENVOLOR folder, so the server works offline.",
                "Tệp gói được kiểm tra trước khi lưu; tệp đúng được dùng ngay (không cần khởi động lại). Tệp được giữ trong thư mục RENVOLOR, nên server vẫn chạy offline."));
        builder.CloseElement();
        builder.CloseElement();

        // The request form has its own region so its frames number from 0.
        builder.OpenRegion(39);
        BuildLicenseRequest(builder);
        builder.CloseRegion();

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-md-6");
        AddLabel(builder, 42, "license-path", L("Where the plan file is kept", "Nơi giữ tệp gói"), L("Plan file path (advanced)", "Đường dẫn tệp gói (nâng cao)"));
        builder.OpenElement(43, "input");
        builder.AddAttribute(44, "id", "license-path");
        builder.AddAttribute(45, "type", "text");
        builder.AddAttribute(46, "class", "form-control");
        builder.AddAttribute(47, "value", BindConverter.FormatValue(settings.LicenseFilePath));
        // Edits settings.LicenseFilePath directly. UseLicenseAsync reads this field when it saves,
        // so an edited path is used for uploads at once, while the settings file keeps the old
        // path until the next successful save.
        builder.AddAttribute(48, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => settings.LicenseFilePath = value!, settings.LicenseFilePath));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the paid plan with licensee, player limit and optional end date, or the free limit
    /// with the reason a present file is not used, followed by the machine id and its copy button.
    /// </summary>
    private void BuildLicenseStatus(RenderTreeBuilder builder, LicenseStatusInfo status)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12");
        builder.AddAttribute(2, "id", "license-status");
        if (status.IsValid)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "alert alert-success mb-2");
            builder.AddAttribute(5, "role", "status");
            builder.AddContent(6, L(
                $"Current plan: Paid ({status.Licensee}): up to {status.MaximumPlayers} players at once",
                $"Gói hiện tại: Trả phí ({status.Licensee}): tối đa {status.MaximumPlayers} người chơi cùng lúc"));
            // Appends the end date as yyyy-MM-dd, or ends the sentence with a full stop when the
            // plan has no expiry.
            builder.AddContent(7, status.Expires is { } expires
                ? L($", plan ends on {expires:yyyy-MM-dd}.", $", gói kết thúc ngày {expires:yyyy-MM-dd}.")
                : ".");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "alert alert-secondary mb-2");
            builder.AddAttribute(10, "role", "status");
            builder.AddContent(11, L(
                $"Current plan: Free: up to {status.MaximumPlayers} players at once.",
                $"Gói hiện tại: Miễn phí: tối đa {status.MaximumPlayers} người chơi cùng lúc."));
            // The bracketed reason appears only when a file exists but is not valid; with no file,
            // only the free line is shown.
            if (status.Exists)
            {
                // ServerPlanText.Problem supplies the reason in both languages, and L picks one.
                var (english, vietnamese) = ServerPlanText.Problem(status);
                builder.OpenElement(12, "small");
                builder.AddAttribute(13, "class", "text-muted");
                builder.AddContent(14, "(");
                builder.AddContent(15, L(english, vietnamese));
                builder.AddContent(16, ")");
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex flex-wrap gap-2 align-items-center");
        builder.OpenElement(19, "span");
        builder.AddContent(20, L(
            "This computer's id (the RENVOLOR developer needs it for a plan tied to this computer):",
            "Mã máy này (nhà phát triển RENVOLOR cần mã này cho gói gắn với máy này):"));
        builder.CloseElement();
        builder.OpenElement(21, "code");
        builder.AddAttribute(22, "id", "machine-id");
        // The machine id that CopyMachineIdAsync puts on the clipboard.
        builder.AddContent(23, status.MachineId);
        builder.CloseElement();
        builder.OpenElement(24, "button");
        builder.AddAttribute(25, "type", "button");
        builder.AddAttribute(26, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(27, "id", "copy-machine-id");
        builder.AddAttribute(28, "title", L("Copies this computer's id", "Chép mã máy này"));
        builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyMachineIdAsync));
        // Reads "Copied" from the first successful copy on; see _copied.
        builder.AddContent(30, _copied ? L("Copied", "Đã copy") : L("Copy", "Copy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Collapsible request form. It shows the last request's time and status when the hub state has
    /// one, then the name, contact, players and note inputs.
    /// </summary>
    private void BuildLicenseRequest(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12");
        builder.OpenElement(2, "details");
        builder.AddAttribute(3, "id", "license-request");
        builder.AddAttribute(4, "class", "border rounded p-2");
        builder.OpenElement(5, "summary");
        builder.AddAttribute(6, "class", "fw-semibold");
        builder.AddContent(7, L("Ask the RENVOLOR developer for a plan", "Xin gói từ nhà phát triển RENVOLOR"));
        builder.CloseElement();

        // Shown only when the hub state holds a previous request.
        if (_hubState.Request is { } request)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-wrap gap-2 align-items-center mt-2");
            builder.AddAttribute(10, "id", "license-request-status");
            builder.OpenElement(11, "span");
            // SentUtc is converted with HostSettings.ConvertFromUtc before formatting as
            // yyyy-MM-dd HH:mm.
            builder.AddContent(12, L(
                $"Last request: {HostSettings.ConvertFromUtc(request.SentUtc):yyyy-MM-dd HH:mm}, {request.Status}.",
                $"Yêu cầu gần nhất: {HostSettings.ConvertFromUtc(request.SentUtc):yyyy-MM-dd HH:mm}, {request.Status}."));
            builder.CloseElement();
            // The check button appears only while the last request's status is exactly "open".
            if (request.Status == "open")
            {
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "type", "button");
                builder.AddAttribute(15, "id", "license-request-check");
                builder.AddAttribute(16, "class", "btn btn-sm btn-outline-secondary");
                // Disabled while any hub call is running, matching the guard in the handlers.
                builder.AddAttribute(17, "disabled", _requestSending);
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckRequestAsync));
                builder.AddContent(19, L("Check now", "Kiểm tra ngay"));
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row g-2 mt-1");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col-md-4");
        builder.OpenElement(24, "input");
        builder.AddAttribute(25, "id", "license-request-name");
        builder.AddAttribute(26, "class", "form-control");
        builder.AddAttribute(27, "placeholder", L("Your name or server name", "Tên bạn hoặc tên server"));
        builder.AddAttribute(28, "value", BindConverter.FormatValue(_requestName));
        // The name is the only field RequestLicenseAsync insists on.
        builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => _requestName = value!, _requestName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "col-md-4");
        builder.OpenElement(32, "input");
        builder.AddAttribute(33, "id", "license-request-contact");
        builder.AddAttribute(34, "class", "form-control");
        builder.AddAttribute(35, "placeholder", L("How to reach you (Zalo, Facebook, e-mail)", "Cách liên lạc (Zalo, Facebook, email)"));
        builder.AddAttribute(36, "value", BindConverter.FormatValue(_requestContact));
        builder.AddAttribute(37, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => _requestContact = value!, _requestContact));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "col-md-4");
        builder.OpenElement(40, "input");
        builder.AddAttribute(41, "id", "license-request-players");
        builder.AddAttribute(42, "type", "number");
        builder.AddAttribute(43, "min", "1");
        builder.AddAttribute(44, "class", "form-control");
        builder.AddAttribute(45, "placeholder", L("Players at once", "Số người chơi cùng lúc"));
        builder.AddAttribute(46, "value", BindConverter.FormatValue(_requestPlayers, CultureInfo.InvariantCulture));
        // Binds a nullable int, so an empty box leaves _requestPlayers null.
        builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _requestPlayers = value, _requestPlayers, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "col-12");
        builder.OpenElement(50, "textarea");
        builder.AddAttribute(51, "id", "license-request-message");
        builder.AddAttribute(52, "class", "form-control");
        builder.AddAttribute(53, "rows", "2");
        builder.AddAttribute(54, "placeholder", L("A note (optional)", "Ghi chú (không bắt buộc)"));
        builder.AddAttribute(55, "value", BindConverter.FormatValue(_requestMessage));
        builder.AddAttribute(56, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => _requestMessage = value!, _requestMessage));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "col-12 d-flex gap-2 align-items-center");
        builder.OpenElement(59, "button");
        builder.AddAttribute(60, "type", "button");
        builder.AddAttribute(61, "id", "license-request-send");
        builder.AddAttribute(62, "title", L("Sends the plan request to the RENVOLOR developer", "Gửi yêu cầu gói tới nhà phát triển RENVOLOR"));
        builder.AddAttribute(63, "class", "btn btn-sm btn-outline-primary");
        // Disabled while a send or check is in flight.
        builder.AddAttribute(64, "disabled", _requestSending);
        builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RequestLicenseAsync));
        builder.AddContent(66, L("Send the request", "Gửi yêu cầu"));
        builder.CloseElement();
        builder.OpenElement(67, "small");
        builder.AddAttribute(68, "class", "text-muted");
        builder.AddContent(69, L(
            "It carries this computer's id and the RENVOLOR version. The plan the developer issues comes here by itself (checked every hour).",
            "Yêu cầu gửi kèm mã máy này và phiên bản RENVOLOR. Gói nhà phát triển cấp sẽ tự về đây (kiểm tra mỗi giờ)."));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Saves the edited settings. It trims fields, splits the relay hosts, checks the game address,
    /// then runs the service's validation against the port snapshot, and only then writes; any
    /// failure leaves errors and writes nothing.
    /// </summary>
    private async Task SaveAsync()
    {
        // Repeats the host check in the handler, so the save is refused for other callers even
        // though the button is not drawn for them.
        if (!IsHostComputer || _settings is null)
        {
            return;
        }

        // Clears the previous outcome so only this attempt's messages show.
        _errors.Clear();
        _statusMessage = null;
        _timeZoneNotice = null;
        _settings.TimeZoneId = (_settings.TimeZoneId ?? string.Empty).Trim();
        // Splits by commas, dropping blanks and spaces. For example, " a.com , , b.com" gives
        // ["a.com", "b.com"], and an empty text gives an empty array.
        _settings.RelayAllowedHosts = _relayAllowedHostsText.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        _settings.GameAddress = (_settings.GameAddress ?? string.Empty).Trim();
        // The address check runs first and returns early, so while the address is wrong the
        // service's own errors are not shown.
        var addressErrors = ValidateGameAddress(_settings);
        if (addressErrors.Count > 0)
        {
            _errors.AddRange(addressErrors);
            return;
        }

        // Service-side validation gets the edited settings and the ports as loaded or last saved.
        var errors = SettingsService.Validate(_settings, _initialPorts);
        if (errors.Count > 0)
        {
            _errors.AddRange(errors);
            return;
        }

        try
        {
            // Taken before the await, so the comparison below uses exactly the id that was
            // written.
            var savedTimeZoneId = _settings.TimeZoneId;
            await SettingsService.SaveAsync(_settings, _newDatabasePassword);
            // Cleared only after the write succeeds.
            _newDatabasePassword = string.Empty;
            // The saved ports become the baseline for the next validation.
            _initialPorts =
            [
                _settings.WebPort,
                _settings.AdminPort,
                _settings.ConnectServerPort,
                _settings.DatabasePort,
            ];
            // Recheck the plan file: its path may have changed.
            _licenseStatus = SettingsService.GetLicenseStatus(_settings.LicenseFilePath);
            _statusMessage = Properties.Resources.HostSettingsSaved;

            // Ordinal comparison against the previous id. Saving "B" after loading "A" raises the
            // notice and makes "B" the baseline, so saving "B" again stays quiet.
            if (!string.Equals(_initialTimeZoneId, savedTimeZoneId, StringComparison.Ordinal))
            {
                _initialTimeZoneId = savedTimeZoneId;
                _timeZoneNotice = L(
                    "Timezone saved. Restart the game servers for schedule changes to take effect.",
                    "Đã lưu múi giờ. Hãy khởi động lại các máy chủ game để áp dụng lịch mới.");
            }
        }
        catch (Exception ex)
        {
            // Any failure in the write or the steps after it is reported as its message. The
            // snapshots are left as they were and the typed password is kept.
            _errors.Add(ex.Message);
        }
    }

    /// <summary>
    /// Reads the chosen file into memory and hands the bytes to UseLicenseAsync. Read errors, such
    /// as an oversized file, end up as error messages.
    /// </summary>
    private async Task OnLicenseUploadAsync(InputFileChangeEventArgs e)
    {
        // Without loaded settings there is no path to save the plan to.
        if (_settings is null)
        {
            return;
        }

        try
        {
            // The limit is 64 KiB, that is 65536 bytes. OpenReadStream refuses to read past it,
            // and that exception lands in the catch below.
            const long maxFileSize = 1024L * 64L;
            using var stream = new MemoryStream();
            // Copies the whole upload into memory before checking it.
            await e.File.OpenReadStream(maxFileSize).CopyToAsync(stream);
            await UseLicenseAsync(stream.ToArray());
        }
        catch (Exception ex)
        {
            _errors.Add(ex.Message);
        }
    }

    private async Task SaveLicenseTextAsync()
    {
        // Empty or whitespace-only text is ignored without a message.
        if (_settings is null || string.IsNullOrWhiteSpace(_licenseText))
        {
            return;
        }

        // The pasted text is trimmed and encoded as UTF-8 before checking.
        await UseLicenseAsync(Encoding.UTF8.GetBytes(_licenseText.Trim()));
        // UseLicenseAsync clears _errors before it starts, so an empty list here means this plan
        // was taken; only then is the textarea emptied.
        if (_errors.Count == 0)
        {
            _licenseText = string.Empty;
        }
    }

    /// <summary>
    /// Checks a plan file's bytes and, when they are good, keeps them in the RENVOLOR folder and goes on
    /// limiting the server to them: no restart, no separate save button. A bad one is refused with the
    /// reason, and the plan already in use stays.
    /// </summary>
    private async Task UseLicenseAsync(byte[] content)
    {
        // Starts each attempt with no errors and no status, which SaveLicenseTextAsync relies on.
        _errors.Clear();
        _statusMessage = null;
        // The content is checked before anything is written.
        var checkedFile = SettingsService.CheckLicense(content);
        // A refused file returns here; the saved file and the plan in use stay as they were.
        if (!checkedFile.IsValid)
        {
            var (english, vietnamese) = ServerPlanText.Problem(checkedFile);
            _errors.Add(L(
                $"This plan file can't be used: {english} Nothing was changed.",
                $"Không dùng được tệp gói này: {vietnamese} Chưa thay đổi gì."));
            return;
        }

        try
        {
            // Writes the bytes to the current LicenseFilePath, then applies the plan from that
            // same path; the status below comes from that apply.
            await SettingsService.SaveLicenseFileAsync(_settings!.LicenseFilePath, content);
            _licenseStatus = SettingsService.ApplyLicense(_settings.LicenseFilePath);
            // The confirmation reports the player limit from the freshly applied status.
            _statusMessage = L(
                $"Plan saved and in use: up to {_licenseStatus.MaximumPlayers} players at once.",
                $"Đã lưu và đang dùng gói: tối đa {_licenseStatus.MaximumPlayers} người chơi cùng lúc.");
        }
        catch (Exception ex)
        {
            // A save or apply failure is shown as its message.
            _errors.Add(ex.Message);
        }
    }

    /// <summary>
    /// Sends the request form to the developer's hub and reports the hub's answer in both
    /// languages.
    /// </summary>
    private async Task RequestLicenseAsync()
    {
        // Refuses a second send while any hub call is running.
        if (_requestSending)
        {
            return;
        }

        _errors.Clear();
        _statusMessage = null;
        // Only the name is required; contact, players and note may be empty.
        if (string.IsNullOrWhiteSpace(_requestName))
        {
            _errors.Add(L("Write your name or your server's name.", "Hãy ghi tên bạn hoặc tên server."));
            return;
        }

        // Set before the await so repeated clicks are dropped. The finally clears it even if the
        // call throws.
        _requestSending = true;
        try
        {
            // An empty player count is sent as 0.
            var (ok, english, vietnamese) = await DeveloperHub.RequestLicenceAsync(
                _requestName.Trim(),
                _requestContact.Trim(),
                _requestPlayers ?? 0,
                _requestMessage.Trim());
            // On success the note is cleared; name and contact stay for a later request.
            if (ok)
            {
                _statusMessage = L(english, vietnamese);
                _requestMessage = string.Empty;
            }
            else
            {
                _errors.Add(L(english, vietnamese));
            }

            // Re-reads the hub state so the "last request" line reflects this send.
            _hubState = DeveloperHub.ReadState();
        }
        finally
        {
            _requestSending = false;
        }
    }

    /// <summary>
    /// Asks the developer's hub whether the plan for this computer is ready, and takes it if so. RENVOLOR
    /// also asks on its own every hour; this is for when the developer says it is ready and the admin
    /// does not want to wait.
    /// </summary>
    private async Task CheckRequestAsync()
    {
        // Shares the in-flight guard with sending a request.
        if (_requestSending)
        {
            return;
        }

        _errors.Clear();
        _statusMessage = null;
        _requestSending = true;
        try
        {
            // Returns the hub's status text and, when issued, the plan content.
            var (status, licence) = await DeveloperHub.FetchLicenceAsync();
            // A plan is used only when the status is "issued" and content came back.
            if (status == "issued" && licence is not null)
            {
                // UseLicenseAsync clears the messages again, so its own outcome replaces anything
                // set here.
                await UseLicenseAsync(Encoding.UTF8.GetBytes(licence));    // saves it and uses it at once
            }
            else
            {
                // Maps "declined" and "open" to their messages; any other status, including null,
                // is reported as the hub not being reachable now.
                _statusMessage = status switch
                {
                    "declined" => L(
                        "The RENVOLOR developer declined the request.",
                        "Nhà phát triển RENVOLOR đã từ chối yêu cầu."),
                    "open" => L(
                        "Not issued yet; it comes here by itself once it is.",
                        "Chưa được cấp; khi cấp xong gói sẽ tự về đây."),
                    _ => L(
                        "The hub couldn't be asked now; try later.",
                        "Chưa hỏi được hub lúc này; hãy thử lại sau."),
                };
            }

            // Refreshes the hub state whatever the outcome.
            _hubState = DeveloperHub.ReadState();
        }
        finally
        {
            _requestSending = false;
        }
    }

    /// <summary>
    /// Puts this computer's identifier on the clipboard, so it can be passed to the RENVOLOR developer for a
    /// plan tied to this computer. Writing the clipboard is a request to the browser, not to the server,
    /// so this page is the only place that can do it; where the clipboard is refused the copy simply
    /// does not happen and the text is still on screen to read.
    /// </summary>
    private async Task CopyMachineIdAsync()
    {
        // Without a status there is no machine id to copy.
        if (_licenseStatus is null)
        {
            return;
        }

        try
        {
            // Calls the browser's navigator.clipboard.writeText with the machine id.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", _licenseStatus.MachineId);
            // Set only after the browser accepted the write.
            _copied = true;
        }
        catch (JSException)
        {
            // No clipboard here: the identifier is still on the page to read out, so nothing is lost
            // and nothing is shown as a failure.
        }
    }

    /// <summary>
    /// Asks the restart service to restart RENVOLOR. This is only possible from the host computer.
    /// </summary>
    private async Task RestartAsync()
    {
        // Repeats the host check in the handler for callers on other machines.
        if (!IsHostComputer)
        {
            return;
        }

        // Returns the buttons to the single restart state whatever happens next.
        _confirmRestart = false;
        _errors.Clear();
        // When the restart service does not support restarting, an error is shown and no request
        // is made.
        if (!RestartService.IsSupported)
        {
            _errors.Add(Properties.Resources.HostSettingsRestartUnsupported);
            return;
        }

        // Set before the await, so the message can show while the restart request is in progress.
        _statusMessage = Properties.Resources.HostSettingsRestarting;
        // The request is made without a cancellation token, so leaving the page does not cancel
        // it.
        await RestartService.RequestRestartAsync(CancellationToken.None);
    }
}
