using System.Globalization;

namespace RENVOLOR.Launcher;

/// <summary>
/// The launch percentage: pure functions over (phase, marker, seconds).
/// Inside the server start the band is advanced by server milestone markers
/// and time-decays within each, with separate tables for a first start and
/// every later start.
/// </summary>
internal static class LaunchProgress
{
    /// <summary>
    /// Flooring the fraction and capping below each band's ceiling keeps the
    /// value conservative; only the explicit Ready phase may show 100.
    /// </summary>
    public static int Percent(LaunchPhase phase, ServerMarker marker, bool firstStart, double segmentSeconds)
    {
        // Both server tables hold every ServerMarker, so the lookup cannot miss.
        var (floor, ceiling, tau) = phase switch
        {
            LaunchPhase.Preparing => new Segment(0.0, 5.0, 3.0),
            LaunchPhase.CreatingDatabase => new Segment(5.0, 20.0, 45.0),
            LaunchPhase.StartingDatabase => new Segment(20.0, 25.0, 4.0),
            LaunchPhase.StartingServer => (firstStart ? FirstStart : LaterStart)[marker],
            LaunchPhase.WaitingPorts => new Segment(95.0, 99.0, 5.0),
            _ => new Segment(100.0, 100.0, 1.0),
        };
        // Ready returns 100 here because the formula's "ceiling - 1" cap would yield 99.
        if (phase == LaunchPhase.Ready)
        {
            return 100;
        }
        // Negative seconds count as zero, which gives the band floor.
        var elapsed = Math.Max(0, segmentSeconds);
        // For example, Preparing at 3 s gives 0 + 5 × (1 − e⁻¹) ≈ 3.16, so 3. Long waits approach
        // the ceiling but stop one below it, e.g. 19 for CreatingDatabase.
        return (int)Math.Min(Math.Floor(floor + (ceiling - floor) * (1 - Math.Exp(-elapsed / tau))), ceiling - 1);
    }

    /// <summary>
    /// Maps a server output line to the milestone it marks, or null.
    /// </summary>
    public static ServerMarker? MarkerFromLine(string line)
    {
        // The first match wins, and matching is case-sensitive.
        if (line.Contains("Creating host", StringComparison.Ordinal))
            return ServerMarker.CreatingHost;
        if (line.Contains("is getting (re-)initialized", StringComparison.Ordinal))
            return ServerMarker.DatabaseInit;
        if (line.Contains("...initialization finished.", StringComparison.Ordinal))
            return ServerMarker.DatabaseInitDone;
        if (line.Contains("Host created", StringComparison.Ordinal))
            return ServerMarker.HostCreated;
        if (line.Contains("Starting host", StringComparison.Ordinal))
            return ServerMarker.StartingHost;
        if (line.Contains("Host started", StringComparison.Ordinal))
            return ServerMarker.HostStarted;
        // Both parts must appear, including their spaces.
        if (line.Contains("Game Server ", StringComparison.Ordinal)
            && line.Contains(" initialized", StringComparison.Ordinal))
            return ServerMarker.GameServerInitialized;
        return null;
    }

    public static string FormatBar(int percent, string text, int barWidth = 20)
    {
        // Out-of-range input is clamped, so −5 shows as 0 and 130 as 100.
        percent = Math.Clamp(percent, 0, 100);
        // Integer division floors the fill. For example, 57% of 20 is 11 '#' and 9 '-'.
        var filled = percent * barWidth / 100;
        return string.Create(CultureInfo.InvariantCulture,
            $"[{new string('#', filled)}{new string('-', barWidth - filled)}] {percent,3}%  {text}");
    }

    /// <summary>
    /// Per-start, per-segment bands and time constants; the database
    /// initialisation segment has the long time constant.
    /// </summary>
    private static readonly Dictionary<ServerMarker, Segment> FirstStart = new()
    {
        [ServerMarker.None] = new(25, 30, 8),
        [ServerMarker.CreatingHost] = new(30, 33, 3),
        [ServerMarker.HostCreated] = new(33, 35, 3),
        [ServerMarker.DatabaseInit] = new(35, 80, 150),
        [ServerMarker.DatabaseInitDone] = new(80, 87, 10),
        [ServerMarker.StartingHost] = new(87, 92, 30),
        [ServerMarker.HostStarted] = new(92, 94, 20),
        [ServerMarker.GameServerInitialized] = new(94, 95, 10),
    };

    private static readonly Dictionary<ServerMarker, Segment> LaterStart = new()
    {
        [ServerMarker.None] = new(25, 30, 5),
        [ServerMarker.CreatingHost] = new(30, 45, 8),
        [ServerMarker.HostCreated] = new(45, 65, 12),
        [ServerMarker.DatabaseInit] = new(65, 80, 150),
        [ServerMarker.DatabaseInitDone] = new(80, 87, 10),
        [ServerMarker.StartingHost] = new(65, 85, 20),
        [ServerMarker.HostStarted] = new(85, 93, 15),
        [ServerMarker.GameServerInitialized] = new(93, 95, 10),
    };

    private readonly record struct Segment(double Floor, double Ceiling, double Tau);
}
