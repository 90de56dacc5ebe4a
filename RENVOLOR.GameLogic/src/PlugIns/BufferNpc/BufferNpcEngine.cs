using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.BufferNpc
{
    /// <summary>
    /// Pure policy engine for Buffer NPC — unit-testable without UI or game wiring.
    /// </summary>
    public static class BufferNpcEngine
    {
        /// <summary>
        /// Decide whether a player talking to <paramref name="npcNumber"/> qualifies for
        /// Buffer NPC buffs, and which effects / cost apply.
        /// </summary>
        /// <param name="config">Admin configuration (may be disabled).</param>
        /// <param name="isPlugInActive">True when the plug-in is enabled on the server.</param>
        /// <param name="npcNumber">Monster/NPC number of the talked-to NPC.</param>
        /// <param name="playerLevel">Character level (after reset if applicable).</param>
        /// <param name="playerResets">Character reset count (game <c>GameProperty.Resets</c>); pass 0 when not reset.</param>
        /// <param name="playerZen">Current Zen carried (Vault is not considered).</param>
        /// <param name="availableEffects">Magic effect definitions indexed by <c>EffectNumber</c>.</param>
        public static BufferNpcDecision Evaluate(
            BufferNpcConfiguration config,
            bool isPlugInActive,
            short npcNumber,
            int playerLevel,
            int playerResets,
            int playerZen,
            IReadOnlyDictionary<short, MagicEffectDefinition> availableEffects)
        {
            // The order of checks sets which denial reason is reported. For example, a player
            // short on Zen gets NotEnoughZen even when no configured effect is valid.
            if (!isPlugInActive)
                return new BufferNpcDecision(false, BufferNpcDenialReason.Disabled, Array.Empty<MagicEffectDefinition>(), 0, 0);

            // A null NPC list means no NPC qualifies.
            if (config.NpcNumbers == null || !config.NpcNumbers.Contains(npcNumber))
                return new BufferNpcDecision(false, BufferNpcDenialReason.NpcNotConfigured, Array.Empty<MagicEffectDefinition>(), 0, 0);

            // A MaxLevel of 0 or below is treated as 1. For example, an unset config (0) lets only
            // level-1 characters qualify.
            var cap = Math.Max(1, config.MaxLevel);
            if (playerLevel > cap)
                return new BufferNpcDecision(false, BufferNpcDenialReason.LevelTooHigh, Array.Empty<MagicEffectDefinition>(), 0, 0);

            // -1 = ignore resets entirely; otherwise resetCount must be <= MaxResets.
            if (config.MaxResets >= 0 && playerResets > config.MaxResets)
                return new BufferNpcDecision(false, BufferNpcDenialReason.ResetsTooHigh, Array.Empty<MagicEffectDefinition>(), 0, 0);

            // A negative fee counts as free. The denial still carries the cost so the caller can
            // show it.
            var cost = Math.Max(0, config.ZenCost);
            if (playerZen < cost)
                return new BufferNpcDecision(false, BufferNpcDenialReason.NotEnoughZen, Array.Empty<MagicEffectDefinition>(), 0, cost);

            var effects = new List<MagicEffectDefinition>();
            // Duplicate numbers count once, so [3, 3, 1] yields at most two effects.
            var seenNumbers = new HashSet<short>();
            foreach (var number in config.BuffEffectNumbers ?? new List<short>())
            {
                if (!seenNumbers.Add(number))
                    continue;
                if (!availableEffects.TryGetValue(number, out var def))
                    continue;
                // Uses the same Boost/TargetAttribute filter the plug-in applies when building
                // elements. This way an accepted effect always has at least one target.
                if (!def.PowerUpDefinitions.Any(d => d.Boost != null && d.TargetAttribute != null))
                    continue;
                effects.Add(def);
            }

            // Denies the request instead of allowing a grant with nothing in it.
            if (effects.Count == 0)
                return new BufferNpcDecision(false, BufferNpcDenialReason.NoValidEffects, Array.Empty<MagicEffectDefinition>(), 0, 0);

            return new BufferNpcDecision(
                Allowed: true,
                Reason: BufferNpcDenialReason.None,
                Effects: effects,
                DurationOverrideSeconds: Math.Max(0, config.DurationSeconds),
                ZenCost: cost);
        }

        /// <summary>Parses a comma/semicolon separated list of positive short ids.</summary>
        public static List<short> ParseShortIdList(string text)
        {
            var result = new List<short>();
            // Empty or whitespace input gives an empty list, never null.
            if (string.IsNullOrWhiteSpace(text))
                return result;

            var seen = new HashSet<short>();
            foreach (var part in text.Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                // Drops text that isn't a number, values outside the short range, zero and
                // negatives. For example, "3, 3;-1,x,40000" gives [3].
                if (!short.TryParse(part, out var value) || value <= 0)
                    continue;
                if (!seen.Add(value))
                    continue;
                result.Add(value);
            }

            return result;
        }
    }
}
