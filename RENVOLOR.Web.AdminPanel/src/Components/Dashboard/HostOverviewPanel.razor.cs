/*
 * Renders the host section of the admin Overview from data loaded once when the component starts.
 * OnInitializedAsync resolves three services from the container and reads the website plug-in
 * settings for the admin path. It then asks HostOverviewService for the overview and for the
 * newest-version result without forcing a refresh, and stores both in fields that BuildRenderTree
 * reads on every render. If a service is missing the panel renders nothing; until the overview
 * arrives it shows a loading line, and after that six cards: status, addresses, plan, version,
 * backup and problems. One CancellationTokenSource, cancelled in Dispose, stops both the start-up
 * loads and the Check now request.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic.PlugIns;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// "Whole host" section of the Overview: which parts of this computer are up
/// and how to reach the server from every side — players, Control, the admin
/// panel on its own port and at the website address, where signing in from
/// elsewhere also needs the 6-digit code. Read-only; no player data is shown by design.
/// </summary>
[Authorize]
public class HostOverviewPanel : ComponentBase, IDisposable
{
    /// <summary>
    /// Shared by OnInitializedAsync and CheckNowAsync; cancelling it in Dispose ends any awaited
    /// load that is still running once the component leaves the page.
    /// </summary>
    private readonly CancellationTokenSource _closing = new();
    /// <summary>
    /// Set once by Dispose so that a second Dispose call, or a late lifecycle call, returns early
    /// instead of touching the disposed token source.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Stays null until LoadAsync completes, and BuildRenderTree shows the loading line while it is
    /// null; if the load was cancelled it stays null for good.
    /// </summary>
    private HostOverview? _overview;
    /// <summary>
    /// Replaced both by the start-up load and by each Check now click; the version card treats
    /// null, or a result whose Known is false, as "not known".
    /// </summary>
    private HostLatestVersion? _latest;
    /// <summary>
    /// True only while a forced check is awaited, so the Check now button renders as disabled and a
    /// second click cannot start another request meanwhile.
    /// </summary>
    private bool _checking;
    /// <summary>
    /// Assigned only after all three services resolved and the token was read; CheckNowAsync relies
    /// on it being non-null, which holds because its button is only rendered when Available is
    /// true.
    /// </summary>
    private HostOverviewService? _service;

    [Inject] private IServiceProvider Services { get; set; } = default!;

    /// <summary>
    /// False when OnInitializedAsync returned before assigning _service, and in that case
    /// BuildRenderTree emits no markup at all.
    /// </summary>
    private bool Available => _service is not null;

    /// Whether the developer hub is switched off for this host, in which case
    /// the update line says so instead of asking for a version that will not come.
    private static bool HubOff => DeveloperHubAddress.LatestRelease.Length == 0;

    /// <summary>
    /// Idempotent: the first call cancels and disposes the token source, and any later call returns
    /// at the _disposed check.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;

        // Cancel comes before Dispose so that awaited calls holding the token observe the
        // cancellation; once the source is disposed, reading its Token throws
        // ObjectDisposedException, which is why both async methods guard that read.
        _closing.Cancel();
        _closing.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once per component instance. ComponentBase renders when this method first yields and
    /// again when its task completes, so the loading line appears first and the cards appear after
    /// the awaits below finish.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // All three services are looked up with GetService rather than injected, so a host that
        // registers none of them gets an empty panel instead of an injection failure.
        if (_disposed ||
            Services.GetService(typeof(HostOverviewService))
                is not HostOverviewService service ||
            Services.GetService(typeof(IServerProvider)) is not IServerProvider
                serverProvider ||
            Services.GetService(typeof(IPersistenceContextProvider)) is not IPersistenceContextProvider
                contextProvider)
        {
            // Leaving _service null here is what makes Available false for the rest of the
            // component's life.
            return;
        }

        CancellationToken token;
        // Dispose may already have run on another path; reading Token from a disposed source
        // throws, so that case ends initialisation quietly.
        try
        {
            token = _closing.Token;
        }
        catch (System.ObjectDisposedException)
        {
            return;
        }

        // Set before any await so the component counts as available from the first render, and the
        // loading line shows while data is fetched.
        _service = service;

        // The admin path (or "adminpanel" when none is set) comes from the
        // website plug-in settings, so read them here.
        var adminPath = string.Empty;
        // Only these three exception types are absorbed; adminPath then stays empty rather than
        // taking the default, and the overview is still loaded with it.
        try
        {
            var websiteConfiguration = await PlugInSettings
                .ReadActiveAsync<WebsiteConfiguration>(contextProvider, typeof(WebsitePlugIn), token)
                .ConfigureAwait(true);
            // Both a missing configuration and a null AdminPath fall back to "adminpanel", while a
            // configured value, even an empty one, is passed on as it stands.
            adminPath = websiteConfiguration?.AdminPath ?? "adminpanel";
        }
        catch (Exception exception) when (exception is InvalidOperationException
            or NotSupportedException or OperationCanceledException)
        {
        }

        // A cancellation swallowed by the catch above still leaves the token cancelled, so this
        // check skips the overview load after the component has been disposed.
        if (token.IsCancellationRequested)
        {
            return;
        }

        // Servers is copied with ToArray before the await, so LoadAsync works on a fixed snapshot
        // of the servers. ConfigureAwait(true) keeps the field writes on the renderer's context.
        try
        {
            _overview = await service
                .LoadAsync(serverProvider.Servers.ToArray(), adminPath, token)
                .ConfigureAwait(true);
            // Runs only after LoadAsync succeeded. If this call throws a cancellation, _overview
            // is already set, so the cards still render and the version card says the newest
            // version is unknown.
            _latest = await service.GetLatestAsync(forceRefresh: false, token).ConfigureAwait(true);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
        }
    }

    /// <summary>
    /// Picks the Vietnamese text when the UI culture is Vietnamese, otherwise the English one.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <summary>
    /// The screen reader name and the visible label of a running / not running
    /// badge, with the state in words rather than colour alone. The flag reads:
    /// on is running, false is not answering, and none means the part is switched off.
    /// </summary>
    private static RenderFragment StateBadge(bool? up) => builder =>
    {
        // The badge is built straight into the caller's builder, so these sequence numbers belong
        // to the fragment, not to BuildRenderTree.
        builder.OpenElement(0, "span");
        // The colour class and the label switch on the same value, so the state is never shown by
        // colour alone; null falls to the grey "off" case.
        builder.AddAttribute(1, "class", up switch
        {
            true => "badge text-bg-success",
            false => "badge text-bg-danger",
            _ => "badge text-bg-secondary"
        });
        builder.AddContent(2, up switch
        {
            true => L("running", "đang chạy"),
            false => L("not answering", "không trả lời"),
            _ => L("off", "tắt")
        });
        builder.CloseElement();
    };

    /// <summary>
    /// At a day or more, whole days and leftover hours are shown, and below a day, whole hours and
    /// leftover minutes; the casts truncate. For example, 1 day 5 h 30 min gives "1 d 5 h", and 3 h
    /// 45 min gives "3 h 45 min".
    /// </summary>
    private static string UptimeText(TimeSpan uptime) =>
        uptime.TotalDays >= 1
            ? L($"{(int)uptime.TotalDays} d {uptime.Hours} h", $"{(int)uptime.TotalDays} ngày {uptime.Hours} giờ")
            : L($"{(int)uptime.TotalHours} h {uptime.Minutes} min", $"{(int)uptime.TotalHours} giờ {uptime.Minutes} phút");

    /// <summary>
    /// Asks for the newest version at once while leaving the background check
    /// alone. The service limits this to once a minute on its own.
    /// </summary>
    private async Task CheckNowAsync()
    {
        // The button can still fire after the component is disposed, so this check and the guarded
        // Token read below stop it from using the disposed source.
        if (_disposed)
        {
            return;
        }

        CancellationToken token;
        try
        {
            token = _closing.Token;
        }
        catch (System.ObjectDisposedException)
        {
            return;
        }

        // The click is dispatched through ComponentBase's event handling, which renders once when
        // this method first yields. The button therefore shows as disabled while the request runs,
        // and the page renders again after the finally block resets the flag.
        _checking = true;
        try
        {
            // The null-forgiving operator rests on the button being rendered only when Available
            // is true, that is, when _service is set.
            _latest = await _service!.GetLatestAsync(forceRefresh: true, token).ConfigureAwait(true);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
        }
        finally
        {
            // Reset in finally so the button is enabled again whether the request succeeds, is
            // cancelled or throws.
            _checking = false;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals that rise through the method so the renderer can diff
    /// stable positions. New markup needs a number that no other call in this method already uses,
    /// and elements inside a loop reuse their numbers on each pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered, not even the heading, when the services were missing.
        if (!Available)
        {
            return;
        }

        // This section stays open until the final CloseElement at the end of the method, and it
        // wraps both the loading line and the card row.
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "mb-4");
        builder.AddAttribute(2, "id", "host-overview");
        builder.AddAttribute(3, "aria-labelledby", "host-overview-title");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-wrap align-items-center gap-2 mb-2");
        builder.OpenElement(6, "h2");
        builder.AddAttribute(7, "class", "h5 mb-0");
        builder.AddAttribute(8, "id", "host-overview-title");
        builder.AddContent(9, L("Host", "Máy chủ"));
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n    ");
        // Renders the shared ScopeBadge with AdminNavScopeBadge.Shared and a fixed Id, so the
        // heading carries the same scope badge as other parts of the panel.
        builder.OpenComponent<ScopeBadge>(11);
        builder.AddComponentParameter(12, "Badge", AdminNavScopeBadge.Shared);
        builder.AddComponentParameter(13, "Id", "host-overview-scope");
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n    ");
        builder.OpenElement(15, "span");
        builder.AddAttribute(16, "class", "text-muted small");
        builder.AddContent(17, L("This computer and every season; no player data.", "Máy này và mọi mùa; không có dữ liệu người chơi."));
        builder.CloseElement();
        builder.CloseElement();

        // Read into a local once, so the whole render works against the same overview object.
        var overview = _overview;
        if (overview is null)
        {
            // Shown while _overview is null: before the first load finishes, and also when that
            // load was cancelled.
            builder.OpenElement(18, "p");
            builder.AddAttribute(19, "id", "host-loading");
            builder.AddContent(20, L("Loading…", "Đang tải…"));
            builder.CloseElement();
        }
        else
        {
            // The row holds six card sections in order: status, addresses, plan, version, backup
            // and problems. Each card is a section, then a card div, then a body div, so every
            // card ends with three CloseElement calls.
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row g-3");

            // Status card
            builder.OpenElement(23, "section");
            builder.AddAttribute(24, "class", "col-12 col-lg-6");
            builder.AddAttribute(25, "id", "host-status");
            // Each card's aria-labelledby names the id given to its own h2, so screen readers
            // announce the card by its heading.
            builder.AddAttribute(26, "aria-labelledby", "host-status-title");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "card h-100");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "card-body");
            builder.OpenElement(31, "h2");
            builder.AddAttribute(32, "class", "h5");
            builder.AddAttribute(33, "id", "host-status-title");
            builder.AddContent(34, L("Status", "Trạng thái"));
            builder.CloseElement();
            builder.AddMarkupContent(35, "\n                ");
            builder.OpenElement(36, "ul");
            builder.AddAttribute(37, "class", "list-unstyled mb-2");
            builder.OpenElement(38, "li");
            // The database and connect-server lines pass the flag from the overview straight to
            // StateBadge, so null on either shows as "off".
            builder.AddContent(39, StateBadge(overview.DatabaseUp));
            builder.AddContent(40, " ");
            builder.AddContent(41, L("Database", "Cơ sở dữ liệu"));
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n                    ");
            builder.OpenElement(43, "li");
            builder.AddContent(44, StateBadge(overview.ConnectServerUp));
            builder.AddContent(45, " ");
            builder.AddContent(46, L("Connect server", "Connect server"));
            builder.CloseElement();
            // The li elements here take sequence numbers 47 to 56 on every pass, and the season
            // number in the id keeps each element's id distinct.
            foreach (var season in overview.Seasons)
            {
                builder.OpenElement(47, "li");
                builder.AddAttribute(48, "id", "host-season-" + season.Season);
                // A disabled season shows grey "off" whatever Running says. An enabled season
                // shows green when Running is true and red when it is false.
                bool? seasonState = season.Enabled ? season.Running : null;
                builder.AddContent(49, StateBadge(seasonState));
                builder.AddContent(50, " ");
                builder.AddContent(51, HostOverviewService.SeasonName(season.Season));
                // The extra "(off)" note is added only for disabled seasons, next to the grey
                // badge.
                if (!season.Enabled)
                {
                    builder.OpenElement(52, "span");
                    builder.AddAttribute(53, "class", "text-muted small");
                    builder.AddContent(54, "(");
                    builder.AddContent(55, L("off", "tắt"));
                    builder.AddContent(56, ")");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n                ");
            builder.OpenElement(58, "p");
            builder.AddAttribute(59, "class", "mb-1");
            builder.AddAttribute(60, "id", "host-players");
            builder.AddContent(61, L("Players online", "Người chơi đang online"));
            builder.AddContent(62, ": ");
            builder.OpenElement(63, "strong");
            // "N0" adds group separators and no decimals in the current culture, for example 1234
            // becomes "1,234" under English.
            builder.AddContent(64, overview.PlayersOnline.ToString("N0", CultureInfo.CurrentCulture));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\n                ");
            builder.OpenElement(66, "p");
            builder.AddAttribute(67, "class", "mb-0 text-muted small");
            builder.AddAttribute(68, "id", "host-uptime");
            builder.AddContent(69, L("Running for", "Đã chạy"));
            builder.AddContent(70, ": ");
            builder.AddContent(71, UptimeText(overview.Uptime));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\n\n        ");

            // Addresses card
            var addresses = overview.Addresses;
            builder.OpenElement(73, "section");
            builder.AddAttribute(74, "class", "col-12 col-lg-6");
            builder.AddAttribute(75, "id", "host-addresses");
            builder.AddAttribute(76, "aria-labelledby", "host-addresses-title");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "card h-100");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "card-body");
            builder.OpenElement(81, "h2");
            builder.AddAttribute(82, "class", "h5");
            builder.AddAttribute(83, "id", "host-addresses-title");
            builder.AddContent(84, L("Addresses", "Địa chỉ"));
            builder.CloseElement();
            builder.AddMarkupContent(85, "\n                ");
            builder.OpenElement(86, "dl");
            builder.AddAttribute(87, "class", "mb-0");
            builder.OpenElement(88, "dt");
            builder.AddContent(89, L("Play", "Chơi"));
            builder.CloseElement();
            builder.OpenElement(90, "dd");
            // Play and Control open in a new tab, and rel="noopener" keeps the opened page from
            // reaching this window through window.opener.
            builder.OpenElement(91, "a");
            builder.AddAttribute(92, "href", addresses.PlayUrl);
            builder.AddAttribute(93, "target", "_blank");
            builder.AddAttribute(94, "rel", "noopener");
            builder.AddAttribute(95, "id", "host-play-url");
            builder.AddContent(96, addresses.PlayUrl);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(97, "\n                    ");
            builder.OpenElement(98, "dt");
            builder.AddContent(99, L("Control (this computer only)", "Điều khiển (chỉ trên máy này)"));
            builder.CloseElement();
            builder.OpenElement(100, "dd");
            builder.OpenElement(101, "a");
            builder.AddAttribute(102, "href", addresses.ControlUrl);
            builder.AddAttribute(103, "target", "_blank");
            builder.AddAttribute(104, "rel", "noopener");
            builder.AddAttribute(105, "id", "host-control-url");
            builder.AddContent(106, addresses.ControlUrl);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n                    ");
            builder.OpenElement(108, "dt");
            builder.AddContent(109, L("Admin panel (this computer only)", "Trang quản trị (chỉ trên máy này)"));
            builder.CloseElement();
            builder.OpenElement(110, "dd");
            // The admin URL and the public address are printed as code text, not links, so the
            // reader copies them instead of following them from this page.
            builder.OpenElement(111, "code");
            builder.AddAttribute(112, "id", "host-admin-url");
            builder.AddContent(113, addresses.AdminUrl);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(114, "\n                    ");
            builder.OpenElement(115, "dt");
            builder.AddContent(116, L("Public address", "Địa chỉ công khai"));
            builder.CloseElement();
            builder.OpenElement(117, "dd");
            builder.OpenElement(118, "code");
            builder.AddAttribute(119, "id", "host-public-address");
            builder.AddContent(120, addresses.PublicAddress);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(121, "\n                    ");
            builder.OpenElement(122, "dt");
            builder.AddContent(123, L("Admin panel through the web port", "Trang quản trị qua cổng web"));
            builder.CloseElement();
            builder.AddMarkupContent(124, "\n                    ");
            builder.OpenElement(125, "dd");
            // A null AdminPathUrl means the web-port route to the admin panel is off, and the else
            // branch tells the reader where to set the path.
            if (addresses.AdminPathUrl is { } adminPathUrl)
            {
                builder.OpenElement(126, "code");
                builder.AddAttribute(127, "id", "host-admin-path-url");
                builder.AddContent(128, adminPathUrl);
                builder.CloseElement();
                builder.AddMarkupContent(129, "\n                            ");
                builder.OpenElement(130, "div");
                builder.AddAttribute(131, "class", "small text-muted");
                builder.AddAttribute(132, "id", "host-admin-path-note");
                // AdminPathIsLocalOnly picks between two notes: one saying the address only works
                // on this computer, and one warning to keep it secret and put HTTPS in front.
                builder.AddContent(133, addresses.AdminPathIsLocalOnly
                    ? L("The public address is this computer, so it works here only.", "Địa chỉ công khai là máy này nên chỉ dùng được tại đây.")
                    : L("Keep this address secret. Before using it from outside this computer, put HTTPS in front of the web port (a reverse proxy or a tunnel); signing in from afar also needs the 6-digit code.", "Giữ bí mật địa chỉ này. Trước khi dùng từ bên ngoài, hãy đặt HTTPS phía trước cổng web (reverse proxy hoặc tunnel); đăng nhập từ xa cũng cần mã 6 số."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(134, "span");
                builder.AddAttribute(135, "class", "text-muted");
                builder.AddAttribute(136, "id", "host-admin-path-off");
                builder.AddContent(137, L("off (set the admin path under Plug-ins, Website)", "tắt (đặt đường dẫn quản trị ở Plug-in, Website)"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(138, "\n\n        ");

            // Server plan card
            builder.OpenElement(139, "section");
            builder.AddAttribute(140, "class", "col-12 col-lg-6");
            builder.AddAttribute(141, "id", "host-licence");
            builder.AddAttribute(142, "aria-labelledby", "host-licence-title");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "card h-100");
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "card-body");
            builder.OpenElement(147, "h2");
            builder.AddAttribute(148, "class", "h5");
            builder.AddAttribute(149, "id", "host-licence-title");
            builder.AddContent(150, L("Server plan", "Gói máy chủ"));
            builder.CloseElement();
            // The property pattern is null-safe, so a missing licence and an invalid one both fall
            // through to the free-plan text.
            var paidPlan = overview.Licence is { IsValid: true };
            if (paidPlan)
            {
                // Safe to force here because paidPlan already proved Licence is non-null and
                // valid.
                var licence = overview.Licence!;
                builder.OpenElement(151, "p");
                builder.AddAttribute(152, "class", "mb-1");
                builder.AddContent(153, L("Current plan: Paid", "Gói hiện tại: Trả phí"));
                builder.AddContent(154, " (");
                builder.OpenElement(155, "strong");
                builder.AddContent(156, licence.Licensee);
                builder.CloseElement();
                builder.AddContent(157, "): ");
                builder.AddContent(158, L($"up to {licence.MaximumPlayers} players at once", $"tối đa {licence.MaximumPlayers} người chơi cùng lúc"));
                builder.CloseElement();
                builder.AddMarkupContent(159, "\n                    ");
                builder.OpenElement(160, "p");
                builder.AddAttribute(161, "class", "mb-1");
                string endText;
                if (licence.Expires is { } expires)
                {
                    // The end date uses a fixed day/month/year pattern with the invariant culture,
                    // so it reads the same under either UI language.
                    var endDate = expires.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    endText = L("Plan ends on " + endDate, "Gói kết thúc ngày " + endDate);
                }
                else
                {
                    // A paid licence with a null Expires is shown as having no end date rather
                    // than as expired.
                    endText = L("No end date", "Không có ngày kết thúc");
                }
                builder.AddContent(162, endText);
                builder.CloseElement();
            }
            else
            {
                // The free plan's ten-player figure is fixed text here and is not read from the
                // overview.
                builder.OpenElement(163, "p");
                builder.AddAttribute(164, "class", "mb-1");
                builder.AddContent(165, L("Current plan: Free (up to 10 players at once).", "Gói hiện tại: Miễn phí (tối đa 10 người chơi cùng lúc)."));
                builder.CloseElement();
            }
            // The folder line appears only when the seat limit is enforced; otherwise nothing
            // about folders is rendered.
            if (overview.FolderSeat.Enforced)
            {
                builder.OpenElement(166, "p");
                builder.AddAttribute(167, "class", "mb-1");
                builder.AddAttribute(168, "id", "host-folders");
                builder.AddContent(169, L("Folders", "Thư mục"));
                builder.AddContent(170, ": ");
                // Counts the other holders plus this host unless HasSeat is false. For example,
                // two other holders with HasSeat true gives "3 / Allowed", and with HasSeat false
                // gives "2 / Allowed".
                builder.AddContent(171, overview.FolderSeat.OtherHolders.Count + (overview.FolderSeat.HasSeat != false ? 1 : 0));
                builder.AddContent(172, " / ");
                builder.AddContent(173, overview.FolderSeat.Allowed);
                builder.CloseElement();
            }
            builder.OpenElement(174, "a");
            builder.AddAttribute(175, "href", "server-plan");
            builder.AddAttribute(176, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(177, "id", "host-licence-link");
            // The same link goes to the server-plan page, and only its wording changes with
            // paidPlan.
            builder.AddContent(178, paidPlan ? L("Plan details", "Chi tiết gói") : L("See plans", "Xem các gói"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(179, "\n\n        ");

            // Version card
            builder.OpenElement(180, "section");
            builder.AddAttribute(181, "class", "col-12 col-lg-6");
            builder.AddAttribute(182, "id", "host-version");
            builder.AddAttribute(183, "aria-labelledby", "host-version-title");
            builder.OpenElement(184, "div");
            builder.AddAttribute(185, "class", "card h-100");
            builder.OpenElement(186, "div");
            builder.AddAttribute(187, "class", "card-body");
            builder.OpenElement(188, "h2");
            builder.AddAttribute(189, "class", "h5");
            builder.AddAttribute(190, "id", "host-version-title");
            builder.AddContent(191, L("Version", "Phiên bản"));
            builder.CloseElement();
            builder.AddMarkupContent(192, "\n                ");
            builder.OpenElement(193, "p");
            builder.AddAttribute(194, "class", "mb-1");
            builder.AddContent(195, L("This server", "Server này"));
            builder.AddContent(196, ": ");
            builder.OpenElement(197, "strong");
            builder.AddAttribute(198, "id", "host-version-current");
            builder.AddContent(199, overview.Version);
            builder.CloseElement();
            builder.CloseElement();
            // Both tests must pass: the result must be marked Known and also carry a Latest value.
            // Otherwise the else branch shows the fallback line.
            if (_latest is { Known: true } latestVersion && latestVersion.Latest is { } latest)
            {
                builder.OpenElement(200, "p");
                builder.AddAttribute(201, "class", "mb-1");
                builder.AddAttribute(202, "id", "host-version-latest");
                builder.AddContent(203, L("Newest", "Mới nhất"));
                builder.AddContent(204, ": ");
                builder.OpenElement(205, "strong");
                builder.AddContent(206, latest.LatestTag);
                builder.CloseElement();
                builder.AddContent(207, " (");
                builder.AddContent(208, latest.PublishedAtSydney);
                builder.AddMarkupContent(209, " Sydney)\n");
                // This badge sits inside the "Newest" paragraph, after the tag and the Sydney
                // publish time.
                if (latest.IsUpdateAvailable)
                {
                    builder.OpenElement(210, "span");
                    builder.AddAttribute(211, "class", "badge text-bg-warning");
                    builder.AddContent(212, L("update available", "có bản mới"));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(213, "span");
                    builder.AddAttribute(214, "class", "badge text-bg-success");
                    builder.AddContent(215, L("up to date", "đã mới nhất"));
                    builder.CloseElement();
                }
                builder.CloseElement();

                // Only secure links are offered for download.
                if (latest.DownloadUrl.StartsWith("https://", StringComparison.Ordinal))
                {
                    // StartsWith with Ordinal is case-sensitive, so a URL that begins with an
                    // upper-case scheme gets no download button.
                    builder.OpenElement(216, "a");
                    builder.AddAttribute(217, "href", latest.DownloadUrl);
                    builder.AddAttribute(218, "target", "_blank");
                    builder.AddAttribute(219, "rel", "noopener");
                    builder.AddAttribute(220, "class", "btn btn-sm btn-outline-primary");
                    builder.AddContent(221, L("Release notes and download", "Ghi chú phát hành và tải về"));
                    builder.CloseElement();
                }
            }
            else
            {
                // The fallback text depends on HubOff: one line says update checks are off, the
                // other says the newest version is not known yet.
                builder.OpenElement(222, "p");
                builder.AddAttribute(223, "class", "mb-1 text-muted");
                builder.AddAttribute(224, "id", "host-version-unknown");
                builder.AddContent(225, HubOff
                    ? L("Update checks are off on this server.", "Kiểm tra bản mới đã tắt trên server này.")
                    : L("The newest version isn't known right now.", "Chưa biết bản mới nhất lúc này."));
                builder.CloseElement();
            }
            // Without the hub there is nothing to ask, so the Check now button is left out
            // entirely instead of being shown disabled.
            if (!HubOff)
            {
                builder.OpenElement(226, "button");
                builder.AddAttribute(227, "type", "button");
                builder.AddAttribute(228, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(229, "id", "host-version-check");
                builder.AddAttribute(230, "title", L("Asks for the newest version now (at most once a minute)", "Hỏi bản mới nhất ngay (tối đa mỗi phút một lần)"));
                // Blazor omits a boolean attribute whose value is false, so the button is only
                // disabled while _checking is true.
                builder.AddAttribute(231, "disabled", _checking);
                // Binding with this as receiver routes the click through ComponentBase, which
                // re-renders the component around CheckNowAsync.
                builder.AddAttribute(232, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckNowAsync));
                builder.AddContent(233, L("Check now", "Kiểm tra ngay"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(234, "\n\n        ");

            // Backup card
            builder.OpenElement(235, "section");
            builder.AddAttribute(236, "class", "col-12 col-lg-6");
            builder.AddAttribute(237, "id", "host-backup");
            builder.AddAttribute(238, "aria-labelledby", "host-backup-title");
            builder.OpenElement(239, "div");
            builder.AddAttribute(240, "class", "card h-100");
            builder.OpenElement(241, "div");
            builder.AddAttribute(242, "class", "card-body");
            builder.OpenElement(243, "h2");
            builder.AddAttribute(244, "class", "h5");
            builder.AddAttribute(245, "id", "host-backup-title");
            builder.AddContent(246, L("Backup", "Sao lưu"));
            builder.CloseElement();
            // When there is no backup, the warning line is shown instead; both buttons below
            // render in either case.
            if (overview.LastBackup is { } backup)
            {
                builder.OpenElement(247, "p");
                builder.AddAttribute(248, "class", "mb-1");
                builder.AddAttribute(249, "id", "host-backup-last");
                builder.AddContent(250, L("Last backup", "Bản sao lưu gần nhất"));
                builder.AddContent(251, ": ");
                builder.OpenElement(252, "strong");
                builder.AddContent(253, backup.CreatedSydney);
                builder.CloseElement();
                builder.AddContent(254, " (Sydney, ");
                // Integer division by 1,048,576 gives whole mebibytes rounded down. For example,
                // 5,500,000 bytes shows as 5 MB, and anything under one mebibyte shows as 0 MB.
                builder.AddContent(255, backup.SizeBytes / (1024L * 1024L));
                builder.AddContent(256, " MB)");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(257, "p");
                builder.AddAttribute(258, "class", "mb-1 text-warning-emphasis");
                builder.AddAttribute(259, "id", "host-backup-none");
                builder.AddContent(260, L("No backup found yet.", "Chưa có bản sao lưu nào."));
                builder.CloseElement();
            }
            // The backup itself is taken on the control page; this card only links there and to
            // the schedule page.
            builder.OpenElement(261, "a");
            builder.AddAttribute(262, "href", "server-control");
            builder.AddAttribute(263, "class", "btn btn-sm btn-outline-primary");
            builder.AddContent(264, L("Back up now (control page)", "Sao lưu ngay (trang điều khiển)"));
            builder.CloseElement();
            builder.AddMarkupContent(265, "\n                ");
            builder.OpenElement(266, "a");
            builder.AddAttribute(267, "href", "state-retention");
            builder.AddAttribute(268, "class", "btn btn-sm btn-outline-secondary");
            builder.AddContent(269, L("Schedule and recovery", "Lịch và khôi phục"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(270, "\n\n        ");

            // Problems card
            builder.OpenElement(271, "section");
            builder.AddAttribute(272, "class", "col-12 col-lg-6");
            builder.AddAttribute(273, "id", "host-problems");
            builder.AddAttribute(274, "aria-labelledby", "host-problems-title");
            builder.OpenElement(275, "div");
            builder.AddAttribute(276, "class", "card h-100");
            builder.OpenElement(277, "div");
            builder.AddAttribute(278, "class", "card-body");
            builder.OpenElement(279, "h2");
            builder.AddAttribute(280, "class", "h5");
            builder.AddAttribute(281, "id", "host-problems-title");
            builder.AddContent(282, L("Problems", "Vấn đề"));
            builder.CloseElement();
            // An empty problem list shows a green "none" badge. Otherwise each problem becomes a
            // link to its own target page.
            if (overview.Problems.Count == 0)
            {
                builder.OpenElement(283, "p");
                builder.AddAttribute(284, "class", "mb-2");
                builder.AddAttribute(285, "id", "host-problems-none");
                builder.OpenElement(286, "span");
                builder.AddAttribute(287, "class", "badge text-bg-success");
                builder.AddContent(288, L("none", "không có"));
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(289, "ul");
                builder.AddAttribute(290, "class", "mb-2");
                builder.AddAttribute(291, "id", "host-problems-list");
                foreach (var problem in overview.Problems)
                {
                    builder.OpenElement(292, "li");
                    builder.OpenElement(293, "a");
                    builder.AddAttribute(294, "href", problem.Link);
                    // Each problem carries text in both languages, and L picks one of them at
                    // render time like the fixed labels.
                    builder.AddContent(295, L(problem.TextEn, problem.TextVi));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.OpenElement(296, "a");
            builder.AddAttribute(297, "href", "server-logs?tab=files");
            builder.AddAttribute(298, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(299, "id", "host-logs-link");
            builder.AddContent(300, L("Log files", "Tệp nhật ký"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // End of the card row
            builder.CloseElement();

            // These footer links sit outside the card row but inside the outer section, and like
            // the cards they only render once the overview has loaded.
            builder.OpenElement(301, "p");
            builder.AddAttribute(302, "class", "mt-3 small");
            builder.OpenElement(303, "a");
            builder.AddAttribute(304, "href", "host-profile");
            builder.AddContent(305, L("Host profile", "Hồ sơ máy chủ"));
            builder.CloseElement();
            builder.AddMarkupContent(306, " ·\n        ");
            builder.OpenElement(307, "a");
            builder.AddAttribute(308, "href", "servers");
            builder.AddContent(309, L("Servers", "Server"));
            builder.CloseElement();
            builder.AddMarkupContent(310, " ·\n        ");
            builder.OpenElement(311, "a");
            builder.AddAttribute(312, "href", "seasons");
            builder.AddContent(313, L("Seasons", "Season"));
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the outer section opened at the top, in both the loading case and the loaded
        // case.
        builder.CloseElement();
    }
}
