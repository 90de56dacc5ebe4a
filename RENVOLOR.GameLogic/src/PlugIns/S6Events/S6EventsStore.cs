using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Persistence layer for the S6 Events plugin. The state lives in one
/// section of a <see cref="RenvolorStateStore"/> file, keyed by the plugin's
/// own section key.
/// </summary>
public sealed class S6EventsStore
{
    /// <summary>
    /// Name of this plugin's section in the shared state file; changing it orphans previously saved
    /// state.
    /// </summary>
    private const string SectionKey = "s6Events";
    private const int MaxHistoryEntries = 100;

    /// <summary>JSON options for the section — no indentation keeps the
    /// file compact.</summary>
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        WriteIndented = false
    };

    /// <summary>
    /// Shared with other sections, so every read-modify-write here holds its SyncRoot for the whole
    /// cycle.
    /// </summary>
    private readonly RenvolorStateStore _stateStore;

    private S6EventsStore(RenvolorStateStore stateStore)
    {
        _stateStore = stateStore;
    }

    /// <summary>Creates a store at the given path. A blank path, or a path
    /// that cannot be opened, falls back to a throwaway file in the OS
    /// temp directory.</summary>
    public static S6EventsStore Open(string path)
    {
        // RenvolorStateStore.Open can return null; both that and a blank path fall back to a temp
        // file.
        var stateStore = string.IsNullOrWhiteSpace(path) ? null : RenvolorStateStore.Open(path);
        if (stateStore is null)
        {
            // A fresh GUID name each time means nothing saved in a fallback file is read back by a
            // later Open.
            var tempPath = Path.Combine(Path.GetTempPath(), $"renvolor-s6e-{Guid.NewGuid():N}.json");
            stateStore = new RenvolorStateStore(tempPath);
        }

        return new S6EventsStore(stateStore);
    }

    /// <summary>Returns a freshly read copy of the persisted state. Changes
    /// made to the returned object are not saved.</summary>
    public S6EventsState Snapshot()
    {
        // Locked so a read never lands midway through another method's read-modify-write.
        lock (_stateStore.SyncRoot)
        {
            var section = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions);
            return section ?? new S6EventsState();
        }
    }

    /// <summary>Enqueue a payout the dispatcher should fulfil on the
    /// recipient's next login (or immediately, if they're online).</summary>
    public void QueueOwedReward(S6EventsOwedReward reward)
    {
        ArgumentNullException.ThrowIfNull(reward);
        lock (_stateStore.SyncRoot)
        {
            // Reading, changing and writing under one lock stops two concurrent callers from each
            // dropping the other's addition.
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            state.OwedRewards.Add(reward);
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    /// <summary>List owed rewards targeted at a given account + (optional)
    /// character.</summary>
    public List<S6EventsOwedReward> GetOwedRewardsFor(string loginName, string characterName)
    {
        // Filters a copy, so no lock is needed. A reward with a blank CharacterName matches any
        // character on that login.
        var state = Snapshot();
        return state.OwedRewards
            .Where(r => string.Equals(r.LoginName, loginName, StringComparison.OrdinalIgnoreCase) &&
                        (string.IsNullOrWhiteSpace(r.CharacterName)
                         || string.Equals(r.CharacterName, characterName, StringComparison.OrdinalIgnoreCase)))
            .ToList();
    }

    /// <summary>Remove a payout once it has been delivered, so it is not
    /// delivered twice.</summary>
    public void RemoveOwedReward(string rewardId)
    {
        if (string.IsNullOrWhiteSpace(rewardId)) return;
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // Ordinal, case-sensitive match; every entry with the id is removed, duplicates
            // included.
            state.OwedRewards.RemoveAll(r => string.Equals(r.RewardId, rewardId, StringComparison.Ordinal));
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    /// <summary>Claim the scheduled slot. Returns true only the first
    /// time a given slot key is asked for — so ticks that overlap the
    /// boundary don't double-fire the same event.</summary>
    public bool TryClaimScheduleSlot(string slotKey)
    {
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // Only the latest key is remembered: claiming "A", then "B", then "A" again returns
            // true the third time.
            if (string.Equals(state.LastTriggeredSlotKey, slotKey, StringComparison.Ordinal)) return false;
            state.LastTriggeredSlotKey = slotKey;
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
            return true;
        }
    }

    /// <summary>Records an LMS win at the front of the history. The history
    /// is capped at <see cref="MaxHistoryEntries"/> so the JSON file never
    /// bloats across restarts.</summary>
    public void RecordLmsWin(S6EventsLmsWinEntry entry)
    {
        ArgumentNullException.ThrowIfNull(entry);
        // Filled in only when the caller left it blank; done outside the lock because it touches
        // no stored state.
        if (string.IsNullOrWhiteSpace(entry.CompletedAtSydney))
        {
            var tz = RENVOLOR.GameLogic.PlugIns.Timetable.TimetableEngine.ResolveTimeZone("Australia/Sydney");
            // SpecifyKind is needed because ConvertTimeFromUtc throws for a Local-kind value.
            var sydney = TimeZoneInfo.ConvertTimeFromUtc(
                DateTime.SpecifyKind(entry.CompletedAtUtc, DateTimeKind.Utc), tz);
            entry.CompletedAtSydney = sydney.ToString("yyyy-MM-dd HH:mm:ss 'Sydney'",
                System.Globalization.CultureInfo.InvariantCulture);
        }

        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // Overwritten even when the entry is older than the value already stored.
            state.LastLmsCompletedUtc = entry.CompletedAtUtc;
            // Newest first, so trimming keeps the first 100 and drops the oldest: at 101 entries,
            // index 100 goes.
            state.LmsHistory.Insert(0, entry);
            if (state.LmsHistory.Count > MaxHistoryEntries)
            {
                state.LmsHistory = state.LmsHistory.Take(MaxHistoryEntries).ToList();
            }
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }

    /// <summary>Claim the Lorencia auto-event scheduled slot. Returns true
    /// only the first time a given slot key is asked for.</summary>
    public bool TryClaimLorenScheduleSlot(string slotKey)
    {
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // Tracked apart from the LMS key, so both schedules can claim the same slot key.
            if (string.Equals(state.LastLorenTriggeredSlotKey, slotKey, StringComparison.Ordinal)) return false;
            state.LastLorenTriggeredSlotKey = slotKey;
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
            return true;
        }
    }

    /// <summary>Claims a character's server-wide XMas gift slot, honouring the
    /// per-character cooldown.</summary>
    public bool TryClaimXMasGift(string characterName, int cooldownMinutes, DateTime utcNow, out DateTime nextAvailableUtc)
    {
        // Stays utcNow on success and for a blank name; it is only moved when the cooldown
        // refuses.
        nextAvailableUtc = utcNow;
        if (string.IsNullOrWhiteSpace(characterName)) return false;

        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // A cooldown of zero or less disables the check. With the last gift at 10:00 and 60
            // minutes, a claim at 10:30 fails with next 11:00; at exactly 11:00 it succeeds.
            if (cooldownMinutes > 0
                && state.LastXMasGiftUtcByCharacter.TryGetValue(characterName, out var lastGift)
                && lastGift.AddMinutes(cooldownMinutes) > utcNow)
            {
                nextAvailableUtc = lastGift.AddMinutes(cooldownMinutes);
                return false;
            }

            // Stamped only on success, so a refused attempt never extends the cooldown.
            state.LastXMasGiftUtcByCharacter[characterName] = utcNow;
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
            return true;
        }
    }

    /// <summary>Loads the durable Mu Rummy game for a character.</summary>
    public MuRummyGameState? GetMuRummyGame(string characterName)
    {
        if (string.IsNullOrWhiteSpace(characterName)) return null;
        lock (_stateStore.SyncRoot)
        {
            // Read-only: a missing section yields null and nothing is written.
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions);
            return state?.MuRummyGames.TryGetValue(characterName, out var game) == true ? game : null;
        }
    }

    /// <summary>Stores or replaces the durable Mu Rummy game for a character.</summary>
    public void SaveMuRummyGame(string characterName, MuRummyGameState? game)
    {
        if (string.IsNullOrWhiteSpace(characterName)) return;
        lock (_stateStore.SyncRoot)
        {
            var state = _stateStore.ReadSection<S6EventsState>(SectionKey, JsonOptions) ?? new S6EventsState();
            // Passing null deletes the character's saved game.
            if (game is null)
            {
                state.MuRummyGames.Remove(characterName);
            }
            else
            {
                state.MuRummyGames[characterName] = game;
            }
            _stateStore.WriteSection(SectionKey, state, JsonOptions);
        }
    }
}
