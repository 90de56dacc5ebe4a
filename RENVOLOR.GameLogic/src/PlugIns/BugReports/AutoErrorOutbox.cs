/*
 * Keeps auto-error groups as small JSON files in per-season folders until a receiver confirms
 * them. TryApprove writes a group's hub message as <id>.pending, ReadPending gathers the oldest
 * pending files into a batch, and MarkAccepted renames the accepted ones to <id>.sent. ReadStatus
 * reads a group's queued and forwarded times back from those files' timestamps. The public
 * overloads resolve the outbox root themselves, while the internal ones take it as a parameter.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Durable receipt state for auto-error deliveries.  Approved groups wait as
/// pending files until the receiver accepts their ids, and only then are
/// marked as sent.
/// </summary>
public static class AutoErrorOutbox
{
    /// <summary>
    /// Holds the existence checks, the 500-file cap and the write together within this process.
    /// </summary>
    private static readonly object Gate = new();
    /// <summary>
    /// The only folders Paths accepts and ReadPending scans.
    /// </summary>
    private static readonly string[] Seasons = ["s6", "s9", "arena"];

    public sealed record Entry(Guid Id, string Season, JsonObject Message);

    public static bool TryApprove(AutoErrorGroup group, string season)
        => TryApprove(group, season, ResolveRoot());

    public static void ReadStatus(AutoErrorGroup group, string season)
    {
        var (pending, sent) = Paths(ResolveRoot(), season, group.ApprovalId);
        var delivered = new FileInfo(sent);
        // A .sent file gives both times, with its last write set by MarkAccepted; otherwise a
        // .pending file gives only the queued time, and with neither file the group is left
        // unchanged.
        if (delivered.Exists)
        {
            group.QueuedUtc = delivered.CreationTimeUtc;
            group.ForwardedUtc = delivered.LastWriteTimeUtc;
            return;
        }
        if (File.Exists(pending)) group.QueuedUtc = File.GetLastWriteTimeUtc(pending);
    }
    public static List<Entry> ReadPending() => ReadPending(ResolveRoot());

    public static void MarkAccepted(
        IReadOnlyList<Entry> batch,
        IReadOnlySet<Guid> accepted)
        => MarkAccepted(batch, accepted, ResolveRoot());

    internal static bool TryApprove(AutoErrorGroup group, string season, string root)
    {
        // An empty id has no file name to claim.
        if (group.ApprovalId == Guid.Empty) return false;
        var (pending, sent) = Paths(root, season, group.ApprovalId);
        var directory = Path.GetDirectoryName(pending)!;
        lock (Gate)
        {
            Directory.CreateDirectory(directory);
            // Refuses a group already pending or sent, and stops once a season folder holds 500
            // pending files; Take(500) avoids counting beyond the cap.
            if (File.Exists(pending) || File.Exists(sent)
                || Directory.EnumerateFiles(directory, "*.pending").Take(500).Count() >= 500)
                return false;
            // Writing and flushing a uniquely named temporary file before the rename keeps
            // half-written .pending files out of ReadPending.
            var temporary = Path.Combine(directory, $"{Guid.NewGuid():N}.tmp");
            try
            {
                using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    JsonSerializer.Serialize(stream, AutoErrorEngine.HubMessage(group, season));
                    stream.Flush(true);
                }
                // After a successful move the temporary path is gone, so the finally only removes
                // leftovers from a failed write or move.
                File.Move(temporary, pending);
                return true;
            }
            finally { File.Delete(temporary); }
        }
    }

    internal static List<Entry> ReadPending(string root)
    {
        var files = new List<(string Season, FileInfo File)>();
        foreach (var season in Seasons)
        {
            var folder = new DirectoryInfo(Path.Combine(root, season));
            if (folder.Exists)
                files.AddRange(folder.EnumerateFiles("*.pending").Select(file => (season, file)));
        }
        var batch = new List<Entry>();
        // Oldest first, with an ordinal name tiebreak, so repeated reads keep the same order.
        foreach (var (season, file) in files.OrderBy(x => x.File.LastWriteTimeUtc)
                     .ThenBy(x => x.File.Name, StringComparer.Ordinal))
        {
            if (batch.Count == 50) break;
            // The name must be an N-format Guid, the file at most 1024 bytes, and the content must
            // repeat that id and season, e.g. s9/<id>.pending needs approval <id> and season s9.
            if (!Guid.TryParseExact(Path.GetFileNameWithoutExtension(file.Name), "N", out var id)
                || file.Length > 1024) continue;
            try
            {
                if (JsonNode.Parse(File.ReadAllText(file.FullName)) is JsonObject message
                    && (string?)message["approval"] == id.ToString("N")
                    && (string?)message["season"] == season)
                    batch.Add(new Entry(id, season, message));
            }
            catch (Exception ex) when (ex is IOException or JsonException or InvalidOperationException)
            {
                // Malformed manual files are skipped without corrupting the batch.
            }
        }
        return batch;
    }

    internal static void MarkAccepted(
        IReadOnlyList<Entry> batch,
        IReadOnlySet<Guid> accepted,
        string root)
    {
        foreach (var entry in batch.Where(e => accepted.Contains(e.Id)))
        {
            var (pending, sent) = Paths(root, entry.Season, entry.Id);
            // Entries already moved by an earlier call are skipped, so the same batch can be
            // acknowledged twice.
            if (!File.Exists(pending)) continue;
            File.Move(pending, sent);
            File.SetLastWriteTimeUtc(sent, DateTime.UtcNow);
        }
    }

    private static (string Pending, string Sent) Paths(string root, string season, Guid id)
    {
        if (!Seasons.Contains(season)) throw new ArgumentOutOfRangeException(nameof(season));
        var basePath = Path.Combine(root, season, id.ToString("N"));
        return (basePath + ".pending", basePath + ".sent");
    }

    private static string ResolveRoot()
    {
        // A secondary instance uses the parent of its configured state folder.
        var configured = Path.GetDirectoryName(RenvolorStateStore.ResolveStateFilePath("renvolor-state.json"))!;
        return Path.Combine(
            RENVOLOR.Interfaces.RenvolorSeasonInstance.IsSecondary
                ? Path.GetDirectoryName(configured)!
                : configured,
            "auto-error-outbox");
    }
}
