/*
 * Holds fixed reuse delays for certain skill numbers and groups skills that share one cooldown.
 * Each skill's group key comes from an explicit mapping, or is the skill itself. Group membership
 * is built once from every skill that has a delay. The pass check accepts a use after 80 percent
 * of the delay, while the remaining-time query measures against the full delay.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic
{
    public static class SkillDelays
    {
        /// <summary>
        /// Delays are in milliseconds. Skills missing from this table have no delay, and GetDelay
        /// returns zero for them.
        /// </summary>
        private static readonly FrozenDictionary<short, int> Delays = new Dictionary<short, int>
        {
            [62] = 10000,
            [63] = 30000,
            [65] = 5000,
            [76] = 1500,
            [217] = 5000,
            [218] = 5000,
            [221] = 4000,
            [222] = 4000,
            [223] = 4000,
            [224] = 4000,
            [225] = 4000,
            [264] = 700,
            [265] = 3000,
            [270] = 1200,
            [344] = 10000,
            [346] = 10000,
            [425] = 3000,
            [426] = 10000,
            [427] = 10000,
            [429] = 10000,
            [430] = 3000,
            [433] = 3000,
            [434] = 10000,
            [441] = 200,
            [459] = 4000,
            [460] = 4000,
            [461] = 10000,
            [463] = 10000,
            [469] = 5000,
            [470] = 5000,
            [472] = 5000,
            [495] = 10000,
            [497] = 10000,
            [512] = 10000,
            [516] = 10000,
            [519] = 5000,
            [521] = 60000,
            [524] = 60000,
            [560] = 700,
            [561] = 700,
            [564] = 3000,
            [565] = 120000,
            [566] = 3000,
            [567] = 120000,
            [618] = 60000,
            [619] = 60000,
            [620] = 120000,
            [621] = 60000
        }.ToFrozenDictionary();

        /// <summary>
        /// Maps a skill to the skill number that keys its shared cooldown group. Unmapped skills
        /// key their own group.
        /// </summary>
        private static readonly FrozenDictionary<short, short> CooldownGroupKeys = new Dictionary<short, short>
        {
            [346] = 344,
            [429] = 426,
            [433] = 430,
            [434] = 427,
            [459] = 221,
            [460] = 222,
            [463] = 461,
            [469] = 218,
            [470] = 218,
            [472] = 218,
            [497] = 495,
            [512] = 62,
            [516] = 62,
            [519] = 65,
            [524] = 521,
            [560] = 264,
            [561] = 264,
            [564] = 265,
            [566] = 265,
            [567] = 565
        }.ToFrozenDictionary();

        /// <summary>
        /// This must stay below CooldownGroupKeys, because static initializers run in textual order
        /// and GetCooldownGroupKey reads that table. For example, 218, 469, 470 and 472 all map to
        /// 218 and end up in one array.
        /// </summary>
        private static readonly FrozenDictionary<short, short[]> CooldownGroups = Delays.Keys
            .GroupBy(GetCooldownGroupKey)
            .ToDictionary(group => group.Key, group => group.ToArray())
            .ToFrozenDictionary();

        /// <summary>
        /// Scales the required wait, so a 10000 ms delay counts as passed after 8000 ms.
        /// </summary>
        public const double ToleranceFactor = 0.8;

        public static IEnumerable<short> AllDelayedSkills => Delays.Keys;

        public static TimeSpan GetDelay(short skillNumber)
        {
            return Delays.TryGetValue(skillNumber, out var milliseconds)
                ? TimeSpan.FromMilliseconds(milliseconds)
                : TimeSpan.Zero;
        }

        public static short GetCooldownGroupKey(short skillNumber)
        {
            return CooldownGroupKeys.TryGetValue(skillNumber, out var key) ? key : skillNumber;
        }

        public static IReadOnlyList<short> GetCooldownGroupMembers(short skillNumber)
        {
            var key = GetCooldownGroupKey(skillNumber);
            // A skill without a delay has no group entry, so it comes back alone in a one-element
            // array.
            return CooldownGroups.TryGetValue(key, out var members)
                ? members
                : new[] { skillNumber };
        }

        public static bool HasPassed(short skillNumber, DateTime? lastUse, DateTime now)
        {
            var delay = GetDelay(skillNumber);
            // With a 5000 ms delay and the last use 4100 ms ago, 4100 ms is at least 4000 ms, so
            // this returns true.
            return !lastUse.HasValue
                || delay <= TimeSpan.Zero
                || now - lastUse.Value >= delay * ToleranceFactor;
        }

        public static TimeSpan GetRemainingDelay(short skillNumber, DateTime? lastUse, DateTime now)
        {
            var delay = GetDelay(skillNumber);
            if (!lastUse.HasValue || delay <= TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }

            // Uses the unscaled delay. With the last use at t, a 3000 ms delay and now at t+1000
            // ms, 2000 ms remain; a negative result is clamped to zero.
            var remaining = lastUse.Value + delay - now;
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }
    }
}
