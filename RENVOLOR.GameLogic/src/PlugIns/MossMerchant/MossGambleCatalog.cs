/*
 * Rolls a random reward item for a gamble voucher. RollReward maps the voucher number to one of
 * five static tier tables and resolves each tier's Group/Number specs against the configuration's
 * item definitions. It then draws a tier by weight and an item uniformly from that tier's pool.
 * The spec's flags and the tier's per-million chances decide the level, skill, luck, a leveled
 * option and up to three excellent options, each taken from the definition's possible options. All
 * random draws go through the passed IRandomizer, in the order of these checks.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.MossMerchant;

/// <summary>
/// Loot tables for Box of Gamble, keyed by voucher item number.
/// </summary>
internal static class MossGambleCatalog
{
    /// <summary>
    /// Identifies one candidate item by Group and Number in configuration.Items, with the level
    /// range it rolls in and which extras it may get; the tier supplies the actual chances.
    /// </summary>
    private readonly record struct GambleRewardSpec(
        byte Group,
        short Number,
        byte MinLevel,
        byte MaxLevel,
        bool AllowSkill,
        bool AllowLuck,
        bool AllowOption,
        bool AllowExcellent);

    /// <summary>
    /// Weight is this tier's share of the sum over a voucher's tiers; the four chances are out of
    /// 1,000,000 and apply only to specs whose matching Allow flag is set.
    /// </summary>
    private readonly record struct GambleTier(
        int Weight,
        int SkillChancePerMillion,
        int LuckChancePerMillion,
        int OptionChancePerMillion,
        int ExcellentChancePerMillion,
        IReadOnlyList<GambleRewardSpec> Items);

    /// <summary>
    /// The weights in each table add up to 1,000,000 (560,000 + 380,000 + 50,000 + 9,980 + 20), so
    /// with every tier present the first tier comes up 56% of the time and the last 0.002%.
    /// </summary>
    private static readonly GambleTier[] SwordMaceSpearTiers =
    [
        Tier(560_000, 100_000, 50_000, 120_000, 5_000,
            Exc([(0, 1), (0, 4), (0, 6), (0, 7), (0, 8), (0, 9)])),
        Tier(380_000, 100_000, 50_000, 100_000, 3_000,
            Exc([(0, 0), (0, 2), (0, 3), (0, 5), (0, 10), (0, 11), (0, 12), (0, 13), (0, 14), (0, 15), (2, 3), (2, 4), (2, 5), (3, 7), (3, 8), (3, 9)])),
        Tier(50_000, 50_000, 50_000, 50_000, 1_000,
            Exc([(3, 10), (0, 16), (0, 17), (0, 18)])),
        Tier(9_980, 30_000, 10_000, 10_000, 0,
            Normal([(0, 20), (0, 21), (0, 24), (0, 25), (0, 31)])),
        Tier(20, 0, 0, 0, 0,
        [
            Fixed(14, 96)
        ])
    ];

    /// <summary>
    /// Same weights and chances as SwordMaceSpearTiers, differing only in items, as are the tables
    /// below.
    /// </summary>
    private static readonly GambleTier[] StaffTiers =
    [
        Tier(560_000, 100_000, 50_000, 120_000, 5_000,
            Exc([(5, 0), (5, 1), (5, 2)])),
        Tier(380_000, 100_000, 50_000, 100_000, 3_000,
            Exc([(5, 3), (5, 4)])),
        Tier(50_000, 50_000, 50_000, 50_000, 1_000,
            Exc([(5, 5), (5, 6), (5, 8)])),
        Tier(9_980, 30_000, 10_000, 10_000, 0,
            Normal([(5, 9), (5, 11), (5, 13)])),
        Tier(20, 0, 0, 0, 0,
        [
            Fixed(14, 96)
        ])
    ];

    /// <summary>
    /// The third tier mixes Exc and Normal specs, so within it the spec, not the tier, decides
    /// whether excellent options can roll.
    /// </summary>
    private static readonly GambleTier[] BowCrossbowTiers =
    [
        Tier(560_000, 100_000, 50_000, 120_000, 5_000,
            Exc([(4, 0), (4, 1), (4, 2), (4, 3)])),
        Tier(380_000, 100_000, 50_000, 100_000, 3_000,
            Exc([(4, 4), (4, 5), (4, 9), (4, 10)])),
        Tier(50_000, 50_000, 50_000, 50_000, 1_000,
        [
            .. Exc([(4, 11), (4, 14), (4, 16)]),
            .. Normal([(4, 17), (4, 19), (4, 20)])
        ]),
        Tier(9_980, 30_000, 10_000, 10_000, 0,
            Normal([(4, 22)])),
        Tier(20, 0, 0, 0, 0,
        [
            Fixed(14, 96)
        ])
    ];

    private static readonly GambleTier[] ScepterTiers =
    [
        Tier(560_000, 100_000, 50_000, 120_000, 5_000,
            Exc([(2, 8), (2, 9)])),
        Tier(380_000, 100_000, 50_000, 100_000, 3_000,
            Exc([(2, 10), (2, 11)])),
        Tier(50_000, 50_000, 50_000, 50_000, 1_000,
            Exc([(2, 12)])),
        Tier(9_980, 30_000, 10_000, 10_000, 0,
            Normal([(2, 15)])),
        Tier(20, 0, 0, 0, 0,
        [
            Fixed(14, 96)
        ])
    ];

    private static readonly GambleTier[] StickTiers =
    [
        Tier(560_000, 100_000, 50_000, 120_000, 5_000,
            Exc([(5, 14)])),
        Tier(380_000, 100_000, 50_000, 100_000, 3_000,
            Exc([(5, 15), (5, 16)])),
        Tier(50_000, 50_000, 50_000, 50_000, 1_000,
            Exc([(5, 17)])),
        Tier(9_980, 30_000, 10_000, 10_000, 0,
            Normal([(5, 18)])),
        Tier(20, 0, 0, 0, 0,
        [
            Fixed(14, 96)
        ])
    ];

    /// <summary>
    /// Weighted rates for excellent slot picks when the configured pool has 6 entries.
    /// </summary>
    private static readonly int[] WeightedExcellentSlotRates =
    [
        100_000,  // 10%
        200_000,  // 20%
        200_000,  // 20%
        200_000,  // 20%
        200_000,  // 20%
        100_000   // 10%
    ];

    public static TemporaryItem? RollReward(
        GameConfiguration configuration,
        short voucherNumber,
        IRandomizer randomizer,
        bool useWeightedExcellentSelection = false)
    {
        // Voucher numbers other than 71 to 75 have no table and yield null.
        var tiers = voucherNumber switch
        {
            71 => SwordMaceSpearTiers,
            72 => StaffTiers,
            73 => BowCrossbowTiers,
            74 => ScepterTiers,
            75 => StickTiers,
            _ => null
        };

        if (tiers is null)
        {
            return null;
        }

        // Specs with no matching definition are dropped, and a tier left with an empty pool is
        // dropped too, so the weight sum covers only tiers that can produce an item; e.g. if the
        // weight-20 tier's item is absent, totalWeight becomes 999,980.
        var resolved = new List<(GambleTier tier, List<(GambleRewardSpec spec, ItemDefinition def)> pool)>();
        foreach (var tier in tiers)
        {
            var pool = new List<(GambleRewardSpec spec, ItemDefinition def)>();
            foreach (var spec in tier.Items)
            {
                var def = configuration.Items.FirstOrDefault(i => i.Group == spec.Group && i.Number == spec.Number);
                if (def is not null)
                {
                    pool.Add((spec, def));
                }
            }

            if (pool.Count > 0)
            {
                resolved.Add((tier, pool));
            }
        }

        if (resolved.Count == 0)
        {
            return null;
        }

        var totalWeight = resolved.Sum(entry => entry.tier.Weight);
        // Cumulative scan: with full tables a roll of 600,000 passes 560,000 but is below 940,000,
        // selecting the second tier. resolved[0] is only a fallback should no running sum exceed
        // the roll.
        var roll = randomizer.NextInt(0, totalWeight);
        var sum = 0;
        var chosenTierEntry = resolved[0];

        foreach (var entry in resolved)
        {
            sum += entry.tier.Weight;
            if (roll < sum)
            {
                chosenTierEntry = entry;
                break;
            }
        }

        // Every item in the chosen pool is equally likely.
        var pick = chosenTierEntry.pool[randomizer.NextInt(0, chosenTierEntry.pool.Count)];
        var chosenSpec = pick.spec;
        var itemDefinition = pick.def;

        // Durability is raised to at least 1. Level is drawn only when MinLevel is below MaxLevel,
        // so Fixed specs spend no draw here; otherwise MaxLevel + 1 is the upper bound passed.
        var reward = new TemporaryItem
        {
            Definition = itemDefinition,
            Durability = Math.Max((byte)1, itemDefinition.Durability),
            Level = chosenSpec.MinLevel >= chosenSpec.MaxLevel ? chosenSpec.MinLevel : (byte)randomizer.NextInt(chosenSpec.MinLevel, chosenSpec.MaxLevel + 1)
        };

        var chosenTier = chosenTierEntry.tier;

        // The definition must have a skill, checked before the chance roll so no number is drawn
        // for items without one.
        if (chosenSpec.AllowSkill &&
            itemDefinition.Skill is not null &&
            RollMillion(randomizer, chosenTier.SkillChancePerMillion))
        {
            reward.HasSkill = true;
        }

        if (chosenSpec.AllowLuck &&
            RollMillion(randomizer, chosenTier.LuckChancePerMillion))
        {
            // A passed luck roll adds nothing if the definition offers no Luck option; only the
            // first one found is used.
            var luckOption = itemDefinition.PossibleItemOptions
                .SelectMany(o => o.PossibleOptions)
                .FirstOrDefault(o => Equals(o.OptionType, ItemOptionTypes.Luck));

            if (luckOption is not null)
            {
                reward.ItemOptions.Add(new ItemOptionLink
                {
                    ItemOption = luckOption
                });
            }
        }

        if (chosenSpec.AllowOption &&
            RollMillion(randomizer, chosenTier.OptionChancePerMillion))
        {
            var optionDef = itemDefinition.PossibleItemOptions
                .SelectMany(o => o.PossibleOptions)
                .FirstOrDefault(o => Equals(o.OptionType, ItemOptionTypes.Option));

            if (optionDef is not null)
            {
                // Weighted toward level 1 > 2 > 3.
                var optRoll = randomizer.NextInt(0, 100);
                // Rolls below 85 give level 1, 85 to 94 level 2, higher ones level 3; e.g. 90
                // yields 2.
                var bonusIndex = optRoll < 85
                    ? 1
                    : optRoll < 95
                        ? 2
                        : 3;

                reward.ItemOptions.Add(new ItemOptionLink
                {
                    ItemOption = optionDef,
                    Level = bonusIndex
                });
            }
        }

        if (chosenSpec.AllowExcellent &&
            RollMillion(randomizer, chosenTier.ExcellentChancePerMillion))
        {
            var excellentOptions = itemDefinition.PossibleItemOptions
                .SelectMany(o => o.PossibleOptions)
                .Where(o => Equals(o.OptionType, ItemOptionTypes.Excellent))
                .ToList();

            if (excellentOptions.Count > 0)
            {
                // Two options nine times in ten, otherwise three, but never more than the
                // definition offers; e.g. a definition with one excellent option yields exactly
                // one.
                var targetCount = Math.Min(excellentOptions.Count, randomizer.NextInt(0, 10) < 9 ? 2 : 3);
                for (var slot = 0; slot < targetCount && excellentOptions.Count > 0; slot++)
                {
                    // Each picked option is removed, so none repeats; weighted picks follow
                    // positions in the shrinking list.
                    var index = useWeightedExcellentSelection
                        ? PickWeightedExcellentIndex(excellentOptions.Count, randomizer)
                        : randomizer.NextInt(0, excellentOptions.Count);
                    reward.ItemOptions.Add(new ItemOptionLink
                    {
                        ItemOption = excellentOptions[index]
                    });
                    excellentOptions.RemoveAt(index);
                }
            }
        }

        return reward;
    }

    /// <summary>
    /// Weights positions by WeightedExcellentSlotRates, using 100,000 past its end; e.g. for 3
    /// options the weights are 100,000, 200,000 and 200,000 (total 500,000), so a pick of 150,000
    /// returns index 1.
    /// </summary>
    private static int PickWeightedExcellentIndex(int poolCount, IRandomizer randomizer)
    {
        if (poolCount <= 1)
        {
            return 0;
        }

        var weights = new int[poolCount];
        var totalWeight = 0;
        for (var i = 0; i < poolCount; i++)
        {
            var weight = i < WeightedExcellentSlotRates.Length
                ? WeightedExcellentSlotRates[i]
                : 100_000;
            weights[i] = weight;
            totalWeight += weight;
        }

        var pick = randomizer.NextInt(0, totalWeight);
        var cumulative = 0;
        for (var i = 0; i < poolCount; i++)
        {
            cumulative += weights[i];
            if (pick < cumulative)
            {
                return i;
            }
        }

        // Fallback for a pick at or above the total.
        return poolCount - 1;
    }

    /// <summary>
    /// A zero chance returns false without drawing a number, so it shifts no later draws.
    /// </summary>
    private static bool RollMillion(IRandomizer randomizer, int chancePerMillion) =>
        chancePerMillion > 0 && randomizer.NextInt(0, 1_000_000) < chancePerMillion;

    private static GambleTier Tier(
        int weight,
        int skill,
        int luck,
        int opt,
        int exc,
        IReadOnlyList<GambleRewardSpec> items) =>
        new(weight, skill, luck, opt, exc, items);

    /// <summary>
    /// Exc specs roll levels 0 to 3 with all four extras allowed; Normal specs are the same without
    /// excellent options.
    /// </summary>
    private static List<GambleRewardSpec> Exc((byte Group, short Number)[] entries) =>
        [.. entries.Select(e => new GambleRewardSpec(e.Group, e.Number, 0, 3, true, true, true, true))];

    private static List<GambleRewardSpec> Normal((byte Group, short Number)[] entries) =>
        [.. entries.Select(e => new GambleRewardSpec(e.Group, e.Number, 0, 3, true, true, true, false))];

    /// <summary>
    /// Fixed specs always come out at level 0 with no skill or options, whatever the tier's
    /// chances.
    /// </summary>
    private static GambleRewardSpec Fixed(byte group, short number) =>
        new(group, number, 0, 0, false, false, false, false);
}
