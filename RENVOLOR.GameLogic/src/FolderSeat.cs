using System.Globalization;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The licence's folder seats: how many install folders of this machine may run the server at
/// once. Each running folder holds its claim in a seat file that it renews; while the hub's
/// folder limit is in force, only the first <see cref="FolderSeatStatus.Allowed"/> claims (by
/// claim time) hold a seat, and a folder without one is blocked: it admits no players.
/// </summary>
public static class FolderSeat
{
    /// <summary>A claim not renewed for this long belongs to a folder that stopped.</summary>
    private static readonly TimeSpan ClaimLifetime = TimeSpan.FromMinutes(2);

    /// <summary>How long one evaluation is reused.</summary>
    private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(30);

    private static readonly object SyncRoot = new();

    private static (DateTime AtUtc, FolderSeatStatus Status)? cached;

    /// <summary>Gets or sets the folder of the machine's seat files; by default a folder in the temporary folder.</summary>
    public static string SeatDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "renvolor-folder-seats");

    /// <summary>Gets the seat state of this folder, renewing its claim.</summary>
    public static FolderSeatStatus Status
    {
        get
        {
            var now = DateTime.UtcNow;
            lock (SyncRoot)
            {
                if (cached is { } c && now - c.AtUtc < CacheTime && now >= c.AtUtc)
                {
                    return c.Status;
                }

                var status = Evaluate(now);
                cached = (now, status);
                return status;
            }
        }
    }

    /// <summary>Gets whether the folder limit is in force and this folder holds no seat.</summary>
    public static bool IsBlocked => Status.IsBlocked;

    private static FolderSeatStatus Evaluate(DateTime nowUtc)
    {
        var enforced = DeveloperHub.FolderLimitEnforced(nowUtc);
        var allowed = Math.Max(1, LicensedPlayerLimit.FoldersAllowed(nowUtc));
        var own = OwnCode();
        try
        {
            Directory.CreateDirectory(SeatDirectory);
            var ownFile = Path.Combine(SeatDirectory, own + ".seat");
            if (!File.Exists(ownFile) || nowUtc - File.GetLastWriteTimeUtc(ownFile) >= ClaimLifetime)
            {
                // A new or lapsed claim starts now, behind the folders already holding theirs.
                File.WriteAllText(ownFile, nowUtc.Ticks.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                File.SetLastWriteTimeUtc(ownFile, nowUtc);
            }

            var claims = Directory.GetFiles(SeatDirectory, "*.seat")
                .Where(f => nowUtc - File.GetLastWriteTimeUtc(f) < ClaimLifetime)
                .Select(f => (Code: Path.GetFileNameWithoutExtension(f), ClaimedTicks: ReadTicks(f)))
                .OrderBy(c => c.ClaimedTicks)
                .ThenBy(c => c.Code, StringComparer.Ordinal)
                .ToList();
            var index = claims.FindIndex(c => c.Code == own);
            var others = claims.Where(c => c.Code != own).Select(c => c.Code).ToList();
            return new FolderSeatStatus(enforced, allowed, index >= 0 && index < allowed, others);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Without the seat files it is unknown whether this folder holds a seat.
            return new FolderSeatStatus(enforced, allowed, null, []);
        }
    }

    private static long ReadTicks(string file)
    {
        try
        {
            return long.TryParse(File.ReadAllText(file), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks) ? ticks : long.MaxValue;
        }
        catch (IOException)
        {
            return long.MaxValue;
        }
    }

    private static string OwnCode()
        => DeveloperHub.FolderCode.Length > 0
            ? DeveloperHub.FolderCode
            : FolderIdentity.CodeForSaveDirectory(RenvolorSaveFolder.Default.Directory);
}

/// <summary>
/// The seat state of this folder: whether the folder limit is in force, how many folders the
/// licence allows, whether this folder holds a seat (null when unknown), and the other folders
/// holding a claim.
/// </summary>
public sealed record FolderSeatStatus(bool Enforced, int Allowed, bool? HasSeat, IReadOnlyList<string> OtherHolders)
{
    /// <summary>Gets whether the limit is in force and this folder is known to hold no seat.</summary>
    public bool IsBlocked => this.Enforced && this.HasSeat == false;

    /// <summary>Gets this computer's id, as the developer hub knows it.</summary>
    public string MachineId => DeveloperHub.MachineId;
}
