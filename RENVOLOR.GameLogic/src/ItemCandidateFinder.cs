/*
 * Picks, for a character class and a monster, at most one item per equipment group whose attribute
 * requirements fit the character's stat points, and reports the attribute totals that selection
 * implies. The public entry point first gathers the requirements of already equipped items at
 * their next level, then runs a greedy pass that walks the item groups in ascending order and
 * grows a running plan of the highest requirement per attribute. Candidate lists are built once
 * per configuration, class and monster key and cached weakly, so they disappear with the
 * configuration. Requirement maps are always merged by keeping the larger value per attribute.
 */
namespace RENVOLOR.GameLogic;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

using RENVOLOR.GameLogic.Attributes;

/// <summary>Contains methods and classes to find item candidates which make the most of the available attribute points.</summary>
internal static class ItemCandidateFinder
{
    /// <summary>
    /// Caps how many points one pick may push beyond the class's planned shares: with 200 available
    /// points the limit is 100.
    /// </summary>
    const int StatAllocationPercent = 50;
    /// <summary>
    /// Only candidates within this many drop levels of the highest eligible drop level compete;
    /// with a highest drop level of 60, items from 40 upward remain.
    /// </summary>
    const int MaximumDropLevelDifference = 20;
    /// <summary>
    /// Groups 0 to this value are weapons; the selection treats them all as one group with key -1,
    /// so at most one weapon is chosen.
    /// </summary>
    const byte MaximumWeaponGroup = 5;
    const byte ShieldGroup = 6;

    /// <summary>
    /// Armor groups; each becomes its own selection group, ordered after the weapon group.
    /// </summary>
    static readonly byte[] ArmorGroups = [7, 8, 9, 10, 11];

    /// <summary>Finds a maximized combination of equippable items.</summary>
    /// <param name="currentItems">The already equipped items.</param>
    public static Dictionary<AttributeDefinition, long> FindItemsForMaximumAttributes(GameConfiguration config,
                                                                                      CharacterClass characterClass,
                                                                                      string monsterName,
                                                                                      int monsterLevel,
                                                                                      IEnumerable<Item> currentItems,
                                                                                      long availableStatPoints)
    {
        // Equipped items may take up some of the characters attribute points.
        // We will make a dictionary to store the plan of the computer's current maximized item selection.
        var planned = GetBuffAttributes(config, characterClass, currentItems);
        // The equipped-item requirements seed the plan, so chosen candidates are judged by what
        // they add on top of them.
        var solutions = FindItemsForMaximumAttributes(config, characterClass, monsterName, monsterLevel, availableStatPoints, planned);

        // The candidate's requirements already went into its chosen plan, so merging them here by
        // maximum yields that same final plan.
        foreach (var (_, requirements, _) in solutions)
        {
            // Override the computer's plan with the given item's requirements if they were higher.
            SetMaximumValues(planned, requirements);
        }

        return planned;
    }

    internal static IReadOnlyList<Candidate> FindItemsForMaximumAttributes(GameConfiguration config,
                                                                           CharacterClass characterClass,
                                                                           string monsterName,
                                                                           int monsterLevel,
                                                                           long availableStatPoints,
                                                                           IReadOnlyDictionary<AttributeDefinition, long>? planned = null)
    {
        var neededClassLevels = characterClass.GetNeededClassLevels(monsterName);
        var totalRequiredLevels = neededClassLevels.Sum(c => c.Item2);
        var characterStatAllocationLimit = availableStatPoints * StatAllocationPercent / 100;
        // Copied so the caller's dictionary is never modified while the plan grows.
        var planned2 = new Dictionary<AttributeDefinition, long>(planned ?? new Dictionary<AttributeDefinition, long>());
        // Baseline cost of the plan; each candidate is measured by how much it raises this.
        var plannedRequired = GetPlannedRequirement(planned2);

        var chosenCandidates = new List<Candidate>();
        // Drops items that fall from or need a level above the monster level, then orders groups
        // by key so weapons (-1) are decided first and armor groups follow in ascending group
        // number.
        var requirementGroups = from Candidate c in GetOrAddCandidates(config, characterClass, monsterName)
                                where c.Definition.DropLevel <= monsterLevel && c.LevelRequirement <= monsterLevel
                                group c by c.Definition.Group > MaximumWeaponGroup ? c.Definition.Group : -1 into g
                                orderby g.Key
                                select g;
        foreach (var itemGroup in requirementGroups)
        {
            // Add returns a new dictionary, so each candidate gets its own trial plan without
            // touching planned2. A candidate is kept if its extra cost stays within the allocation
            // limit and the trial plan's total points fit the available points.
            var appliedCandidates = (from candidate in itemGroup
                                                       .Select(candidate => (Candidate: candidate, Planned: Add(planned2, candidate.Requirements)))
                                                       .Select(c => (c.Candidate, c.Planned, PotentialPlannedRequirement: GetPlannedRequirement(c.Planned) - plannedRequired))
                                     where candidate.PotentialPlannedRequirement <= characterStatAllocationLimit
                                           && candidate.Planned.Values.Sum() <= availableStatPoints
                                     select candidate).ToList();
            if (appliedCandidates.Count > 0)
            {
                var highestDropLevel = appliedCandidates.Max(c => c.Candidate.Definition.DropLevel);
                // Prefers the cheapest extra cost; among equal costs the higher drop level wins.
                var (chosenCandidate, chosenPlanned, _) = appliedCandidates
                    .Where(c => c.Candidate.Definition.DropLevel >= highestDropLevel - MaximumDropLevelDifference)
                    .OrderBy(c => c.PotentialPlannedRequirement)
                    .ThenByDescending(c => c.Candidate.Definition.DropLevel)
                    .First();
                chosenCandidates.Add(chosenCandidate);
                // Later groups are judged against the plan that includes this pick.
                planned2 = chosenPlanned;
                plannedRequired = GetPlannedRequirement(planned2);
            }
        }
        return chosenCandidates;

        // A stat's share of the available points follows its weight from GetNeededClassLevels:
        // with 100 points and weights strength 3, agility 1, strength gets 75 and agility 25.
        // Attributes without a weight, or no weights at all, get 0.
        long GetPlannedShare(AttributeDefinition attribute)
            => totalRequiredLevels > 0
                ? availableStatPoints * neededClassLevels.FirstOrDefault(w => w.Item1 == attribute).Item2 / totalRequiredLevels
                : 0;

        // Sums only the amounts above each share: {strength 80, agility 10} with the shares above
        // costs 5 + 0 = 5.
        long GetPlannedRequirement(IReadOnlyDictionary<AttributeDefinition, long> attributes)
            => attributes.Sum(pair => Math.Max(0L, pair.Value - GetPlannedShare(pair.Key)));
    }

    /// <summary>A wrapper record for <see cref="ItemDefinition"/> that adds 2 additional properties.</summary>
    /// <param name="LevelRequirement">The level requirement of the item.</param>
    internal sealed record Candidate(ItemDefinition Definition, Dictionary<AttributeDefinition, long> Requirements, int LevelRequirement);

    /// <summary>
    /// An item qualifies if it has at least one slot, is not ammunition, and is a weapon, armor,
    /// or, when asked, a shield.
    /// </summary>
    internal static bool IsValid(ItemDefinition item, bool includeShields)
        => item.ItemSlot?.ItemSlots?.Count > 0
           && !item.IsAmmunition
           && (item.Group <= MaximumWeaponGroup || ArmorGroups.Contains(item.Group) || (includeShields && item.Group == ShieldGroup));

    /// <summary>
    /// Returns false when the player has no attributes; otherwise each requirement is checked
    /// against the player's value, using the stat form of the attribute when one exists.
    /// </summary>
    internal static bool MeetsRequirements(Player player, Item item)
    {
        var playerAttr = player.Attributes;
        if (playerAttr is null)
            return false;
        foreach (var (att, minValue) in item.GetRequirements(player.GameContext.Configuration))
        {
            var attr = att.AsStatDefinition() ?? att;
            var playerAttrValue = playerAttr[attr];
            if (playerAttrValue < minValue)
                return false;
        }
        return true;
    }

    /// <summary>
    /// The copy is one level higher, capped at the definition's maximum, but never lower than the
    /// current level: level 3 with maximum 15 gives 4, level 15 gives 15.
    /// </summary>
    internal static Item Duplicate(Item item)
    {
        var copy = new TemporaryItem();
        copy.AssignValues(item);
        copy.Level = (byte)Math.Max(item.Level, Math.Min(item.Level + 1, item.Definition.MaximumItemLevel));
        return copy;
    }

    /// <summary>
    /// Keyed weakly by configuration so cached candidates live only as long as it does; the inner
    /// key pairs the class with the integer GetSumOfChars derives from the monster name.
    /// </summary>
    static readonly ConditionalWeakTable<GameConfiguration, ConcurrentDictionary<(CharacterClass, int), Candidate[]>> CacheForCandidates = new();

    static Candidate[] GetOrAddCandidates(GameConfiguration config, CharacterClass characterClass, string monsterName)
    {
        // The cached array holds every qualifying item of the class, including weapon groups;
        // weapon access is filtered afresh on every call rather than cached.
        var cache = CacheForCandidates.GetValue(config, static _ => new());
        var key = (characterClass, monsterName.GetSumOfChars());
        return cache.GetOrAdd(key, _ => config.Items.Where(item => item.DropsFromMonsters && item.QualifiedCharacters.Contains(characterClass) && IsValid(item, false)).Select(item => CreateCandidate(item, config, characterClass)).ToArray())
            .Where(c => c.Definition.Group > MaximumWeaponGroup || characterClass.HasGroupAccess(monsterName, c.Definition.Group)).ToArray();
    }

    static Candidate CreateCandidate(ItemDefinition itemDef, GameConfiguration config, CharacterClass characterClass)
    {
        // The definition is wrapped in a default TemporaryItem so requirements are taken at its
        // starting level.
        Dictionary<AttributeDefinition, long> candidateReq = FindRequirements(new TemporaryItem { Definition = itemDef }, config, characterClass, out int levelReq);
        return new Candidate(itemDef, candidateReq, levelReq);
    }

    /// <summary>
    /// Shields are included here, unlike in candidate lookup, and items without a definition are
    /// skipped; each item is measured at its next level via Duplicate.
    /// </summary>
    static Dictionary<AttributeDefinition, long> GetBuffAttributes(GameConfiguration config, CharacterClass characterClass, IEnumerable<Item> items)
    {
        var result = new Dictionary<AttributeDefinition, long>();
        foreach (var item in items)
        {
            var definition = item.Definition;
            if (definition is null || !IsValid(definition, true))
                continue;

            var requirements = FindRequirements(Duplicate(item), config, characterClass, out _);
            SetMaximumValues(result, requirements);
        }
        return result;
    }

    /// <summary>Returns a combined dictionary of the attributes from two other dictionaries. In the case of an attribute being defined in both dictionaries, the value from <paramref name="a"/> is compared against the same attribute value from <paramref name="b"/> and the higher of the two values is used.</summary>
    /// <returns>A new <see cref="Dictionary{AttributeDefinition, long}"/>.</returns>
    static Dictionary<AttributeDefinition, long> Add(IReadOnlyDictionary<AttributeDefinition, long> a, IReadOnlyDictionary<AttributeDefinition, long> b)
    {
        // The new dictionary starts as a copy of a, so neither input is changed.
        var result = new Dictionary<AttributeDefinition, long>(a);
        SetMaximumValues(result, b);
        return result;
    }

    /// <summary>Sets or updates the values of the first dictionary from the second dictionary.</summary>
    static void SetMaximumValues(Dictionary<AttributeDefinition, long> attributes, IReadOnlyDictionary<AttributeDefinition, long> other)
    {
        foreach ((var attr, var value) in other)
        {
            // A missing key counts as 0, so new attributes are added with their value.
            attributes[attr] = Math.Max(attributes.GetValueOrDefault(attr), value);
        }
    }

    /// <summary>Gets the requirements of an <paramref name="item" /> and reduces them by the base values of the <paramref name="characterClass" />; requirements which are already met by the base values are left out.</summary>
    /// <returns>The <see cref="AttributeDefinition"/> requirements of an <paramref name="item"/> for a specific character class based on its provided <paramref name="config"/>uration.</returns>
    static Dictionary<AttributeDefinition, long> FindRequirements(Item item, GameConfiguration config, CharacterClass characterClass, out int monsterLevelNeeded)
    {
        // The level requirement goes out separately and never into the returned map.
        monsterLevelNeeded = 0;
        var candidateReq = new Dictionary<AttributeDefinition, long>();
        foreach (var req in ItemExtensions.GetRequirements(item, config))
        {
            var (att, minValue) = req;
            if (att == Stats.Level)
                monsterLevelNeeded = Math.Max(monsterLevelNeeded, minValue);
            else if (minValue > 0)
            {
                var attr = att.AsStatDefinition();
                if (attr is not null)
                {
                    // The class's base value for the stat, truncated to a whole number, or 0 when
                    // the class does not define it.
                    long baseValue = (long?)(characterClass.StatAttributes.FirstOrDefault(b => b.Attribute == attr)?.BaseValue ?? 0f) ?? 0;
                    // Only the part the base does not cover is kept: a requirement of 80 with base
                    // 25 becomes 55; one at or below the base is left out.
                    if (minValue - baseValue > 0)
                        candidateReq[attr] = Math.Max(candidateReq.GetValueOrDefault(attr), minValue - baseValue);
                }
            }
        }
        return candidateReq;
    }
}
