using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;


namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Cooldown state kept per game context and per character. The weak table drops a context's state
/// once the context is collected.
/// </summary>
public static class RealmSkillCooldowns
{
    // --- ownership ---
    private static readonly ConditionalWeakTable<IGameContext, RealmBucket> Realms = new ConditionalWeakTable<IGameContext, RealmBucket>();

    // --- state, all keyed under the realm ---
    private sealed class RealmBucket
    {
        // Characters with an id.
        public ConcurrentDictionary<Guid, CharacterBucket> ByCharacterId { get; } = new ConcurrentDictionary<Guid, CharacterBucket>();

        // Characters without an id: bucketed by reference, the bucket is
        // reclaimed with the character.
        public ConditionalWeakTable<Character, CharacterBucket> ByTransientCharacter { get; } = new ConditionalWeakTable<Character, CharacterBucket>();

        // Single shared bucket for characterless/anonymous players.
        public CharacterBucket UnboundBucket { get; } = new CharacterBucket();
    }

    private sealed class CharacterBucket
    {
        /// <summary>
        /// Only this lock guards PlugInCooldowns, which is a plain dictionary.
        /// </summary>
        public object Gate { get; } = new object(); // serialises window-check + consume

        /// <summary>
        /// Concurrent because GetLastUsesDictionary hands it out for access outside the gate.
        /// </summary>
        public ConcurrentDictionary<short, DateTime> LastUses { get; } = new ConcurrentDictionary<short, DateTime>();

        public Dictionary<short, PlugInState> PlugInCooldowns { get; } = new Dictionary<short, PlugInState>();
    }

    private sealed class PlugInState
    {
        /// <summary>
        /// Set from TryBeginPlugInCast until CompletePlugInCast, blocking a second cast of the same
        /// key.
        /// </summary>
        public bool InFlight { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue, so a fresh state never blocks.
        /// </summary>
        public DateTime Until { get; set; }

        // Total duration of the cooldown ending at Until.
        public TimeSpan TotalDuration { get; set; }
    }

    // The last-use stamps of the character's bucket.
    internal static ConcurrentDictionary<short, DateTime> GetLastUsesDictionary(IGameContext gameContext, Character character) => GetBucket(gameContext, character).LastUses;

    /// <summary>
    /// Requirements are checked and consumed under the character's gate, so two concurrent requests
    /// cannot both pass the window and both consume. Without a skill or a selected character this
    /// always returns false.
    /// </summary>
    internal static bool TryReserveAndConsumeDelay(Player player, SkillEntry skillEntry, Func<bool> checkRequirements, Func<bool> hasConsumeRequirements,
                                                   Action consumeRequirements, DateTime now)
    {
        Skill? skill = skillEntry.Skill;
        Character? character = player.SelectedCharacter;
        if (skill is null || character is null)
        {
            return false;
        }

        CharacterBucket bucket = GetBucket(player.GameContext, character);
        lock (bucket.Gate)
        {
            if (!checkRequirements() || !hasConsumeRequirements())
            {
                return false;
            }

            // The window check reads the dict and the consume writes it; both under the
            // lock so the serialisation is airtight.
            //
            // The check spans the whole cooldown group: the latest use of any member
            // of the skill's group decides whether the delay has passed.
            IReadOnlyList<short> group = SkillDelays.GetCooldownGroupMembers(skill.Number);
            // Stays null when no group member has been used, which HasPassed receives as never
            // used.
            DateTime? lastUse = null;
            for (var i = 0; i < group.Count; i++)
            {
                if (bucket.LastUses.TryGetValue(group[i], out DateTime candidate) && (lastUse is null || candidate > lastUse.Value))
                {
                    lastUse = candidate;
                }
            }

            if (!SkillDelays.HasPassed(skill.Number, lastUse, now))
            {
                return false;
            }

            // Consumption happens before the stamp, inside the same lock.
            consumeRequirements();

            // A zero delay means no cooldown, so no use is recorded.
            if (SkillDelays.GetDelay(skill.Number) > TimeSpan.Zero)
            {
                bucket.LastUses[skill.Number] = now;
            }

            return true;
        }
    }

    // True while the plug-in cooldown of the given key has not expired.
    internal static bool IsPlugInCoolingDown(Player player, short key, DateTime now)
    {
        Character? character = player.SelectedCharacter;
        if (character is null)
        {
            return false;
        }

        CharacterBucket bucket = GetBucket(player.GameContext, character);
        lock (bucket.Gate)
        {
            // Only the expiry is checked here; an in-flight cast does not count as cooling down.
            return bucket.PlugInCooldowns.TryGetValue(key, out PlugInState? state) && now < state.Until;
        }
    }

    // False while a cast is in flight or the cooldown has not expired — the caller refuses the request.
    internal static bool TryBeginPlugInCast(IGameContext gameContext, Character? character, short key, DateTime now)
    {
        if (character is null)
        {
            return false;
        }

        CharacterBucket bucket = GetBucket(gameContext, character);
        lock (bucket.Gate)
        {
            // The state is created on the first attempt, so later calls always find one.
            if (!bucket.PlugInCooldowns.TryGetValue(key, out PlugInState? state))
            {
                state = new PlugInState();
                bucket.PlugInCooldowns[key] = state;
            }

            if (state.InFlight || now < state.Until)
            {
                return false;
            }

            state.InFlight = true;
            return true;
        }
    }

    // Ends the cast; when a cooldown end is given, it is stored together with its total duration.
    internal static void CompletePlugInCast(IGameContext gameContext, Character? character, short key, DateTime? cooldownUntil, TimeSpan totalDuration)
    {
        // A null character resolves to the realm's shared unbound bucket.
        CharacterBucket bucket = GetBucket(gameContext, character);
        lock (bucket.Gate)
        {
            if (!bucket.PlugInCooldowns.TryGetValue(key, out PlugInState? state))
            {
                state = new PlugInState();
                bucket.PlugInCooldowns[key] = state;
            }

            // Cleared even without a cooldown end, so an aborted cast frees the key right away.
            state.InFlight = false;

            // A null end keeps the previous Until and TotalDuration.
            if (cooldownUntil is { } until)
            {
                state.Until = until;
                state.TotalDuration = totalDuration;
            }
        }
    }

    /// <summary>
    /// Gets the active cooldowns of the player's character, one entry per cooldown
    /// group, ordered by the group key. An empty result means no cooldown is active.
    /// </summary>
    /// <param name="player">The player whose character's cooldowns to report.</param>
    /// <param name="utcNow">The UTC time the skill delays are measured against.</param>
    /// <param name="plugInUtcNow">The UTC clock the plug-ins' stamps are read against; defaults to <paramref name="utcNow"/>.</param>
    public static IReadOnlyList<ActiveCooldownEntry> GetActiveCooldowns(Player player, DateTime utcNow, DateTime? plugInUtcNow = null)
    {
        Character? character = player.SelectedCharacter;
        if (character is null)
        {
            return Array.Empty<ActiveCooldownEntry>();
        }

        CharacterBucket bucket = GetBucket(player.GameContext, character);
        // Both clocks coincide unless the caller passes a separate plug-in time.
        DateTime plugInNow = plugInUtcNow ?? utcNow;

        // One entry per cooldown group, keyed by the group key: the per-skill
        // windows collapse to the latest-ending one per group. Remaining and total
        // are taken from the same timer.
        var groups = new Dictionary<short, (int Remaining, int Total)>();

        lock (bucket.Gate)
        {
            // The skill-time clock stamps against the shared UTC clock.
            foreach ((short skillNumber, DateTime lastUse) in bucket.LastUses)
            {
                TimeSpan remaining = SkillDelays.GetRemainingDelay(skillNumber, lastUse, utcNow);
                if (remaining <= TimeSpan.Zero)
                {
                    continue;
                }

                short ringKey = SkillDelays.GetCooldownGroupKey(skillNumber);
                // Rounded up so an active window never shows 0: 1.2 ms remaining reports as 2.
                var remainingMs = (int) Math.Ceiling(remaining.TotalMilliseconds);
                var totalMs = (int) Math.Ceiling(SkillDelays.GetDelay(skillNumber).TotalMilliseconds);
                // Keeps the entry with the most remaining time per group. On a tie the first one
                // seen stays.
                if (!groups.TryGetValue(ringKey, out (int curRemaining, int curTotal) cur) || remainingMs > cur.curRemaining)
                {
                    // Total stays at least Remaining.
                    groups[ringKey] = (remainingMs, Math.Max(totalMs, remainingMs));
                }
            }

            // The plug-in clock stamps against its own clock and carries its own durations.
            foreach ((short plugInKey, PlugInState state) in bucket.PlugInCooldowns)
            {
                TimeSpan remaining = state.Until - plugInNow;
                if (remaining <= TimeSpan.Zero)
                {
                    continue;
                }

                // Plug-in keys go through the same group mapping, so a skill delay and a plug-in
                // cooldown can merge into one entry.
                short ringKey = SkillDelays.GetCooldownGroupKey(plugInKey);
                var remainingMs = (int) Math.Ceiling(remaining.TotalMilliseconds);
                var totalMs = (int) Math.Ceiling(state.TotalDuration.TotalMilliseconds);
                if (!groups.TryGetValue(ringKey, out (int curRemaining, int curTotal) cur) || remainingMs > cur.curRemaining)
                {
                    groups[ringKey] = (remainingMs, Math.Max(totalMs, remainingMs));
                }
            }
        }

        if (groups.Count == 0)
        {
            return Array.Empty<ActiveCooldownEntry>();
        }

        // The SkillNumber field carries the group key, not the individual skill number.
        return groups.OrderBy(kv => kv.Key)
                     .Select(kv => new ActiveCooldownEntry(kv.Key, kv.Value.Remaining, kv.Value.Total))
                     .ToArray();
    }

    public readonly record struct ActiveCooldownEntry(short SkillNumber, int RemainingMs, int TotalMs);

    private static CharacterBucket GetBucket(IGameContext gameContext, Character? character)
    {
        // One realm bucket per game context.
        RealmBucket realmBucket = Realms.GetOrCreateValue(gameContext);
        if (character is null)
        {
            return realmBucket.UnboundBucket;
        }

        // Guid.Empty marks a character without an id.
        if (character.Id != Guid.Empty)
        {
            return realmBucket.ByCharacterId.GetOrAdd(character.Id, _ => new CharacterBucket());
        }

        // Transient character: reference-identity bucket, cleaned up when the
        // character is collected.
        return realmBucket.ByTransientCharacter.GetOrCreateValue(character);
    }
}
