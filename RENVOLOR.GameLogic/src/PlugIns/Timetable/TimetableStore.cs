/*
 * Keeps the most recent Find GM winners in the "timetable" section of a shared state store. Open
 * falls back to a new temp-folder file when the path is blank or the store opens as null. Callers
 * always get a working instance, but in that case winners are not kept at the configured path.
 * Recording and reading both lock the store's SyncRoot, so the read-modify-write in
 * RecordFindGmWinner cannot interleave with other code that holds the same lock.
 */
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public sealed class TimetableStore
{
    private const string SectionKey = "timetable";
    /// <summary>
    /// The list is kept newest first and capped at this many entries.
    /// </summary>
    private const int MaxStoredWinners = 20;

    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        WriteIndented = false
    };

    private readonly RenvolorStateStore _store;

    private TimetableStore(RenvolorStateStore store)
    {
        _store = store;
    }

    public static TimetableStore Open(string filePath)
    {
        // A null result from RenvolorStateStore.Open is also handled by the fallback below.
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath, null);
        if (store is null)
        {
            store = new RenvolorStateStore(
                Path.Combine(Path.GetTempPath(), $"renvolor-timetable-{Guid.NewGuid():N}.json"),
                null);
        }

        return new TimetableStore(store);
    }

    public void RecordFindGmWinner(string characterName, string mapName, int coins, string coinType, int zen, DateTime utcNow)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<TimetableStoreData>(SectionKey, JsonOptions) ?? new TimetableStoreData();
            // Inserting at index 0 keeps the newest entry first. The entries beyond the cap are
            // trimmed from the end; with 21 entries, RemoveRange(20, 1) drops only the oldest.
            data.FindGmWinners.Insert(0, new FindGmWinnerEntry
            {
                CharacterName = characterName,
                MapName = mapName,
                Coins = coins,
                CoinType = coinType,
                Zen = zen,
                WonAtUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc)
            });

            if (data.FindGmWinners.Count > MaxStoredWinners)
            {
                data.FindGmWinners.RemoveRange(MaxStoredWinners, data.FindGmWinners.Count - MaxStoredWinners);
            }

            _store.WriteSection(SectionKey, data, JsonOptions);
        }
    }

    public IReadOnlyList<FindGmWinnerEntry> ReadFindGmWinners()
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<TimetableStoreData>(SectionKey, JsonOptions) ?? new TimetableStoreData();
            // Returns copies, so callers cannot change the stored entries. Each time is labelled
            // UTC again whatever kind it was read back with.
            return data.FindGmWinners
                .Select(w => new FindGmWinnerEntry
                {
                    CharacterName = w.CharacterName,
                    MapName = w.MapName,
                    Coins = w.Coins,
                    CoinType = w.CoinType,
                    Zen = w.Zen,
                    WonAtUtc = DateTime.SpecifyKind(w.WonAtUtc, DateTimeKind.Utc)
                })
                .ToList();
        }
    }
}

/// <summary>
/// The JSON shape stored under the section key; a missing section is treated as an empty list.
/// </summary>
public sealed class TimetableStoreData
{
    public List<FindGmWinnerEntry> FindGmWinners { get; set; } = new();
}
