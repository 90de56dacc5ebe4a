using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// Persists the Combining Leftovers log (newest first, capped at 300 lines) and a pending-rewards map keyed by character id holding GiftCodes' shared
/// <c>GiftCodeOwedReward</c> shape. One <see cref="RenvolorStateStore"/> section, read and written per operation.
/// </summary>
public sealed class CombiningLeftoversStore
{
    private const string SectionKey = "combiningLeftovers";

    static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private CombiningLeftoversStore(RenvolorStateStore store)
    {
        _store = store;
    }

    /// <summary>Opens the store at <paramref name="filePath"/>. A blank path falls back to a fresh temp file.</summary>
    public static CombiningLeftoversStore Open(string filePath)
    {
        // With a blank path, or if Open returns null, each call gets its own new temp file, so
        // nothing is shared between opens or kept across restarts.
        var opened = string.IsNullOrWhiteSpace(filePath)
            ? null
            : RenvolorStateStore.Open(filePath, null);
        if (opened == null)
            opened = new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-leftovers-{Guid.NewGuid():N}.json"), null);

        return new CombiningLeftoversStore(opened);
    }

    /// <summary>The most recent log entries, newest first.</summary>
    public IReadOnlyList<LeftoversLogEntry> RecentLogs(int max = 100)
    {
        // Every operation reads the whole section and, if changing it, writes it back inside the
        // same lock; moving the write outside would let concurrent calls overwrite each other's
        // changes.
        lock (_store.SyncRoot)
        {
            // A missing section reads as empty data.
            var data = _store.ReadSection<CombiningLeftoversStoreData>(SectionKey, JsonOptions) ?? new CombiningLeftoversStoreData();
            return data.Log.Take(max).ToList();
        }
    }

    /// <summary>Prepends <paramref name="entry"/> and trims the log to its newest 300 lines.</summary>
    public void AppendLog(LeftoversLogEntry entry)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<CombiningLeftoversStoreData>(SectionKey, JsonOptions) ?? new CombiningLeftoversStoreData();
            data.Log.Insert(0, entry);
            // Entries are prepended, so trimming from index 300 drops the oldest; with 301
            // entries, one is removed.
            if (data.Log.Count > 300)
                data.Log.RemoveRange(300, data.Log.Count - 300);

            _store.WriteSection(SectionKey, data, JsonOptions);
        }
    }

    /// <summary>Appends <paramref name="reward"/> to the character's pending list.</summary>
    public void AddOwed(string characterId, GiftCodeOwedReward reward)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<CombiningLeftoversStoreData>(SectionKey, JsonOptions) ?? new CombiningLeftoversStoreData();
            if (!data.Owed.TryGetValue(characterId, out var list))
            {
                list = new List<GiftCodeOwedReward>();
                data.Owed[characterId] = list;
            }

            list.Add(reward);
            _store.WriteSection(SectionKey, data, JsonOptions);
        }
    }

    /// <summary>Removes and returns the character's pending rewards (empty if none).</summary>
    public List<GiftCodeOwedReward> TakeOwed(string characterId)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<CombiningLeftoversStoreData>(SectionKey, JsonOptions) ?? new CombiningLeftoversStoreData();
            // When nothing is owed, nothing is written.
            if (!data.Owed.Remove(characterId, out var list) || list.Count == 0)
                return new List<GiftCodeOwedReward>();

            // The removal is saved before the rewards are handed out; ReturnOwed is the way to put
            // back any that could not be paid.
            _store.WriteSection(SectionKey, data, JsonOptions);
            return list;
        }
    }

    /// <summary>Puts <paramref name="rewards"/> back (prepended, in order, at the front of the character's owed list) so they can be paid again later.</summary>
    public void ReturnOwed(string characterId, IReadOnlyList<GiftCodeOwedReward> rewards)
    {
        // An empty list is a no-op and causes no write.
        if (rewards.Count == 0)
            return;

        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<CombiningLeftoversStoreData>(SectionKey, JsonOptions) ?? new CombiningLeftoversStoreData();
            if (!data.Owed.TryGetValue(characterId, out var list))
            {
                list = new List<GiftCodeOwedReward>();
                data.Owed[characterId] = list;
            }

            // Returned rewards go ahead of any added since TakeOwed, keeping their own order, so
            // they are paid first next time.
            list.InsertRange(0, rewards);
            _store.WriteSection(SectionKey, data, JsonOptions);
        }
    }
}

/// <summary>The one persisted section's shape — a bounded log plus a pending-rewards map.</summary>
public sealed class CombiningLeftoversStoreData
{
    public List<LeftoversLogEntry> Log { get; set; } = new();

    /// <summary>Character id → undelivered rewards, oldest first. Keyed case-insensitively.</summary>
    public Dictionary<string, List<GiftCodeOwedReward>> Owed { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
