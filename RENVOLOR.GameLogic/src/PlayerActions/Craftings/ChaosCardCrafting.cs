/*
 * Handles a chaos-card mix that must contain exactly one item and rewards the player with one
 * randomly generated item. TryGetRequiredItems keeps the base validation and then checks the item
 * count. CreateOrModifyResultItemsAsync keeps only the entries of the static Sections table that
 * resolve to an item definition. It picks a section by DropWeight and then one of that section's
 * entries. BuildRewardItem then rolls level, skill, luck, option and excellent options in that
 * order, and the item is put into the player's temporary storage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.PlayerActions.Craftings;

/// <summary>
/// Chaos Card Crafting. Mix ID 40.
/// Recipe: exactly one item.
/// Behaviour: picks a weighted-random card section; within it, a random item
/// entry, then rolls skill / luck / option / excellent with per-million-rate gates.
/// Result is delivered to temporary storage for the player to collect.
/// </summary>
public class ChaosCardCrafting : SimpleItemCraftingHandler
{
    public const byte MixNumber = 40;

    private readonly SimpleCraftingSettings _settings;

    private const int RateDenominator = 1_000_000;
    /// <summary>
    /// Relative weights for option levels 0 to 3, summing to 1,000,000: 50% level 0 (no option
    /// added), 30% level 1, 15% level 2, 5% level 3.
    /// </summary>
    private static readonly int[] OptionLevelWeights = { 500_000, 300_000, 150_000, 50_000 };
    /// <summary>
    /// Indexed by excellent option Number minus one for Numbers 1 to 6, so Number 1 weighs 250,000
    /// and the rest 150,000; with all six in the pool, Number 1 is chosen 25% of the time.
    /// </summary>
    private static readonly int[] ExcOptionBitWeights =
    {
        250_000,
        150_000, 150_000, 150_000,
        150_000, 150_000,
    };

    public ChaosCardCrafting(SimpleCraftingSettings settings)
        : base(settings)
    {
        _settings = settings ?? throw new System.ArgumentNullException(nameof(settings));
    }

    public override CraftingResult? TryGetRequiredItems(Player player, out IList<CraftingRequiredItemLink> items, out byte successRate)
    {
        // The base checks run first and any failure they report is returned unchanged, so the
        // single-item check only runs on a mix the base accepted.
        var baseResult = base.TryGetRequiredItems(player, out items, out successRate);
        if (baseResult is not null)
        {
            return baseResult;
        }

        // Counts items across all links, so two links holding one item each total 2 and are
        // rejected.
        if (items.Sum(link => link.Items.Count()) != 1)
        {
            return CraftingResult.IncorrectMixItems;
        }

        return null;
    }

    /// <summary>
    /// Returns an empty list when nothing resolves; otherwise returns a one-element list holding
    /// the same item that was put into temporary storage.
    /// </summary>
    protected override async ValueTask<List<Item>> CreateOrModifyResultItemsAsync(
        IList<CraftingRequiredItemLink> requiredItems,
        Player player,
        byte socketSlot,
        byte successRate)
    {
        // Resolve each entry in each section against the configured result items,
        // or against the game's item list when none are configured.
        var configuredLookup = _settings.ResultItems
            .Where(r => r.ItemDefinition is not null)
            .ToDictionary(r => (r.ItemDefinition!.Group, r.ItemDefinition.Number), r => r.ItemDefinition!);

        // Configured result items, when any exist, narrow the reward pool: if only one
        // group/number pair is configured, only entries with that key survive. ToDictionary throws
        // when two sources share a group/number key.
        var itemLookup = configuredLookup.Count > 0
            ? configuredLookup
            : player.GameContext.Configuration.Items.ToDictionary(i => (i.Group, i.Number), i => i);

        // Sections whose entries all fail to resolve are dropped, so the weighted pick only weighs
        // sections that can yield an item.
        var sections = Sections
            .Select(section => (
                Section: section,
                Entries: section.Entries.Where(e => itemLookup.ContainsKey((e.Group, e.Number))).ToList()))
            .Where(pair => pair.Entries.Count > 0)
            .ToList();
        if (sections.Count == 0)
        {
            return [];
        }

        // The weights array is built from the filtered list in the same order, keeping each weight
        // aligned with its section; with nothing filtered, the eleven DropWeights total 997,750.
        var section = sections.SelectWeightedRandom(sections.Select(s => s.Section.DropWeight).ToArray());
        // Every entry in the chosen section is a candidate, whatever its option flags.
        var entry = section.Entries[Rand.NextInt(0, section.Entries.Count)];
        // Cannot miss, because the entries were filtered with ContainsKey on this same lookup.
        var definition = itemLookup[(entry.Group, entry.Number)];

        var item = BuildRewardItem(player, definition, section.Section, entry);
        await player.TemporaryStorage.AddItemAsync(item).ConfigureAwait(false);

        return [item];
    }

    /// <summary>
    /// The order of the steps matters: the excellent step runs after the level roll and the skill
    /// roll, and it can override both. Durability is set last, after the level and options are
    /// final.
    /// </summary>
    private static Item BuildRewardItem(Player player, ItemDefinition definition, ChaosCardSection section, ChaosCardEntry entry)
    {
        var item = player.PersistenceContext.CreateNew<Item>();
        item.Definition = definition;
        // MinLevel 5 and MaxLevel 7 call NextInt(5, 8) for levels 5, 6 or 7; when MaxLevel is not
        // above MinLevel, MinLevel is used as is.
        item.Level = entry.MaxLevel > entry.MinLevel
            ? (byte)Rand.NextInt(entry.MinLevel, entry.MaxLevel + 1)
            : entry.MinLevel;

        // All three must hold; sections with SkillRate 0 never grant skill here, whatever the
        // entry allows.
        if (entry.AllowSkill && definition.Skill is not null && RollMillion(section.SkillRate))
        {
            item.HasSkill = true;
        }

        if (entry.AllowLuck && RollMillion(section.LuckRate))
        {
            TryAddSingleOption(player, item, ItemOptionTypes.Luck, 0);
        }

        // With OptionRate at 1,000,000, half of the rolls still pick level 0 and add nothing.
        if (entry.AllowOption && RollMillion(section.OptionRate))
        {
            var level = new[] { 0, 1, 2, 3 }.SelectWeightedRandom(OptionLevelWeights);
            if (level > 0)
            {
                TryAddSingleOption(player, item, ItemOptionTypes.Option, (byte)level);
            }
        }

        // An entry with MaxExcellentOptions 0 never gets excellent options, even in a section
        // whose ExcellentRate is 1,000,000.
        if (entry.MaxExcellentOptions > 0 && RollMillion(section.ExcellentRate))
        {
            ApplyExcellentOptions(player, item, entry.MaxExcellentOptions);
        }

        item.Durability = item.GetMaximumDurabilityOfOnePiece();
        return item;
    }

    private static bool RollMillion(int rate)
    {
        // A rate of 1,000,000 or more succeeds without drawing, and 0 or less fails without
        // drawing. Rate 350,000 succeeds when the draw falls in 0 to 349,999.
        return rate >= RateDenominator || (rate > 0 && Rand.NextInt(0, RateDenominator) < rate);
    }

    private static void TryAddSingleOption(Player player, Item item, ItemOptionType optionType, byte level)
    {
        // Takes the first matching option across all option definitions. Fixed options are skipped
        // for every type except luck.
        var link = item.Definition.PossibleItemOptions
            .SelectMany(o => o.PossibleOptions)
            .FirstOrDefault(o => o.OptionType == optionType
                && (!o.IsFixedOption() || optionType == ItemOptionTypes.Luck));
        // When the definition offers no matching option, the item stays unchanged without any
        // error.
        if (link is null)
        {
            return;
        }

        var optionLink = player.PersistenceContext.CreateNew<ItemOptionLink>();
        optionLink.ItemOption = link;
        optionLink.Level = level;
        item.ItemOptions.Add(optionLink);
    }

    private static void ApplyExcellentOptions(Player player, Item item, byte maxOptions)
    {
        // Only the first option definition that contains an excellent option is used, even if
        // others exist.
        var excellentDef = item.Definition.PossibleItemOptions
            .FirstOrDefault(o => o.PossibleOptions.Any(p => p.OptionType == ItemOptionTypes.Excellent));
        if (excellentDef is null)
        {
            return;
        }

        var bitPool = excellentDef.PossibleOptions
            .Where(o => o.OptionType == ItemOptionTypes.Excellent)
            .OrderBy(o => o.Number)
            .ToList();

        // The count is capped by three values: with maxOptions 2, MaximumOptionsPerItem 3 and six
        // candidate options, cap is 2 and one or two options are added.
        var cap = System.Math.Min(maxOptions, System.Math.Min(
            excellentDef.MaximumOptionsPerItem, bitPool.Count));
        // A zero MaximumOptionsPerItem or an empty pool ends here without adding options.
        if (cap <= 0)
        {
            return;
        }

        var count = Rand.NextInt(1, cap + 1);
        for (var i = 0; i < count && bitPool.Count > 0; i++)
        {
            // Weights are rebuilt each pass because the pool shrinks, and they stay aligned with
            // bitPool order. After Number 1 is taken, the remaining five each weigh 150,000 and
            // are equally likely.
            var weights = bitPool
                .Select(c => c.Number is >= 1 and <= 6 ? ExcOptionBitWeights[c.Number - 1] : 150_000)
                .ToArray<int>();
            var chosen = bitPool.SelectWeightedRandom(weights);
            // Removing the pick stops the same excellent option from being added twice.
            bitPool.Remove(chosen);

            var link = player.PersistenceContext.CreateNew<ItemOptionLink>();
            link.ItemOption = chosen;
            item.ItemOptions.Add(link);
        }

        // Any excellent option forces level 0 and, where the item has a skill, the skill.
        if (item.ItemOptions.Any(o => o.ItemOption?.OptionType == ItemOptionTypes.Excellent))
        {
            // Replaces the level rolled in BuildRewardItem.
            item.Level = 0;
            if (item.Definition.Skill is not null)
            {
                // Granted even when the entry disallows skill or the section's SkillRate is 0.
                item.HasSkill = true;
            }
        }
    }

    /// <summary>
    /// Group and Number form the lookup key. MinLevel to MaxLevel is an inclusive level range. The
    /// Allow flags gate each roll, and MaxExcellentOptions caps the excellent count, with 0 turning
    /// excellent options off.
    /// </summary>
    public sealed record ChaosCardEntry(
        byte Group,
        short Number,
        byte MinLevel,
        byte MaxLevel,
        bool AllowSkill,
        bool AllowLuck,
        bool AllowOption,
        byte MaxExcellentOptions);

    /// <summary>
    /// The rates apply to every entry of the section, and the entry flags can only narrow them.
    /// </summary>
    public sealed record ChaosCardSection(
        int DropWeight,
        int SkillRate,
        int LuckRate,
        int OptionRate,
        int ExcellentRate,
        IReadOnlyList<ChaosCardEntry> Entries);

    // DropWeight is a relative weight between sections; SkillRate/LuckRate/OptionRate/ExcellentRate
    // are out of 1000000.
    public static readonly IReadOnlyList<ChaosCardSection> Sections = CreateSections();

    /// <summary>
    /// Builds eleven sections, indices 0 to 10. Sections 7 to 10 hold items that get no options of
    /// any kind.
    /// </summary>
    private static List<ChaosCardSection> CreateSections()
    {
        // Both constants are excellent-option caps passed as MaxExcellentOptions.
        const int Anniv = 2;
        const int ArmorExc = 2;

        var result = new List<ChaosCardSection>(11);
        // SetCount fills the list with null slots so they can be assigned by index. Every slot
        // must be assigned, because the filtering in CreateOrModifyResultItemsAsync reads each
        // section's Entries.
        CollectionsMarshal.SetCount(result, 11);

        // One explicit entry plus two entries per WeaponRange and StaffRange pair gives 1 + 22 + 6
        // = 29 entries.
        result[0] = new ChaosCardSection(
            DropWeight: 160_000,
            SkillRate: RateDenominator,
            LuckRate: 350_000,
            OptionRate: RateDenominator,
            ExcellentRate: 600_000,
            Entries:
            [
                new(0, 0, 0, 0, AllowSkill: false, AllowLuck: true, AllowOption: true, MaxExcellentOptions: Anniv),
                .. WeaponRange(
                    (0, 16), (0, 17), (0, 18), (0, 31), (2, 10), (2, 11), (4, 16),
                    (4, 17), (4, 19), (4, 6), (2, 6)),
                .. StaffRange(
                    (5, 7), (5, 8), (5, 9)),
            ]);

        // Every entry has a level range of 5 to 7 and MaxExcellentOptions 0, so the full
        // ExcellentRate never takes effect here.
        result[1] = new ChaosCardSection(
            DropWeight: 100_000,
            SkillRate: RateDenominator,
            LuckRate: 500_000,
            OptionRate: RateDenominator,
            ExcellentRate: RateDenominator,
            Entries:
            [
                new(0, 24, 5, 7, true, true, true, 0),
                new(0, 25, 5, 7, true, true, true, 0),
                new(2, 15, 5, 7, true, true, true, 0),
                new(4, 22, 5, 7, true, true, true, 0),
                new(5, 13, 5, 7, false, true, true, 0),
            ]);

        result[2] = new ChaosCardSection(
            DropWeight: 30_000,
            SkillRate: RateDenominator,
            LuckRate: 500_000,
            OptionRate: RateDenominator,
            ExcellentRate: RateDenominator,
            Entries:
            [
                new(0, 3, 0, 0, true, true, true, Anniv),
                new(1, 3, 0, 0, true, true, true, Anniv),
                new(2, 4, 0, 0, true, true, true, Anniv),
                new(2, 5, 0, 0, true, true, true, Anniv),
                new(2, 7, 0, 0, true, true, true, Anniv),
                new(2, 8, 0, 0, true, true, true, Anniv),
                new(2, 9, 0, 0, true, true, true, Anniv),
                new(3, 9, 0, 0, true, true, true, Anniv),
                new(4, 13, 0, 0, true, true, true, Anniv),
                new(4, 14, 0, 0, true, true, true, Anniv),
                new(5, 6, 0, 0, false, true, true, Anniv),
            ]);

        // SkillRate is 0, so entries with AllowSkill true only get skill through the excellent
        // step.
        result[3] = new ChaosCardSection(
            DropWeight: 160_000,
            SkillRate: 0,
            LuckRate: 350_000,
            OptionRate: RateDenominator,
            ExcellentRate: 600_000,
            Entries:
            [
                new(6, 3, 0, 0, false, true, true, Anniv),
                new(6, 5, 0, 0, false, true, true, Anniv),
                new(6, 8, 0, 0, true, true, true, Anniv),
                new(6, 9, 0, 0, true, true, true, Anniv),
                new(6, 11, 0, 0, true, true, true, Anniv),
                new(6, 12, 0, 0, true, true, true, Anniv),
                new(6, 13, 0, 0, true, true, true, Anniv),
                new(6, 14, 0, 0, false, true, true, Anniv),
                new(6, 15, 0, 0, false, true, true, Anniv),
                new(6, 16, 0, 0, true, true, true, Anniv),
            ]);

        // The first call adds level-0 armour with up to two excellent options. The second adds
        // level 5 to 7 armour with none.
        result[4] = new ChaosCardSection(
            DropWeight: 100_000,
            SkillRate: 0,
            LuckRate: 500_000,
            OptionRate: RateDenominator,
            ExcellentRate: RateDenominator,
            Entries:
            [
                .. ArmorSets(0, 0, ArmorExc,
                    (15, false), (16, true), (17, true), (18, true),
                    (19, true), (20, false), (27, true), (34, true),
                    (35, true), (36, true), (37, false), (38, true)),
                .. ArmorSets(5, 7, 0,
                    (28, false), (21, true), (22, true), (23, false), (24, true)),
            ]);

        // Only the option roll can succeed, because the luck and excellent rates are 0.
        result[5] = new ChaosCardSection(
            DropWeight: 120_000,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: RateDenominator,
            ExcellentRate: 0,
            Entries: ArmorSets(0, 0, ArmorExc,
                (10, true), (11, true), (12, true), (13, true),
                (14, true), (25, true), (26, true)));

        // All rates are 0, so the Allow flags and Anniv have no effect, and these items come out
        // at level 0 with no options.
        result[6] = new ChaosCardSection(
            DropWeight: 100_000,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: 0,
            ExcellentRate: 0,
            Entries:
            [
                new(13, 8, 0, 0, false, false, true, Anniv),
                new(13, 9, 0, 0, false, false, true, Anniv),
                new(13, 21, 0, 0, false, false, true, Anniv),
                new(13, 22, 0, 0, false, false, true, Anniv),
                new(13, 23, 0, 0, false, false, true, Anniv),
                new(13, 24, 0, 0, false, false, true, Anniv),
                new(13, 12, 0, 0, false, false, true, Anniv),
                new(13, 13, 0, 0, false, false, true, Anniv),
                new(13, 25, 0, 0, false, false, true, Anniv),
                new(13, 26, 0, 0, false, false, true, Anniv),
                new(13, 27, 0, 0, false, false, true, Anniv),
                new(13, 28, 0, 0, false, false, true, Anniv),
            ]);

        result[7] = new ChaosCardSection(
            DropWeight: 157_000,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: 0,
            ExcellentRate: 0,
            Entries:
            [
                new(14, 13, 0, 0, false, false, false, 0),
                new(14, 16, 0, 0, false, false, false, 0),
                new(14, 42, 0, 0, false, false, false, 0),
            ]);

        result[8] = new ChaosCardSection(
            DropWeight: 52_150,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: 0,
            ExcellentRate: 0,
            Entries:
            [
                new(12, 15, 0, 0, false, false, false, 0),
                new(14, 14, 0, 0, false, false, false, 0),
                new(14, 22, 0, 0, false, false, false, 0),
                new(14, 41, 0, 0, false, false, false, 0),
                new(14, 43, 0, 0, false, false, false, 0),
                new(14, 44, 0, 0, false, false, false, 0),
            ]);

        result[9] = new ChaosCardSection(
            DropWeight: 16_600,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: 0,
            ExcellentRate: 0,
            Entries:
            [
                new(12, 30, 0, 0, false, false, false, 0),
                new(12, 31, 0, 0, false, false, false, 0),
            ]);

        // The rarest section: 2,000 out of 997,750 when all sections survive filtering.
        result[10] = new ChaosCardSection(
            DropWeight: 2_000,
            SkillRate: 0,
            LuckRate: 0,
            OptionRate: 0,
            ExcellentRate: 0,
            Entries:
            [
                new(13, 4, 0, 0, false, false, false, 0),
                new(13, 5, 0, 0, false, false, false, 0),
                new(13, 37, 0, 0, false, false, false, 0),
            ]);

        return result;
    }

    /// <summary>
    /// Yields two entries per pair: level 0 with skill and up to two excellent options, and level 5
    /// to 7 with skill and no excellent options.
    /// </summary>
    private static IEnumerable<ChaosCardEntry> WeaponRange(params (byte group, short number)[] items)
    {
        foreach (var (group, number) in items)
        {
            yield return new ChaosCardEntry(group, number, 0, 0, true, true, true, 2);
            yield return new ChaosCardEntry(group, number, 5, 7, true, true, true, 0);
        }
    }

    /// <summary>
    /// Same two-entry pattern as WeaponRange, but with skill disallowed.
    /// </summary>
    private static IEnumerable<ChaosCardEntry> StaffRange(params (byte group, short number)[] items)
    {
        foreach (var (group, number) in items)
        {
            yield return new ChaosCardEntry(group, number, 0, 0, false, true, true, 2);
            yield return new ChaosCardEntry(group, number, 5, 7, false, true, true, 0);
        }
    }

    /// <summary>
    /// Adds groups 8 to 11 for every number, plus group 7 when the tuple's flag is true. That flag
    /// only controls group 7, and AllowSkill is always false. For example, twelve numbers with nine
    /// true flags give 57 entries.
    /// </summary>
    private static List<ChaosCardEntry> ArmorSets(byte minLevel, byte maxLevel, byte exc, params (short number, bool skill)[] sets)
    {
        var list = new List<ChaosCardEntry>();
        foreach (var (number, skill) in sets)
        {
            if (skill)
            {
                list.Add(new ChaosCardEntry(7, number, minLevel, maxLevel, AllowSkill: false, AllowLuck: true, AllowOption: true, exc));
            }

            list.Add(new ChaosCardEntry(8, number, minLevel, maxLevel, AllowSkill: false, AllowLuck: true, AllowOption: true, exc));
            list.Add(new ChaosCardEntry(9, number, minLevel, maxLevel, AllowSkill: false, AllowLuck: true, AllowOption: true, exc));
            list.Add(new ChaosCardEntry(10, number, minLevel, maxLevel, AllowSkill: false, AllowLuck: true, AllowOption: true, exc));
            list.Add(new ChaosCardEntry(11, number, minLevel, maxLevel, AllowSkill: false, AllowLuck: true, AllowOption: true, exc));
        }

        return list;
    }
}
