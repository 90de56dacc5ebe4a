/*
 * Keeps a count of completed mines and a newest-first log of at most 50 entries in the "qol"
 * section of a RenvolorStateStore. Open chooses the backing file. Snapshot reads the section, and
 * RecordMine reads, changes and writes it back. Both work under the store's SyncRoot lock, so two
 * RecordMine calls cannot interleave and lose an increment.
 */
using System.Globalization;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Mining history and statistics persisted by <see cref="QolStore"/>.</summary>
public sealed class QolState
{
    public long TotalMinesCompleted { get; set; }
    public List<string> RecentMineLogs { get; set; } = [];
}

/// <summary>Manages persistence for <see cref="QolState"/> using the shared RENVOLOR state store.</summary>
public sealed class QolStore
{
    private const string SectionKey = "qol";
    private const int MaxLogEntries = 50;

    private readonly RenvolorStateStore _stateStore;

    private QolStore(RenvolorStateStore stateStore)
    {
        _stateStore = stateStore;
    }

    public static QolStore Open(string? filePath)
    {
        // With a blank path, or a null result from RenvolorStateStore.Open, a temp file with a
        // fresh GUID name is used, so a later Open never finds that data again.
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-qol-{Guid.NewGuid():N}.json"));
        return new QolStore(store);
    }

    public QolState Snapshot()
    {
        lock (_stateStore.SyncRoot)
        {
            // A missing section yields an empty state, never null.
            return _stateStore.ReadSection<QolState>(SectionKey, JsonOptions) ?? new QolState();
        }
    }

    public void RecordMine(string characterName, string rewardName, DateTime utcNow)
    {
        var timeZone = RenvolorStateStore.ResolveTimeZone(null);
        var localTime = RenvolorStateStore.ToTimeZone(utcNow, timeZone);
        // The timestamp is formatted with the invariant culture, giving entries like "[yyyy-MM-dd
        // HH:mm:ss] name: reward" in the resolved time zone.
        var logEntry = $"[{localTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}] {characterName}: {rewardName}";

        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<QolState>(SectionKey, JsonOptions) ?? new QolState();
            state.TotalMinesCompleted++;

            // The newest entry goes to index 0. When the list reaches 51 entries, Take keeps
            // indexes 0 to 49, which drops the oldest entry.
            state.RecentMineLogs.Insert(0, logEntry);
            if (state.RecentMineLogs.Count > MaxLogEntries)
            {
                state.RecentMineLogs = state.RecentMineLogs.Take(MaxLogEntries).ToList();
            }

            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
}
