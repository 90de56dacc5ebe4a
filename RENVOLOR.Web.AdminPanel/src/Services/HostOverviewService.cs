using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>The home view's one read: what is up on this host, and what is wrong with it.</summary>
public sealed record HostOverview(bool DatabaseUp, bool ConnectServerUp, IReadOnlyList<HostSeasonState> Seasons, int PlayersOnline,
    TimeSpan Uptime, HostAddresses Addresses, LicenseStatusInfo Licence, FolderSeatStatus FolderSeat, string Version, BackupInfo? LastBackup,
    IReadOnlyList<HostProblem> Problems);

/// <summary>Builds <see cref="HostOverview"/>: the home view's one read, and the only place that knows what "up" means.
///
/// The database is probed on its configured host and port, the connect server and the seasons on the loopback address. The latest-version answer is
/// cached and single-flight, so the refresh button and the home view do not mean two asks; a known answer is reused for <see cref="LatestFresh"/>.</summary>
public sealed class HostOverviewService
{
    /// <summary>How long a known latest-version answer is reused.</summary>
    public static readonly TimeSpan LatestFresh = TimeSpan.FromHours(1);

    /// <summary>How long a FAILED answer is remembered — a short backoff, not <see cref="LatestFresh"/>. A failure says nothing about the NEXT answer, so
    /// it is retried, just not on every call.</summary>
    public static readonly TimeSpan LatestAfterFailure = TimeSpan.FromMinutes(5);

    private readonly IHostSettingsService _settings;
    private readonly IHttpClientFactory _http;
    private readonly Func<DateTime> _clock;
    private readonly SemaphoreSlim _latestGate = new(1, 1);

    /// <summary>
    /// Starts as "not known" with expiry at MinValue, so the first GetLatestAsync always asks.
    /// </summary>
    private HostLatestVersion _latest = new(false, null);
    private DateTime _latestUntil = DateTime.MinValue;
    private DateTime _latestAt = DateTime.MinValue;

    /// <summary>The latest-version ask's HttpClient comes from the factory; the clock is injectable for the cache's test.</summary>
    public HostOverviewService(IHostSettingsService settings, IHttpClientFactory http, Func<DateTime>? clock = null)
    {
        _settings = settings;
        _http = http;
        _clock = clock ?? (() => DateTime.UtcNow);
    }

    /// <summary>The home view's read. Every probe is bounded and none can strand the view on an unanswered connect.</summary>
    public async Task<HostOverview> LoadAsync(IReadOnlyList<IManageableServer> servers, string adminPath, CancellationToken cancellationToken = default)
    {
        var settings = _settings.Load();
        // The settings file's folder holds the backups and the crash reports.
        var saveDir = Path.GetDirectoryName(Path.GetFullPath(_settings.SettingsFilePath)) ?? ".";

        // Each probe starts here and is only awaited further down, so they all run at once and the
        // view waits about one probe timeout, not the sum.
        var database = ProbeAsync(settings.DatabaseHost, settings.DatabasePort, cancellationToken);
        var connect = ProbeAsync("127.0.0.1", settings.ConnectServerPort, cancellationToken);
        // The season this process runs is up when it manages a running server; the other seasons are probed on their ports, and a disabled one is not probed.
        var current = RenvolorSeasonInstance.Current;
        var managedRunning = servers.Any(s => s.ServerState == ServerState.Running);
        // The season ports are derived from AdminPort: s6 on it, s9 one above and arena two above.
        // For example, AdminPort 8080 probes 8080, 8081 and 8082.
        var six = current == "s6"
            ? Task.FromResult(managedRunning)
            : ProbeAsync("127.0.0.1", settings.AdminPort, cancellationToken);
        var nine = current == "s9"
            ? Task.FromResult(managedRunning)
            : settings.SeasonNineEnabled
                ? ProbeAsync("127.0.0.1", settings.AdminPort + 1, cancellationToken)
                : Task.FromResult(false);
        var arena = current == "arena"
            ? Task.FromResult(managedRunning)
            : settings.ArenaEnabled
                ? ProbeAsync("127.0.0.1", settings.AdminPort + 2, cancellationToken)
                : Task.FromResult(false);
        // Synchronous reads beside the probes: the licence, the last folder backup, the crash log.
        var licence = _settings.GetLicenseStatus(settings.LicenseFilePath);
        // An unreadable backup folder gives a null LastBackup. Other exception types than those in
        // Safe still propagate.
        var backup = Safe(() => ControlOperations.ListBackups(saveDir).FirstOrDefault());
        // An unreadable crash log counts as no incidents rather than failing the view.
        var incidents = Safe(() => CrashWatchStore.ListIncidents(saveDir)) ?? Array.Empty<CrashIncident>();
        var seat = FolderSeat.Status;
        var dbUp = await database.ConfigureAwait(false);
        var connectUp = await connect.ConfigureAwait(false);
        var sixState = new HostSeasonState("s6", true, await six.ConfigureAwait(false));
        // The season this process runs counts as enabled even if its setting is off, so a stopped
        // one is still reported.
        var nineEnabled = settings.SeasonNineEnabled || current == "s9";
        var nineState = new HostSeasonState("s9", nineEnabled, await nine.ConfigureAwait(false));
        var arenaEnabled = settings.ArenaEnabled || current == "arena";
        var arenaState = new HostSeasonState("arena", arenaEnabled, await arena.ConfigureAwait(false));

        // Problems are derived from the finished overview, so it is built with an empty list first
        // and then copied with the real one.
        var overview = new HostOverview(dbUp, connectUp, [sixState, nineState, arenaState],
            ServerStatistics.GetOnlinePlayerCount(servers),
            Uptime(), HostAddresses.From(settings, adminPath),
            licence, seat, DeveloperHub.Version, backup, Array.Empty<HostProblem>());
        return overview with { Problems = Problems(overview, incidents) };
    }

    /// <summary>What is actually wrong with this host, and where to put it right. No green "all healthy" line: it says less than silence.</summary>
    public static IReadOnlyList<HostProblem> Problems(HostOverview overview, IReadOnlyList<CrashIncident> incidents)
    {
        ArgumentNullException.ThrowIfNull(overview);
        ArgumentNullException.ThrowIfNull(incidents);
        var problems = new List<HostProblem>();
        if (!overview.DatabaseUp)
        {
            problems.Add(new HostProblem("The database doesn't answer.", "Cơ sở dữ liệu không trả lời.", "server-logs?tab=files"));
        }
        if (!overview.ConnectServerUp)
        {
            problems.Add(new HostProblem("The connect server doesn't answer, so nobody can log in.", "Connect server không trả lời nên không ai đăng nhập được.", "servers"));
        }
        // s6 gets its own message and is excluded from the loop below, so it is never reported
        // twice.
        var current = overview.Seasons.FirstOrDefault(s => s.Season == "s6");
        if (current is { Running: false })
        {
            problems.Add(new HostProblem(
                "No Season 6.3 game server is running.",
                "Không có game server Season 6.3 nào đang chạy.",
                "servers"));
        }
        foreach (var missing in overview.Seasons.Where(s => s.Enabled && !s.Running && s.Season != "s6"))
        {
            problems.Add(new HostProblem(
                SeasonName(missing.Season) + " is turned on but doesn't answer.",
                SeasonName(missing.Season) + " đã bật nhưng không trả lời.",
                "seasons"));
        }
        if (overview.FolderSeat.IsBlocked)
        {
            problems.Add(new HostProblem(
                "This folder has no place in the server plan: the plan allows fewer folders than are in use.",
                "Thư mục này không có chỗ trong gói máy chủ: gói cho ít thư mục hơn số đang dùng.",
                "server-plan"));
        }

        // A licence file that exists but does not verify, with a message to show.
        var licence = overview.Licence;
        // A missing licence file, or one with no message, adds no problem here.
        if (licence is { IsValid: false, Exists: true } && licence.Message is { Length: > 0 })
        {
            var (en, vi) = ServerPlanText.Problem(licence, true);
            problems.Add(new HostProblem(en, vi, "server-plan"));
        }

        // The three newest unacknowledged crashes.
        foreach (var incident in incidents.Where(i => !i.Acknowledged).OrderByDescending(i => i.OccurredAtUtc).Take(3))
        {
            // An empty summary falls back to the exit code, so every crash line says something.
            problems.Add(new HostProblem(
                $"Server stopped unexpectedly ({incident.OccurredAtSydney} Sydney): "
                    + (incident.SummaryEn.Length > 0 ? incident.SummaryEn : $"exit code {incident.ExitCode}"),
                $"Server dừng bất thường ({incident.OccurredAtSydney} giờ Sydney): "
                    + (incident.SummaryVi.Length > 0 ? incident.SummaryVi : $"mã thoát {incident.ExitCode}"),
                "crash-watch"));
        }
        return problems;
    }

    /// <summary>The newest release, for the sidebar's one dot. Cached one hour; concurrent callers wait on one ask; a failure is retried on the
    /// short backoff and an empty release address never asks.</summary>
    public async Task<HostLatestVersion> GetLatestAsync(bool forceRefresh, CancellationToken cancellationToken = default)
    {
        // With no release address nothing is asked and nothing is cached.
        if (DeveloperHubAddress.LatestRelease.Length == 0)
        {
            return new HostLatestVersion(false, null);
        }
        var now = _clock();
        // This is a fast path without the gate. A stale read only costs one extra pass through the
        // gate, where freshness is checked again.
        if (IsFresh(now, forceRefresh))
        {
            return _latest;
        }
        await _latestGate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // The clock is read again because waiting on the gate can take up to one whole ask.
            now = _clock();
            // Another caller may have filled the cache while this one waited, so it is reused
            // instead of asking twice.
            if (IsFresh(now, forceRefresh))
            {
                return _latest;
            }
            // The ask answers a FALSE for its known failures, so the backoff below is always written.
            var answer = await AskAsync(cancellationToken).ConfigureAwait(false);
            _latest = answer;
            // Freshness is measured from before the ask, which can take up to 12 seconds.
            _latestAt = now;
            // A known answer lasts one hour and a failure five minutes.
            _latestUntil = now + (_latest.Known ? LatestFresh : LatestAfterFailure);
            return _latest;
        }
        finally
        {
            _latestGate.Release();
        }
    }

    /// <summary>What the season is, for people: "Season 9" against the <c>s9</c> the URL carries.</summary>
    internal static string SeasonName(string season)
        => season switch { "s9" => "Season 9", "arena" => "Arena", _ => "Season 6.3" };

    /// <summary>
    /// A forced refresh only skips the cache when the answer is over a minute old. For example, an
    /// answer taken at minute 0 is reused by a forced refresh at 0:40 and asked again at 1:30. An
    /// expired answer is always asked again.
    /// </summary>
    private bool IsFresh(DateTime now, bool forceRefresh) => now < _latestUntil && (!forceRefresh || now - _latestAt <= TimeSpan.FromMinutes(1));

    /// <summary>One known port: a TCP connect. The instance is "up" when it answers inside the probe timeout; "localhost" tries IPv4 first, then IPv6.</summary>
    internal static async Task<bool> ProbeAsync(string host, int port, CancellationToken cancellationToken)
    {
        // Trying "localhost" can cost two timeouts, about 3 seconds, when neither address answers.
        if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
        {
            var v4 = await ProbeOneAsync("127.0.0.1", port, cancellationToken).ConfigureAwait(false);
            return v4 || await ProbeOneAsync("::1", port, cancellationToken).ConfigureAwait(false);
        }
        return await ProbeOneAsync(host, port, cancellationToken).ConfigureAwait(false);
    }

    private static async Task<bool> ProbeOneAsync(string host, int port, CancellationToken cancellationToken)
    {
        try
        {
            using var client = new System.Net.Sockets.TcpClient();
            using var probeTimeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Cancelled at the bound whether the connect answered or hung.
            probeTimeout.CancelAfter(TimeSpan.FromSeconds(1.5));
            await client.ConnectAsync(host, port, probeTimeout.Token).ConfigureAwait(false);
            return true;
        }
        catch (Exception exception) when (exception is System.Net.Sockets.SocketException or OperationCanceledException or IOException or NotSupportedException)
        {
            return false;
        }
    }

    /// <summary>Asks this box's own update endpoint for the latest release; any known failure answers "not known".</summary>
    private async Task<HostLatestVersion> AskAsync(CancellationToken cancellationToken)
    {
        try
        {
            var host = _settings.Load();
            using var client = _http.CreateClient();
            // The HttpClient timeout surfaces as TaskCanceledException, which the catch below
            // turns into "not known".
            client.Timeout = TimeSpan.FromSeconds(12);
            // The request goes to this host's own web port on loopback.
            using var response = await client.GetAsync(new Uri(
                $"http://127.0.0.1:{host.WebPort}/api/control/updates"), cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return new HostLatestVersion(false, null);
            }
            using var document = System.Text.Json.JsonDocument.Parse(await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
            var root = document.RootElement;
            var tag = root.TryGetProperty("latestTag", out var latest) ? latest.GetString() : null;
            // Without a tag the answer is "not known", which gets the short backoff rather than
            // the hour.
            if (string.IsNullOrEmpty(tag))
            {
                return new HostLatestVersion(false, null);
            }
            return new HostLatestVersion(true, new UpdateCheckResult(
                tag, root.TryGetProperty("publishedAtSydney", out var at) ? at.GetString() ?? string.Empty : string.Empty,
                string.Empty, root.TryGetProperty("downloadUrl", out var url) ? url.GetString() ?? string.Empty : string.Empty,
                root.TryGetProperty("isUpdateAvailable", out var newer) && newer.ValueKind == System.Text.Json.JsonValueKind.True));
        }
        catch (Exception exception) when (exception is HttpRequestException or TaskCanceledException or System.Text.Json.JsonException)
        {
            return new HostLatestVersion(false, null);
        }
    }

    private static T? Safe<T>(Func<T?> read)
    {
        try
        {
            return read();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
        {
            return default;
        }
    }

    /// <summary>Uptime of the panel process, read safely.</summary>
    private static TimeSpan Uptime()
    {
        try
        {
            using var me = System.Diagnostics.Process.GetCurrentProcess();
            // Both values are local time, so the difference is the process's running time.
            return DateTime.Now - me.StartTime;
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.ComponentModel.Win32Exception or NotSupportedException)
        {
            // Zero when the start time cannot be read.
            return TimeSpan.Zero;
        }
    }
}
