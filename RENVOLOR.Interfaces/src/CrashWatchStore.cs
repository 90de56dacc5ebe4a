namespace RENVOLOR.Interfaces;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

// Bounded crash-incident log stored as crash-incidents.json. Writes go through a temp file that then
// replaces the log; the cap keeps the file small and the store bounded.
public static class CrashWatchStore
{
    /// <summary>
    /// This one lock serializes every save directory in this process only; it does not guard
    /// against other processes.
    /// </summary>
    private static readonly object Gate = new();
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };
    /// <summary>
    /// Newest-first cap: with 51 entries after an insert, the one at index 50 (the oldest) is
    /// dropped.
    /// </summary>
    private const int MaxStoredIncidents = 50;

    // Reads, prepends, caps. Returns the resulting list so callers don't re-read.
    public static IReadOnlyList<CrashIncident> RecordIncident(string saveDirectory, CrashIncident incident)
    {
        lock (Gate)
        {
            var list = ReadLocked(saveDirectory);
            // The new incident goes first whatever its timestamp; the next read re-sorts by
            // OccurredAtUtc.
            list.Insert(0, incident);
            if (list.Count > MaxStoredIncidents) list.RemoveRange(MaxStoredIncidents, list.Count - MaxStoredIncidents);
            WriteLocked(saveDirectory, list);
            return list;
        }
    }

    public static IReadOnlyList<CrashIncident> ListIncidents(string saveDirectory)
    {
        lock (Gate) return ReadLocked(saveDirectory);
    }

    // Marks every incident as seen. Returns how many were newly acknowledged.
    public static int AcknowledgeAll(string saveDirectory)
    {
        lock (Gate)
        {
            var list = ReadLocked(saveDirectory);
            int count = 0;
            foreach (var incident in list)
            {
                if (!incident.Acknowledged) { incident.Acknowledged = true; count++; }
            }
            // Writes only when something changed, so a fully acknowledged log is never rewritten.
            if (count > 0) WriteLocked(saveDirectory, list);
            return count;
        }
    }

    private static string FilePath(string saveDirectory) => Path.Combine(saveDirectory, "crash-incidents.json");

    private static List<CrashIncident> ReadLocked(string saveDirectory)
    {
        var path = FilePath(saveDirectory);
        if (!File.Exists(path)) return [];
        try
        {
            // A missing, unreadable or malformed file reads as empty, and the next write replaces
            // it.
            return JsonSerializer.Deserialize<List<CrashIncident>>(File.ReadAllText(path))?
                .OrderByDescending(i => i.OccurredAtUtc).ToList() ?? [];
        }
        catch (Exception ex) when (ex is IOException or JsonException)
        {
            return [];
        }
    }

    private static void WriteLocked(string saveDirectory, List<CrashIncident> list)
    {
        Directory.CreateDirectory(saveDirectory);
        var path = FilePath(saveDirectory);
        var temp = path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(list, JsonOptions));
        // The log is swapped whole for the temp file, never truncated and rewritten in place.
        File.Move(temp, path, overwrite: true);
    }
}
