/*
 * Persists Season 9 event bookkeeping as one JSON section of a shared state store: the last
 * claimed schedule slot per event, the last Uruk guard spawn time, a queue of owed rewards and a
 * capped run history. Every mutating method takes the store's SyncRoot lock, reads the section,
 * falls back to an empty state when none exists, changes it and writes it back. This serializes
 * each read-modify-write against other callers that use that lock. Callers obtain an instance
 * through Open.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.Timetable;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

/// <summary>
/// Shape of the serialized section; all collections start empty, so a fresh state needs no null
/// checks.
/// </summary>
public sealed class SeasonNineEventsState
{
    public Dictionary<string, string> LastSlotByEvent { get; set; } =
        new(StringComparer.Ordinal);
    public DateTime? LastUrukGuardSpawnUtc { get; set; }
    public List<S9EventOwedReward> OwedRewards { get; set; } = [];
    public List<S9EventHistoryEntry> History { get; set; } = [];
}

/// <summary>
/// RenvolorStateStore-backed persistence for S9 event schedule dedupe, owed reward queue and
/// run history, kept together in one JSON section "s9Events".
/// </summary>
public sealed class SeasonNineEventsStore
{
    private const string SectionKey = "s9Events";
    private const int MaxHistoryEntries = 100;
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _stateStore;

    private SeasonNineEventsStore(RenvolorStateStore stateStore) => _stateStore = stateStore;

    public static SeasonNineEventsStore Open(string path)
    {
        var store = string.IsNullOrWhiteSpace(path) ? null : RenvolorStateStore.Open(path);
        // A blank path, or an Open call that returns null, falls back to a store in a uniquely
        // named temp file.
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-s9e-{Guid.NewGuid():N}.json"));
        return new SeasonNineEventsStore(store);
    }

    public SeasonNineEventsState Snapshot()
    {
        lock (_stateStore.SyncRoot)
            return _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
    }

    /// <summary>
    /// Returns true and records slotKey only when it differs from the slot last stored for
    /// eventKey. Only one slot per event is kept, so the sequence A, B, A claims three times, while
    /// A, A claims once.
    /// </summary>
    public bool TryClaimScheduleSlot(string eventKey, string slotKey)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(eventKey);
        ArgumentException.ThrowIfNullOrWhiteSpace(slotKey);
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
            if (state.LastSlotByEvent.TryGetValue(eventKey, out var last) &&
                string.Equals(last, slotKey, StringComparison.Ordinal))
                return false;
            state.LastSlotByEvent[eventKey] = slotKey;
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
            return true;
        }
    }

    public void QueueOwedReward(S9EventOwedReward reward)
    {
        ArgumentNullException.ThrowIfNull(reward);
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
            state.OwedRewards.Add(reward);
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    public List<S9EventOwedReward> GetOwedRewardsFor(string loginName, string characterName)
    {
        // Reads through Snapshot, so filtering runs outside the lock. Login names match
        // case-insensitively, and a reward with a blank CharacterName belongs to every character
        // of that login.
        return Snapshot().OwedRewards
            .Where(r => string.Equals(r.LoginName, loginName, StringComparison.OrdinalIgnoreCase) &&
                        (string.IsNullOrWhiteSpace(r.CharacterName) || string.Equals(r.CharacterName, characterName, StringComparison.OrdinalIgnoreCase)))
            .ToList();
    }

    public void RemoveOwedReward(string rewardId)
    {
        // Blank ids are ignored; otherwise every reward with that exact id is removed, and the
        // section is written even if none matched.
        if (string.IsNullOrWhiteSpace(rewardId)) return;
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
            state.OwedRewards.RemoveAll(r => string.Equals(r.RewardId, rewardId, StringComparison.Ordinal));
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    /// <summary>
    /// Append one history entry (newest-first). Retains the latest 100 runs and
    /// trims older ones. CompletedAtSydney is populated from CompletedAtUtc (or the
    /// current time if that is unset) if the caller left it blank.
    /// </summary>
    public void RecordHistory(S9EventHistoryEntry entry)
    {
        ArgumentNullException.ThrowIfNull(entry);
        if (string.IsNullOrWhiteSpace(entry.CompletedAtSydney))
        {
            // The Sydney time is computed before the lock is taken and is written into the
            // caller's own entry object.
            var tz = TimetableEngine.ResolveTimeZone("Australia/Sydney");
            var completedUtc = DateTime.SpecifyKind(
                entry.CompletedAtUtc == default ? DateTime.UtcNow : entry.CompletedAtUtc, DateTimeKind.Utc);
            entry.CompletedAtSydney = TimeZoneInfo.ConvertTimeFromUtc(completedUtc, tz)
                .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
            // The newest entry goes first. For example, with 100 entries stored, the insert makes
            // 101 and RemoveRange drops the one at index 100, the oldest.
            state.History.Insert(0, entry);
            if (state.History.Count > MaxHistoryEntries)
                state.History.RemoveRange(MaxHistoryEntries, state.History.Count - MaxHistoryEntries);
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    public bool TryClaimUrukGuardCooldown(DateTime utcNow, int cooldownSeconds)
    {
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<SeasonNineEventsState>(SectionKey, JsonOptions) ?? new SeasonNineEventsState();
            // The cooldown never drops below 10 seconds. For example, cooldownSeconds 5 with the
            // last spawn 8 seconds ago returns false; at 10 seconds or more the method claims the
            // spawn and stores utcNow as UTC.
            var cooldown = TimeSpan.FromSeconds(Math.Max(10, cooldownSeconds));
            if (state.LastUrukGuardSpawnUtc is { } last && utcNow - last < cooldown) return false;
            state.LastUrukGuardSpawnUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
            return true;
        }
    }
}
