/*
 * Decides which admin-defined rules apply to a newly produced item and raises that item's level,
 * skill, luck, normal option and Excellent options to what each matching rule demands. ApplyRules
 * is the entry point: it filters rules through Matches, which compares item group, item number,
 * the normalised source and the map, and hands each match to ApplySingleRule. That method runs the
 * individual Ensure helpers in a fixed order. The helpers only add or raise options and never
 * remove or lower one. They draw candidates from the item definition's possible options and use
 * SameOption to avoid adding duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.PlugIns.FixedItemOptions
{
    public static class FixedItemOptionsEngine
    {
        /// <summary>
        /// Maps free-form source names onto three buckets, so null, blank or unrecognised text
        /// becomes "all"; for example " Monster " trims and lowercases to "monster" and yields
        /// "drop".
        /// </summary>
        public static string NormalizeSourceFilter(string sourceFilter)
        {
            string normalized = (sourceFilter ?? string.Empty).Trim().ToLowerInvariant();
            return normalized switch
            {
                "drop" or "monster" or "drops" => "drop",
                "event" or "box_event" or "box" or "reward" => "box_event",
                _ => "all"
            };
        }

        /// <summary>
        /// A negative ItemGroup, ItemNumber or MapNumber on the rule acts as a wildcard. Any
        /// non-negative value must equal the item's value exactly.
        /// </summary>
        public static bool Matches(FixedItemOptionRule rule, Item item, string source, short? mapNumber)
        {
            if (!rule.Enabled || item.Definition is not { } def)
                return false;
            if (rule.ItemGroup >= 0 && def.Group != rule.ItemGroup)
                return false;
            if (rule.ItemNumber >= 0 && def.Number != rule.ItemNumber)
                return false;

            string filter = NormalizeSourceFilter(rule.SourceFilter);
            // The actual source is normalised the same way, so an unknown source becomes "all" and
            // only matches rules whose filter is also "all".
            string actual = NormalizeSourceFilter(source);
            if (!string.Equals(filter, "all", StringComparison.Ordinal) &&
                !string.Equals(filter, actual, StringComparison.Ordinal))
                return false;

            // With a non-negative rule map and a null mapNumber the lifted comparison is unequal,
            // so a map-restricted rule never matches when no map is known.
            if (rule.MapNumber >= 0 && mapNumber != rule.MapNumber)
                return false;

            return true;
        }

        /// <summary>
        /// Applies all matching rules to the item and returns how many matched.
        /// </summary>
        public static int ApplyRules(
            Item item,
            FixedItemOptionsConfiguration config,
            bool plugInActive,
            string source,
            short? mapNumber,
            RENVOLOR.GameLogic.IRandomizer? randomizer = null)
        {
            // Any of the three gates being off makes the call a no-op returning 0, before any rule
            // is inspected.
            if (!plugInActive || !config.Enabled || item.Definition is not { } def)
                return 0;

            int applied = 0;
            // Rules are applied in list order and each sees the changes made by earlier matches. A
            // null rule list counts as empty.
            foreach (var rule in config.Rules ?? new List<FixedItemOptionRule>())
            {
                if (!Matches(rule, item, source, mapNumber))
                    continue;
                ApplySingleRule(item, rule, randomizer);
                applied++;
            }

            return applied;
        }

        private static void ApplySingleRule(Item item, FixedItemOptionRule rule, RENVOLOR.GameLogic.IRandomizer? randomizer)
        {
            var def = item.Definition;

            // Only raises the level, capped at the definition's maximum; with MinLevel 13 and a
            // maximum of 11 the item ends at level 11.
            if (rule.MinLevel > item.Level)
                item.Level = (byte)Math.Min(rule.MinLevel, def.MaximumItemLevel);

            if (rule.PinSkill && def.Skill != null)
                item.HasSkill = true;

            if (rule.PinLuck)
                EnsureLuckOption(item, def);

            // The requested option level is clamped into 1..7 before use.
            if (rule.MinOptionLevel > 0)
                EnsureMinimumNormalOption(item, def, Math.Clamp((int)rule.MinOptionLevel, 1, 7));

            // Forced bits run before the minimum count, so the options they add count toward
            // MinExcellentCount instead of being chosen at random.
            if (rule.ForcedExcellentBits > 0)
                EnsureForcedExcellentBits(item, def, rule.ForcedExcellentBits);

            if (rule.MinExcellentCount > 0)
                EnsureMinimumExcellentCount(item, def, Math.Clamp(rule.MinExcellentCount, 1, 6), randomizer);
        }

        private static void EnsureLuckOption(Item item, ItemDefinition def)
        {
            // Returns early if a Luck link already exists, so repeated rules add at most one. If
            // the definition offers no Luck option, nothing is added.
            if (item.ItemOptions.Any(o => Equals(o.ItemOption?.OptionType, ItemOptionTypes.Luck)))
                return;

            var possible = def.PossibleItemOptions?
                .SelectMany(o => o.PossibleOptions ?? new List<IncreasableItemOption>())
                .FirstOrDefault(o => Equals(o.OptionType, ItemOptionTypes.Luck));

            if (possible != null)
                item.ItemOptions.Add(new ItemOptionLink { ItemOption = possible });
        }

        private static void EnsureMinimumNormalOption(Item item, ItemDefinition def, int minLevel)
        {
            var normal = item.ItemOptions.FirstOrDefault(o => Equals(o.ItemOption?.OptionType, ItemOptionTypes.Option));
            // An existing normal option is only raised, never lowered; a level of 5 with minLevel
            // 3 stays 5.
            if (normal != null)
            {
                if (normal.Level < minLevel)
                    normal.Level = minLevel;
                return;
            }

            // Without an existing normal option, the first candidate that is not a fixed option is
            // linked at the requested level. If there is none, the item is left unchanged.
            var possible = def.PossibleItemOptions?
                .SelectMany(o => o.PossibleOptions ?? new List<IncreasableItemOption>())
                .Where(o => Equals(o.OptionType, ItemOptionTypes.Option) && !o.IsFixedOption())
                .FirstOrDefault();

            if (possible == null)
                return;

            item.ItemOptions.Add(new ItemOptionLink { ItemOption = possible, Level = minLevel });
        }

        private static void EnsureForcedExcellentBits(Item item, ItemDefinition def, int bitmask)
        {
            var excellentPool = def.PossibleItemOptions?
                .SelectMany(o => o.PossibleOptions ?? new List<IncreasableItemOption>())
                .Where(o => Equals(o.OptionType, ItemOptionTypes.Excellent))
                .ToList() ?? new List<IncreasableItemOption>();

            foreach (var opt in excellentPool)
            {
                // Each excellent option's Number selects bit (Number - 1) of the mask: a mask of 5
                // selects options numbered 1 and 3 but not 2. Non-positive numbers never match.
                if (opt.Number <= 0 || (bitmask & (1 << (opt.Number - 1))) == 0)
                    continue;
                // Skips options the item already carries, so overlapping masks or repeated rules
                // do not add duplicates.
                if (item.ItemOptions.Any(link => SameOption(link.ItemOption, opt)))
                    continue;
                item.ItemOptions.Add(new ItemOptionLink { ItemOption = opt });
            }
        }

        /// <summary>
        /// Two options match when they are the same instance, or when they share type and Number. A
        /// null on either side never matches.
        /// </summary>
        private static bool SameOption(IncreasableItemOption? a, IncreasableItemOption? b)
        {
            if (a == null || b == null)
                return false;
            if (ReferenceEquals(a, b))
                return true;
            return Equals(a.OptionType, b.OptionType) && a.Number == b.Number;
        }

        private static void EnsureMinimumExcellentCount(Item item, ItemDefinition def, int targetCount, RENVOLOR.GameLogic.IRandomizer? randomizer)
        {
            var excellentPool = def.PossibleItemOptions?
                .SelectMany(o => o.PossibleOptions ?? new List<IncreasableItemOption>())
                .Where(o => Equals(o.OptionType, ItemOptionTypes.Excellent))
                .ToList() ?? new List<IncreasableItemOption>();

            if (excellentPool.Count == 0)
                return;

            // Starts from the Excellent options already present and adds one per pass. Current 2
            // and target 4 gives two additions, and a current count at or above the target adds
            // nothing.
            for (int current = item.ItemOptions.Count(o => Equals(o.ItemOption?.OptionType, ItemOptionTypes.Excellent)); current < targetCount; current++)
            {
                // Recomputed each pass so a just-added option cannot be picked again. The loop
                // stops early once the pool is exhausted.
                var available = excellentPool.Where(p => item.ItemOptions.All(link => !SameOption(link.ItemOption, p))).ToList();
                if (available.Count == 0)
                    break;

                // Without a randomizer the choice is deterministic, always the first unused pool
                // entry.
                var picked = randomizer != null
                    ? available[randomizer.NextInt(0, available.Count)]
                    : available[0];

                item.ItemOptions.Add(new ItemOptionLink { ItemOption = picked });
            }
        }
    }
}
