/*
 * Shows machine and build information for administrators. This covers process uptime and memory,
 * the admin panel version with the .NET runtime, the installed, running and available RENVOLOR
 * builds, and whether the database answers. OnInitializedAsync reads the process and build data
 * synchronously and starts LoadLauncherBuildsAsync without awaiting it. It then awaits a database
 * connection check bounded to five seconds. The launcher request asks a local HTTP endpoint for
 * the offered build and re-renders the card when it finishes, so the available-build line can
 * change from loading to a result after the rest of the card is shown. A copy button gathers the
 * three build lines into text and writes them to the browser clipboard through JavaScript interop.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// Administrator machine information on the Administration dashboard.
/// </summary>
/// <remarks>
/// Process uptime, memory and database reachability are read once on initialization; nothing here
/// subscribes to a live database or process event, so a change after the page loads is not
/// reflected until it reloads.
/// </remarks>
[Authorize]
public class SystemInfoCard : ComponentBase
{
    /// <summary>
    /// Static, so one client with a five-second timeout serves every instance of the card; a
    /// request that runs past the timeout surfaces as TaskCanceledException, which
    /// LoadLauncherBuildsAsync catches.
    /// </summary>
    private static readonly HttpClient LauncherHttp = new() { Timeout = TimeSpan.FromSeconds(5) };

    private TimeSpan _uptime;
    private long _workingSetMegabytes;
    /// <summary>
    /// Null before the check finishes, which renders as loading; true or false afterwards.
    /// </summary>
    private bool? _isDatabaseReachable;
    private string _version = string.Empty;
    /// <summary>
    /// Holds empty build info until OnInitializedAsync reads the installed build from the default
    /// folder.
    /// </summary>
    private PackageBuildInfo _installed = new();
    /// <summary>
    /// Null both while the launcher request is pending and after it fails; _launcherUnreachable
    /// separates those two cases.
    /// </summary>
    private LauncherBuilds? _launcher;
    private bool _launcherUnreachable;
    /// <summary>
    /// Null hides the note beside the copy button; only CopyBuildAsync sets it.
    /// </summary>
    private string? _copyNote;

    [Inject]
    public IMigratableDatabaseContextProvider PersistenceContextProvider { get; set; } = default!;

    [Inject]
    public IJSRuntime JsRuntime { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        using (var process = Process.GetCurrentProcess())
        {
            // Process.StartTime is in local time, so it is subtracted from DateTime.Now.
            _uptime = DateTime.Now - process.StartTime;
            // Integer division truncates to whole mebibytes: 157,286,400 bytes gives 150, and
            // anything under 1 MiB gives 0.
            _workingSetMegabytes = process.WorkingSet64 / (1024 * 1024);
        }

        _version = GetVersion();
        _installed = PackageBuildInfo.Read(PackageBuildInfo.DefaultFolder());
        // Not awaited: the request runs alongside the database check, and the method re-renders
        // the card itself when it ends.
        LoadLauncherBuildsAsync();

        await base.OnInitializedAsync().ConfigureAwait(true);
        try
        {
            // The token source cancels the check after five seconds; a cancellation or any other
            // exception lands in the catch below and marks the database as unreachable.
            using var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            _isDatabaseReachable = await PersistenceContextProvider.CanConnectToDatabaseAsync(cancellationTokenSource.Token)
                .ConfigureAwait(true);
        }
        catch
        {
            // A database that cannot answer is the finding; the card states it rather than failing
            // the page.
            _isDatabaseReachable = false;
        }
    }

    /// <summary>
    /// Compares only the two-letter language code, so both vi and vi-VN select the Vietnamese
    /// strings.
    /// </summary>
    private static bool IsVietnamese => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>
    /// Chooses between inline English and Vietnamese text for the strings this card does not take
    /// from Resources.
    /// </summary>
    private static string L(string en, string vi) => IsVietnamese ? vi : en;

    /// <summary>
    /// "RENVOLOR &lt;version&gt; · &lt;build line&gt;". Used for the installed, running and available
    /// builds, built from the same two <see cref="PackageBuildInfo"/> properties so the card cannot drift.
    /// </summary>
    private static string BuildText(PackageBuildInfo build) =>
        "RENVOLOR " + (build.Version ?? "?") + " · " + build.BuildLine;

    private string AvailableText()
    {
        // When the launcher has not answered, a failure shows the no-answer note and a pending
        // request shows the loading text.
        if (_launcher is null)
        {
            return _launcherUnreachable
                ? L("— (the launcher on this computer doesn't answer)", "— (trình khởi chạy trên máy này không trả lời)")
                : Resources.Loading;
        }

        // A reply without a latest version means no update is on offer.
        if (string.IsNullOrEmpty(_launcher.Latest))
            return L("none offered (see Updates)", "chưa có (xem trang Cập nhật)");

        // With a named build, the line is formatted by BuildText in the same way as the installed
        // and running lines; with only a version, it prints that version plus a note that the
        // build is not named.
        return _launcher.AvailableBuild is { } build
            ? BuildText(build)
            : "RENVOLOR " + _launcher.Latest + " · " + L("the update hub does not name its build", "máy chủ cập nhật không ghi bản dựng");
    }

    private async Task LoadLauncherBuildsAsync()
    {
        try
        {
            // The port comes from host settings resolved from the application base directory; when
            // no settings load or they give no port, 8080 is used.
            var settings = HostSettingsStore.TryLoad(
                HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory));
            var port = settings?.WebPort ?? 8080;
            // The web serializer defaults match JSON property names case-insensitively in
            // camelCase, so latest and availableBuild bind to the record's properties.
            _launcher = await LauncherHttp.GetFromJsonAsync<LauncherBuilds>(
                new Uri($"http://127.0.0.1:{port}/api/control/update"), new JsonSerializerOptions(JsonSerializerDefaults.Web)).ConfigureAwait(true);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or NotSupportedException)
        {
            // No launcher answers on this computer: the card says so rather than failing the section.
            _launcherUnreachable = true;
        }

        // Runs after success and after a caught failure. Because initialization does not await
        // this method, this call is what makes the result appear, and InvokeAsync moves the update
        // onto the renderer's context.
        await InvokeAsync(StateHasChanged).ConfigureAwait(true);
    }

    private async Task CopyBuildAsync()
    {
        // Installed build first, then the running build, then the available line, in the same
        // order as the card.
        var text = _installed.CopyText("Installed") + PackageBuildInfo.Running.CopyText("Running");
        // Covers the same cases as AvailableText, but in fixed English text for pasting, and
        // writes unknown rather than loading when the launcher has not answered.
        text += _launcher is null
            ? "Available: unknown (the launcher doesn't answer)\n"
            : _launcher.AvailableBuild is { } available
                ? available.CopyText("Available")
                : _launcher.Latest is { Length: > 0 } latest
                    ? "Available: RENVOLOR " + latest + " (build not named by the update hub)\n"
                    : "Available: none offered\n";
        try
        {
            // navigator.clipboard.writeText is the browser Clipboard API; a rejected call comes
            // back as JSException.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text).ConfigureAwait(true);
            _copyNote = L("Copied.", "Đã sao chép.");
        }
        catch (JSException)
        {
            // No clipboard (an insecure context, or a missing permission): the lines are on
            // the card to be copied by hand rather than hidden behind a button that failed.
            _copyNote = L("The browser refused the clipboard: copy the lines above by hand.", "Trình duyệt chặn bộ nhớ tạm: hãy tự sao chép các dòng trên.");
        }
    }

    private static string GetVersion()
    {
        // Falls back to an empty string when the attribute is missing, which the card then renders
        // as the runtime description alone.
        var informationalVersion = typeof(SystemInfoCard).Assembly
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()
            ?.InformationalVersion ?? string.Empty;

        // The build appends "+<sha>"; the short form is readable in the card.
        var plus = informationalVersion.IndexOf('+');
        // Keeps the plus sign and seven characters after it, so "1.2.3+abcdef0123" (plus at index
        // 5) becomes "1.2.3+abcdef0". A value with no plus, or with seven or fewer characters
        // after it, is returned whole.
        return plus < 0 || informationalVersion.Length <= plus + 8
            ? informationalVersion
            : informationalVersion[..(plus + 8)];
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "section");
        __builder.AddAttribute(1, "class", "card h-100");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "card-header d-flex flex-wrap justify-content-between align-items-center gap-2");
        __builder.OpenElement(4, "h2");
        __builder.AddAttribute(5, "class", "h6 mb-0");
        __builder.AddContent(6, Resources.System);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n        ");
        __builder.OpenElement(8, "span");
        __builder.AddAttribute(9, "class", "badge rounded-pill text-bg-light border");
        __builder.AddContent(10, Resources.DashboardAdministratorsOnly);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(11, "\n    ");
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "card-body");
        __builder.OpenElement(14, "dl");
        __builder.AddAttribute(15, "class", "row mb-0");
        __builder.OpenElement(16, "dt");
        __builder.AddAttribute(17, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(18, Resources.DashboardUptime);
        __builder.CloseElement();
        __builder.AddMarkupContent(19, "\n            ");
        __builder.OpenElement(20, "dd");
        __builder.AddAttribute(21, "class", "col-7 fw-semibold");
        // Only the day, hour and minute components are formatted and seconds are dropped, so 1
        // day, 3 hours, 20 minutes and 59 seconds passes 1, 3 and 20.
        __builder.AddContent(22, string.Format(Resources.DashboardUptimeValue, _uptime.Days, _uptime.Hours, _uptime.Minutes));
        __builder.CloseElement();
        __builder.AddMarkupContent(23, "\n            ");
        __builder.OpenElement(24, "dt");
        __builder.AddAttribute(25, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(26, Resources.DashboardMemory);
        __builder.CloseElement();
        __builder.AddMarkupContent(27, "\n            ");
        __builder.OpenElement(28, "dd");
        __builder.AddAttribute(29, "class", "col-7");
        __builder.AddContent(30, string.Format(Resources.DashboardMemoryValue, _workingSetMegabytes));
        __builder.CloseElement();
        __builder.AddMarkupContent(31, "\n            ");
        __builder.OpenElement(32, "dt");
        __builder.AddAttribute(33, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(34, Resources.DashboardVersion);
        __builder.CloseElement();
        __builder.AddMarkupContent(35, "\n            ");
        __builder.OpenElement(36, "dd");
        __builder.AddAttribute(37, "class", "col-7");
        // Without a version, only the .NET runtime description is shown.
        __builder.AddContent(38, string.IsNullOrEmpty(_version)
                   ? RuntimeInformation.FrameworkDescription
                   : _version + " · " + RuntimeInformation.FrameworkDescription);
        __builder.CloseElement();
        __builder.AddMarkupContent(39, "\n            ");
        __builder.OpenElement(40, "dt");
        __builder.AddAttribute(41, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(42, L("Build (installed)", "Bản dựng (đã cài)"));
        __builder.CloseElement();
        __builder.AddMarkupContent(43, "\n            ");
        __builder.OpenElement(44, "dd");
        __builder.AddAttribute(45, "class", "col-7 text-break");
        __builder.AddAttribute(46, "id", "system-build-installed");
        __builder.AddContent(47, BuildText(_installed));
        __builder.CloseElement();
        __builder.AddMarkupContent(48, "\n            ");
        __builder.OpenElement(49, "dt");
        __builder.AddAttribute(50, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(51, L("Build (running)", "Bản dựng (đang chạy)"));
        __builder.CloseElement();
        __builder.AddMarkupContent(52, "\n            ");
        __builder.OpenElement(53, "dd");
        __builder.AddAttribute(54, "class", "col-7 text-break");
        __builder.AddAttribute(55, "id", "system-build-running");
        // The running build comes from PackageBuildInfo.Running rather than from the installed
        // folder, so the two lines are read from separate sources.
        __builder.AddContent(56, BuildText(PackageBuildInfo.Running));
        __builder.CloseElement();
        __builder.AddMarkupContent(57, "\n            ");
        __builder.OpenElement(58, "dt");
        __builder.AddAttribute(59, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(60, L("Build (available)", "Bản dựng (bản mới)"));
        __builder.CloseElement();
        __builder.AddMarkupContent(61, "\n            ");
        __builder.OpenElement(62, "dd");
        __builder.AddAttribute(63, "class", "col-7 text-break");
        __builder.AddAttribute(64, "id", "system-build-available");
        __builder.AddContent(65, AvailableText());
        __builder.CloseElement();
        // The empty term keeps the button in the value column of the grid row.
        __builder.AddMarkupContent(66, "\n            <dt class=\"col-5\"></dt>\n            ");
        __builder.OpenElement(67, "dd");
        __builder.AddAttribute(68, "class", "col-7");
        __builder.OpenElement(69, "button");
        __builder.AddAttribute(70, "type", "button");
        __builder.AddAttribute(71, "class", "btn btn-outline-secondary btn-sm");
        __builder.AddAttribute(72, "id", "system-build-copy");
        __builder.AddAttribute(73, "title", L("Copy the installed, running and available build to the clipboard", "Sao chép bản dựng đã cài, đang chạy và bản mới"));
        // A callback bound to this component re-renders the card after CopyBuildAsync completes,
        // which is how the copy note appears.
        __builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyBuildAsync));
        __builder.AddContent(75, L("Copy build info", "Sao chép thông tin bản dựng"));
        __builder.CloseElement();
        if (_copyNote is { } copyNote)
        {
            __builder.OpenElement(76, "span");
            __builder.AddAttribute(77, "class", "small text-body-secondary ms-2");
            __builder.AddAttribute(78, "id", "system-build-copied");
            __builder.AddContent(79, copyNote);
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(80, "\n            ");
        __builder.OpenElement(81, "dt");
        __builder.AddAttribute(82, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(83, Resources.DashboardDatabase);
        __builder.CloseElement();
        __builder.AddMarkupContent(84, "\n            ");
        __builder.OpenElement(85, "dd");
        __builder.AddAttribute(86, "class", "col-7 mb-0");
        // Null shows the loading text; the value is null only until the database check finishes,
        // since the catch sets false.
        switch (_isDatabaseReachable)
        {
            case true:
                __builder.OpenElement(88, "span");
                __builder.AddAttribute(89, "class", "text-success fw-semibold");
                __builder.AddContent(90, Resources.DashboardDatabaseConnected);
                __builder.CloseElement();
                break;
            case false:
                __builder.OpenElement(91, "span");
                __builder.AddAttribute(92, "class", "text-danger fw-semibold");
                __builder.AddContent(93, Resources.DashboardDatabaseNotReachable);
                __builder.CloseElement();
                break;
            default:
                __builder.AddContent(87, Resources.Loading);
                break;
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Shape of the launcher's JSON reply; both members are nullable, and AvailableText and
    /// CopyBuildAsync handle each missing case.
    /// </summary>
    private sealed record LauncherBuilds(string? Latest, PackageBuildInfo? AvailableBuild);
}
