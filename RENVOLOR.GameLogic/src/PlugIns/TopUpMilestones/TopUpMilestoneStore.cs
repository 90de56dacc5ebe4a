/*
 * Keeps per-account top-up state in one section of a RenvolorStateStore, with one shared instance
 * per resolved file path. Loading rebuilds account keys as lowercase and the reference and step-id
 * sets as case-insensitive. Callers mutate Data, call Changed, then call SaveIfChanged to write
 * the section. Lock is exposed for callers to synchronize on; the store itself takes no lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// Top-up store. Per account it remembers the website references already
/// credited plus which milestone steps were already claimed.
/// </summary>
public sealed class TopUpMilestoneStore
{
    private const string SectionKey = "topUpMilestones";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    private static readonly ConcurrentDictionary<string, TopUpMilestoneStore> Shared =
        new(StringComparer.Ordinal);

    private readonly RenvolorStateStore _stateStore;
    private bool _changed;

    public TopUpMilestoneStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        Data = Load();
    }

    public object Lock { get; } = new();
    public TopUpMilestoneStoreData Data { get; }

    public static TopUpMilestoneStore Open(string fileName)
    {
        // A blank name maps to the empty key and a null file path. Other names resolve relative to
        // the application base directory, so different spellings of one path share an instance.
        var path = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : System.IO.Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(path, p => new TopUpMilestoneStore(p.Length == 0 ? null : p));
    }

    public void Changed() => _changed = true;

    public void SaveIfChanged()
    {
        // With nothing changed, or with no backing store, the flag is cleared and nothing is
        // written.
        if (!_changed || _stateStore is null)
        {
            _changed = false;
            return;
        }

        try
        {
            _stateStore.WriteSection(SectionKey, Data, JsonOptions);
            _changed = false;
        }
        catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException)
        {
            // The changed flag stays set, so a later save retries.
        }
    }

    private TopUpMilestoneStoreData Load()
    {
        if (_stateStore is null)
        {
            return new TopUpMilestoneStoreData();
        }

        var data = _stateStore.ReadSection<TopUpMilestoneStoreData>(SectionKey, JsonOptions) ?? new TopUpMilestoneStoreData();
        // If two stored keys differ only in case, the one enumerated later overwrites the earlier.
        var normalized = new Dictionary<string, TopUpAccountState>(StringComparer.Ordinal);
        foreach (var (key, state) in data.Accounts)
        {
            // Deserialized sets use the default comparer, so they are rebuilt to match references
            // and step ids regardless of case.
            state.CreditedReferences = new HashSet<string>(state.CreditedReferences, StringComparer.OrdinalIgnoreCase);
            state.ClaimedStepIds = new HashSet<string>(state.ClaimedStepIds, StringComparer.OrdinalIgnoreCase);
            normalized[key.ToLowerInvariant()] = state;
        }

        data.Accounts = normalized;
        return data;
    }
}

public sealed class TopUpMilestoneStoreData
{
    public Dictionary<string, TopUpAccountState> Accounts { get; set; } = new(StringComparer.Ordinal);
}
