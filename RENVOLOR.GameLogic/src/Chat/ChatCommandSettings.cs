/*
 * Static helpers for chat commands that pick class transformation targets, choose stat weights for
 * a class, spread a point budget over attributes by those weights, classify skills and check
 * whether a character meets a summon skill's requirements. BuildSkillItemRequirementIndex builds
 * the skill-number-to-items map that AreSummonSkillRequirementsFulfilled reads, and
 * GetInitialStatWeights returns lists in the shape DistributeInitialStats takes.
 * DistributeInitialStats and AllocateMinimums call each other: minimums are placed first, and a
 * shortfall is spread by a nested call without minimums. The only shared state is the read-only
 * skill and class number arrays at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.Chat;

/// <summary>
/// Holds no mutable state, so every member can be called in any order from any caller.
/// </summary>
internal static class ChatCommandSettings
{
    public const int MaxMessageLength = 200;

    internal const byte DarkLordCharacterClass = 12;

    internal const byte DarkWizardCharacterClass = 15;

    /// <summary>
    /// Only class numbers listed in SummoningCharacterClasses get their NextGenerationClass back;
    /// every other class gets null.
    /// </summary>
    internal static CharacterClass? GrowLancerTransformTarget(CharacterClass characterClass)
    {
        if (!SummoningCharacterClasses.Contains(characterClass.Number))
        {
            return null;
        }

        return characterClass.NextGenerationClass;
    }

    internal static CharacterClass? RageFighterTransformTarget(CharacterClass characterClass)
    {
        // A null class, a master class, or a class whose successor is missing or not a master
        // class all give null.
        var nextGenerationClass = characterClass?.NextGenerationClass;
        return characterClass is not null && !characterClass.IsMasterClass && nextGenerationClass is not null && nextGenerationClass.IsMasterClass ? nextGenerationClass : null;
    }

    /// <summary>
    /// Each list sums to 100 and runs from the largest weight down, so entry 0 is the leading stat;
    /// PickNextSummonMonster reads that entry.
    /// </summary>
    internal static IReadOnlyList<(AttributeDefinition Attribute, int Weight)> GetInitialStatWeights(
        CharacterClass characterClass,
        string accountID)
    {
        // The hash only matters for the three case groups with two lists: a hash of zero selects
        // the first list, any other value the second.
        var idHash = CalculateAccountHash(accountID);
        AttributeDefinition strength = Attributes.Stats.BaseStrength;
        AttributeDefinition vitality = Attributes.Stats.BaseVitality;
        AttributeDefinition agility = Attributes.Stats.BaseAgility;
        AttributeDefinition energy = Attributes.Stats.BaseEnergy;
        AttributeDefinition leadership = Attributes.Stats.BaseLeadership;

        switch (characterClass.Number)
        {
            case 4:
            case 6:
            case 7:
                return idHash == 0
                    ? [(strength, 62), (agility, 26), (vitality, 8), (energy, 4),]
                    : [(strength, 50), (vitality, 28), (agility, 18), (energy, 4),];
            case 0:
            case 2:
            case 3:
                return [(energy, 66), (vitality, 22), (agility, 8), (strength, 4),];
            case 8:
            case 10:
            case 11:
                return idHash == 0
                    ? [(agility, 62), (vitality, 23), (energy, 10), (strength, 5),]
                    : [(energy, 65), (vitality, 22), (agility, 8), (strength, 5),];
            case 12:
            case 13:
                return idHash == 0
                    ? [(strength, 57), (agility, 22), (vitality, 15), (energy, 6),]
                    : [(energy, 58), (vitality, 26), (agility, 11), (strength, 5),];
            case 16:
            case 17:
                return [(strength, 38), (leadership, 30), (vitality, 22), (agility, 8), (energy, 2),];
            case 20:
            case 22:
            case 23:
                return [(energy, 64), (vitality, 24), (agility, 8), (strength, 4),];
            case 24:
            case 25:
                return [(strength, 45), (vitality, 35), (energy, 20),];
            default:
                // Classes without a listed number split evenly between their highest-base damage
                // stat and vitality.
                return [(GetPrimaryDamageAttribute(characterClass), 50), (vitality, 50),];
        }
    }

    /// <summary>
    /// Example: "ab" sums to 97 + 98 = 195, 195 * 7919 = 1544205, which is 355 modulo 401, so the
    /// result is 455.
    /// </summary>
    internal static int CalculateAccountHash(string accountID)
    {
        // Adds the UTF-16 code units; an empty ID sums to 0 and yields 100.
        var hash = accountID.Aggregate(0, (acc, c) => acc + c);
        // While the product is non-negative, the result lies between 100 and 500.
        return 100 + ((hash * 7919) % 401);
    }

    /// <summary>
    /// Runs lazily as an iterator, so nothing is computed until the result is enumerated. Points go
    /// out in rounds toward each attribute's proportional share of everything it holds, including
    /// already invested points. Worked case: 10 points, weights 62/26/8/4, nothing invested, gives
    /// 6, 2, 0, 0 in round one, then single points to the third and second attributes, ending at 6,
    /// 3, 1, 0.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<(AttributeDefinition Attribute, int Value)>
        DistributeInitialStats(
            int totalStatPointsToDistribute,
            System.Collections.Generic.IReadOnlyList<(AttributeDefinition Attribute, int Weight)> weights,
            System.Func<AttributeDefinition, long>? capacityOf = null,
            System.Func<AttributeDefinition, long>? investedOf = null,
            System.Collections.Generic.IReadOnlyDictionary<AttributeDefinition, long>? minimums = null)
    {
        // No points, or neither weights nor minimums, yields an empty sequence.
        if (totalStatPointsToDistribute <= 0 || (weights.Count == 0 && (minimums is null || minimums.Count <= 0)))
        {
            yield break;
        }

        // Attributes which only have a minimum take part with a weight of zero.
        var additionalAttributes = minimums?.Keys.Where(a => weights.All(w => w.Attribute != a)).ToList();
        if (additionalAttributes is { Count: > 0 })
        {
            // Appended after the weighted entries, so they are yielded last.
            weights = weights.Concat(additionalAttributes.Select(a => (Attribute: a, Weight: 0))).ToList();
        }

        var allocated = new long[weights.Count];
        var remainingRooms = new long[weights.Count];
        var investedPoints = new long[weights.Count];
        for (var i = 0; i < weights.Count; i++)
        {
            // A missing capacity means unlimited; negative capacities or investments are treated
            // as zero.
            remainingRooms[i] = System.Math.Max(0L, capacityOf?.Invoke(weights[i].Attribute) ?? long.MaxValue);
            investedPoints[i] = System.Math.Max(0L, investedOf?.Invoke(weights[i].Attribute) ?? 0L);
        }

        long remainingPoints = totalStatPointsToDistribute;
        if (minimums is not null)
        {
            // Minimums are placed before any weighted share, shrinking the pool the rounds below
            // can spend.
            remainingPoints -= AllocateMinimums(
                totalStatPointsToDistribute,
                weights,
                minimums,
                investedPoints,
                remainingRooms,
                allocated);
        }

        var open = new bool[weights.Count];
        while (remainingPoints > 0)
        {
            for (var i = 0; i < weights.Count; i++)
            {
                // Zero-weight attributes never open, so they receive only what their minimum gave
                // them.
                open[i] = weights[i].Weight > 0 && allocated[i] < remainingRooms[i];
            }

            // NOTE
            //   - Attributes which already hold more than their proportional share are excluded until the remaining shares fit.
            long totalWeight;
            // totalDebt is the points left plus everything the open attributes already hold, the
            // whole amount their shares are measured against.
            long totalDebt;
            bool excluded;
            do
            {
                totalWeight = 0L;
                totalDebt = remainingPoints;
                for (var i = 0; i < weights.Count; i++)
                {
                    if (open[i])
                    {
                        totalWeight += weights[i].Weight;
                        totalDebt += investedPoints[i] + allocated[i];
                    }
                }

                excluded = false;
                for (var i = 0; i < weights.Count && totalWeight > 0; i++)
                {
                    // Compares holding / share by cross-multiplying to avoid division; each
                    // exclusion changes both totals, so the check repeats until a pass removes
                    // nothing.
                    if (open[i] && (investedPoints[i] + allocated[i]) * totalWeight > totalDebt * weights[i].Weight)
                    {
                        open[i] = false;
                        excluded = true;
                    }
                }
            }
            while (excluded);

            // With no open attribute left, whatever points remain are dropped.
            if (totalWeight <= 0)
            {
                break;
            }

            var spent = 0L;
            for (var i = 0; i < weights.Count; i++)
            {
                if (open[i])
                {
                    // Integer division floors each target, and the exclusion pass guarantees no
                    // holding exceeds its target, so the deltas are non-negative and never add up
                    // to more than remainingPoints.
                    var delta = (totalDebt * weights[i].Weight / totalWeight) - investedPoints[i] - allocated[i];
                    delta = System.Math.Clamp(delta, 0L, remainingRooms[i] - allocated[i]);
                    allocated[i] += delta;
                    spent += delta;
                }
            }

            // Every delta rounded to zero, so without this single-point step the loop would never
            // end.
            if (spent == 0)
            {
                // NOTE - Allocate a single unit to the attribute with the greatest
                //   remaining debt (the first one wins on ties).
                var pickIndex = -1;
                var pickRemaining = long.MinValue;
                for (var i = 0; i < weights.Count; i++)
                {
                    if (open[i])
                    {
                        // Remaining debt scaled by totalWeight, keeping the comparison in
                        // integers.
                        var remainingDebt = (totalDebt * weights[i].Weight) - ((investedPoints[i] + allocated[i]) * totalWeight);
                        if (remainingDebt > pickRemaining)
                        {
                            pickIndex = i;
                            pickRemaining = remainingDebt;
                        }
                    }
                }

                // totalWeight is positive here, so at least one attribute is open and pickIndex is
                // set; it is still below capacity because nothing changed this round.
                allocated[pickIndex]++;
                spent = 1;
            }

            remainingPoints -= spent;
        }

        // Results follow the weight order and omit attributes that received nothing.
        for (var i = 0; i < weights.Count; i++)
        {
            if (allocated[i] > 0)
            {
                yield return (weights[i].Attribute, (int)allocated[i]);
            }
        }
    }

    /// <summary>
    /// Collects the skill numbers of all configured items that carry a skill; a null item list
    /// gives an empty set.
    /// </summary>
    internal static IReadOnlySet<short> GetSpawnableSummonMonsters(GameConfiguration config)
    {
        return (config.Items ?? [])
            .Where(i => i.Skill is not null)
            .Select(i => i.Skill!.Number)
            .ToHashSet();
    }

    /// <summary>
    /// Summon skills are those whose SkillType has the numeric value 0, 3, 4 or 5.
    /// </summary>
    internal static bool IsSummonSkill(Skill skill)
    {
        var type = skill.SkillType;
        return (int)type is 0 or 3 or 4 or 5;
    }

    /// <summary>
    /// A subset of IsSummonSkill: every skill passing this also passes that check.
    /// </summary>
    internal static bool IsBloodySummonSkill(Skill skill)
    {
        var type = skill.SkillType;
        return (int)type is 3 or 4 or 5;
    }

    internal static bool IsDarkLordSingleSummonSkill(Skill skill) => DarkLordSingleSummonSkills.Contains(skill.Number);

    internal static bool IsBloodySummonConsumableSkill(Skill skill) =>
        skill.DamageType == DamageType.DirectDamage;

    internal static bool IsCrywolfSummonSkill(Skill skill) => CrywolfSummonSkills.Contains(skill.Number);

    /// <summary>
    /// Matches 703, 707, 711 and so on up to 727, seven numbers in all.
    /// </summary>
    internal static bool IsMonsterSummonSkill(int skillNumber) =>
        skillNumber is >= 700 and <= 727 && (skillNumber - 700) % 4 == 3;

    /// <summary>
    /// Checks run in order: monster-summon numbers, master skills and the listed summon skills are
    /// rejected before the skill type is looked at.
    /// </summary>
    internal static bool IsExplodableSkill(Skill skill)
    {
        if (IsMonsterSummonSkill((int)skill.Number))
        {
            return false;
        }

        if (skill.MasterDefinition is not null ||
            DarkLordSingleSummonSkills.Contains(skill.Number) ||
            DarkLordMultipleSummonSkills.Contains(skill.Number) ||
            CrywolfSummonSkills.Contains(skill.Number))
        {
            return false;
        }

        if (IsSummonSkill(skill))
        {
            // A summon-type skill qualifies when it deals damage, hits more than once, or is one
            // of the types 3, 4 or 5.
            return skill.AttackDamage > 0 || skill.NumberOfHitsPerAttack > 1 ||
                   IsBloodySummonSkill(skill);
        }

        // Other skills qualify only as Buff or GMSkill with a magic effect and outside
        // TechnicallyUnbuffableSkills.
        return (skill.SkillType is SkillType.Buff or SkillType.GMSkill) && skill.MagicEffectDef is not null &&
               !TechnicallyUnbuffableSkills.Contains(skill.Number);
    }

    internal static IReadOnlyDictionary<short, System.Collections.Generic.List<ItemDefinition>>
        BuildSkillItemRequirementIndex(GameConfiguration config)
    {
        // Each list in the result has at least one item, because groups only exist for skills that
        // items carry.
        return (config.Items ?? [])
            .Where(i => i.Skill is not null)
            .GroupBy(i => i.Skill!.Number)
            .ToDictionary(g => g.Key, g => g.ToList());
    }

    internal static bool AreSummonSkillRequirementsFulfilled(
        Skill skill,
        IReadOnlyDictionary<short, System.Collections.Generic.List<ItemDefinition>> itemsBySkillNumber,
        CharacterClass characterClass,
        int level,
        System.Func<AttributeDefinition, float?> getStat)
    {
        // A skill that no item carries has no item requirement and passes.
        if (!itemsBySkillNumber.TryGetValue(skill.Number, out var qualifyingItems) || qualifyingItems.Count == 0)
        {
            return true;
        }

        // Items exist but none is in group 12 or 15, so no item can satisfy the skill.
        var qualifyingRequirementDefinitions = qualifyingItems.Where(IsEligibleForSummon).ToList();
        if (qualifyingRequirementDefinitions.Count == 0)
        {
            return false; // No eligible items found.
        }

        var requirements = skill.Requirements;
        // The skill's own requirements are checked when it has any. Then the item requirements
        // are checked, and one matching item suffices.
        if (requirements is not null && requirements.Count > 0 && !AreSkillRequirementsFulfilled(skill, getStat))
        {
            return false;
        }

        // One eligible item whose class, level and stat requirements all hold is enough.
        return qualifyingRequirementDefinitions.Any(Predicate);

        bool Predicate(ItemDefinition item)
        {
            return IsSummonSkillRequirementsFulfilled(item: item, characterClass: characterClass, level: level, getStat: getStat);
        }
    }

    /// <summary>
    /// Requirements without an attribute are skipped; an empty list passes.
    /// </summary>
    internal static bool AreSkillRequirementsFulfilled(
        Skill skill,
        Func<AttributeDefinition, float?> getStat)
    {
        foreach (var requirement in skill.Requirements)
        {
            if (requirement.Attribute is null)
            {
                continue;
            }

            // A stat that getStat reports as null counts as failing the requirement.
            if (getStat(requirement.Attribute) is not { } value || value < requirement.MinimumValue)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Maps total and requirement-value stats to their base stat and Level to itself.
    /// </summary>
    internal static AttributeDefinition GetBaseAttribute(AttributeDefinition attribute)
    {
        if (attribute == Attributes.Stats.TotalEnergy || attribute == Attributes.Stats.TotalEnergyRequirementValue)
        {
            return Attributes.Stats.BaseEnergy;
        }
        else if (attribute == Attributes.Stats.TotalStrength ||
                 attribute == Attributes.Stats.TotalStrengthRequirementValue)
        {
            return Attributes.Stats.BaseStrength;
        }
        else if (attribute == Attributes.Stats.TotalAgility ||
                 attribute == Attributes.Stats.TotalAgilityRequirementValue)
        {
            return Attributes.Stats.BaseAgility;
        }
        else if (attribute == Attributes.Stats.TotalVitality ||
                 attribute == Attributes.Stats.TotalVitalityRequirementValue)
        {
            return Attributes.Stats.BaseVitality;
        }
        else if (attribute == Attributes.Stats.TotalLeadership ||
                 attribute == Attributes.Stats.TotalLeadershipRequirementValue)
        {
            return Attributes.Stats.BaseLeadership;
        }
        else if (attribute == Attributes.Stats.Level)
        {
            return Attributes.Stats.Level;
        }

        // Any other attribute gives null.
        return null!;
    }

    /// <summary>
    /// Decides from the class's base stats and leading weight whether the given index is one the
    /// class may take.
    /// </summary>
    internal static bool PickNextSummonMonster(CharacterClass characterClass, string name, byte index)
    {
        var baseStrength = GetBaseAttributeValue(Attributes.Stats.BaseStrength);
        var baseAgility = GetBaseAttributeValue(Attributes.Stats.BaseAgility);
        var baseEnergy = GetBaseAttributeValue(Attributes.Stats.BaseEnergy);

        // Agility strictly above both strength and energy allows only index 4.
        if (baseAgility > baseStrength && baseAgility > baseEnergy)
        {
            return index == 4;
        }

        // The weights use name as the hash input, so for classes whose list depends on the hash
        // the outcome can change with the name.
        if (GetInitialStatWeights(characterClass, name)[0].Attribute == Attributes.Stats.BaseEnergy ||
            baseEnergy > baseStrength)
        {
            return index == 5;
        }

        // Otherwise indices 0 to 3 are allowed.
        return index <= 3;

        float GetBaseAttributeValue(AttributeDefinition attribute)
        {
            // A stat the class does not define counts as 0.
            return characterClass.StatAttributes.FirstOrDefault(a => a.Attribute == attribute)?.BaseValue ?? 0;
        }
    }

    internal static long ComputeRequiredBaseValue(
        int requestedBase,
        CharacterClass characterClass,
        Func<AttributeDefinition, long> totalOf)
    {
        // Sums the non-negative totals of every player-increasable stat; example: requested 20
        // with totals 30 and 25 gives 75. Entries with a null attribute are dropped by OfType.
        var weaponLimit = characterClass.StatAttributes.Where(a => a.IncreasableByPlayer).Select(a => a.Attribute)
            .OfType<AttributeDefinition>().Sum(a => System.Math.Max(0L, totalOf(a)));
        return requestedBase + weaponLimit;
    }

    static bool IsEligibleForSummon(ItemDefinition itemConfig)
    {
        return itemConfig.Group is 12 or 15;
    }

    /// <summary>
    /// Class membership and drop level are checked before any requirement, and the first failure
    /// returns false.
    /// </summary>
    static bool IsSummonSkillRequirementsFulfilled(
        ItemDefinition item,
        CharacterClass characterClass,
        int level,
        Func<AttributeDefinition, float?> getStat)
    {
        if (!item.QualifiedCharacters.Contains(characterClass))
        {
            return false;
        }

        if (level < item.DropLevel)
        {
            return false;
        }

        foreach (var req in item.Requirements)
        {
            if (req.Attribute is null)
            {
                continue;
            }

            // Level requirements compare against the level parameter, not getStat.
            if (req.Attribute == Attributes.Stats.Level)
            {
                if (level < req.MinimumValue)
                {
                    return false;
                }

                continue;
            }

            // Requirement-value attributes are looked up as their total stats; others are looked
            // up as they are.
            var baseAttr = ResolveBaseAttribute(req.Attribute);
            if (getStat(baseAttr) is not { } value || value < req.MinimumValue)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the matching Total stat for a requirement-value attribute and any other attribute
    /// unchanged.
    /// </summary>
    static AttributeDefinition ResolveBaseAttribute(AttributeDefinition attribute)
    {
        if (attribute == Attributes.Stats.TotalEnergyRequirementValue)
        {
            return Attributes.Stats.TotalEnergy;
        }

        if (attribute == Attributes.Stats.TotalStrengthRequirementValue)
        {
            return Attributes.Stats.TotalStrength;
        }

        if (attribute == Attributes.Stats.TotalAgilityRequirementValue)
        {
            return Attributes.Stats.TotalAgility;
        }

        if (attribute == Attributes.Stats.TotalVitalityRequirementValue)
        {
            return Attributes.Stats.TotalVitality;
        }

        if (attribute == Attributes.Stats.TotalLeadershipRequirementValue)
        {
            return Attributes.Stats.TotalLeadership;
        }

        return attribute;
    }

    /// <summary>
    /// Picks the highest-base of strength, agility, energy and leadership; ties keep the class's
    /// own order, and a class with none of them falls back to strength.
    /// </summary>
    static AttributeDefinition GetPrimaryDamageAttribute(CharacterClass characterClass)
    {
        return characterClass.StatAttributes
                   .Where(a => a.Attribute == Attributes.Stats.BaseStrength ||
                               a.Attribute == Attributes.Stats.BaseAgility ||
                               a.Attribute == Attributes.Stats.BaseEnergy ||
                               a.Attribute == Attributes.Stats.BaseLeadership)
                   .OrderByDescending(a => a.BaseValue)
                   .Select(a => a.Attribute)
                   .FirstOrDefault() ??
               Attributes.Stats.BaseStrength;
    }

    /// <summary>
    /// Returns how many points it placed so the caller can take them off its pool.
    /// </summary>
    static long AllocateMinimums(
        int totalStatPointsToDistribute,
        System.Collections.Generic.IReadOnlyList<(AttributeDefinition Attribute, int Weight)> weights,
        System.Collections.Generic.IReadOnlyDictionary<AttributeDefinition, long> initialMinimums,
        long[] investedPoints,
        long[] capacity,
        long[] allocated)
    {
        var minimumNeeds = new long[weights.Count];
        var stillRequired = 0L;

        for (var i = 0; i < weights.Count; i++)
        {
            // The need is what is still missing after invested points, kept between zero and the
            // capacity.
            minimumNeeds[i] = System.Math.Clamp(
                initialMinimums.GetValueOrDefault(weights[i].Attribute) - investedPoints[i],
                0L,
                capacity[i]);
            stillRequired += minimumNeeds[i];
        }

        // When every need fits in the budget, each is met in full.
        if (stillRequired <= totalStatPointsToDistribute)
        {
            for (var i = 0; i < weights.Count; i++)
            {
                allocated[i] += minimumNeeds[i];
            }

            return stillRequired;
        }

        // NOTE
        //   - Not enough points for every minimum: the points are spread in proportion to the missing amounts.
        var needWeights = weights
            .Select((w, i) => (w.Attribute, Weight: (int)System.Math.Min(minimumNeeds[i], int.MaxValue)))
            .ToList();
        var totalDistributed = 0L;
        // The nested call passes no minimums, so it cannot recurse further, and each need doubles
        // as the capacity so no attribute receives beyond its need.
        foreach (var (attribute, value) in DistributeInitialStats(
                     totalStatPointsToDistribute,
                     needWeights,
                     a => minimumNeeds[IndexOfAttribute(weights, a)]))
        {
            allocated[IndexOfAttribute(weights, attribute)] += value;
            totalDistributed += value;
        }

        return totalDistributed;
    }

    /// <summary>
    /// Linear search for the first entry with this attribute.
    /// </summary>
    static int IndexOfAttribute(
        System.Collections.Generic.IReadOnlyList<(AttributeDefinition Attribute, int Weight)> weights,
        AttributeDefinition attribute)
    {
        for (var i = 0; i < weights.Count; i++)
        {
            if (weights[i].Attribute == attribute)
            {
                return i;
            }
        }

        // Not reached from AllocateMinimums, whose attributes all come from the same list.
        return -1;
    }

    /// <summary>
    /// Class numbers that GrowLancerTransformTarget accepts.
    /// </summary>
    static readonly byte[] SummoningCharacterClasses = [0, 4, 8, 20];

    /// <summary>
    /// Skill numbers IsExplodableSkill rejects even when they are buffs with a magic effect.
    /// </summary>
    static readonly short[] TechnicallyUnbuffableSkills = [18, 219, 221, 222];

    /// <summary>
    /// Checked by IsDarkLordSingleSummonSkill and excluded in IsExplodableSkill.
    /// </summary>
    static readonly short[] DarkLordSingleSummonSkills = [44, 45, 46, 57, 67, 68, 69, 70, 71, 72, 73, 74, 269];

    /// <summary>
    /// Only used to exclude skills in IsExplodableSkill.
    /// </summary>
    static readonly short[] DarkLordMultipleSummonSkills = [270];

    /// <summary>
    /// Checked by IsCrywolfSummonSkill and excluded in IsExplodableSkill.
    /// </summary>
    static readonly short[] CrywolfSummonSkills = [47, 49, 76];
}
