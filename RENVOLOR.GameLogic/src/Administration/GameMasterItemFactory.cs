using System.Numerics;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>
/// Creates the items which game masters, rewards and shops hand out from an <see cref="ItemSpecification"/>, and checks
/// that a specification fits the configured item definition.
/// </summary>
public static class GameMasterItemFactory
{
    /// <summary>
    /// Determines whether the specification fits the definition: the level up to the definition's maximum, a skill only
    /// where the definition has one, luck, the option level and the excellent options (bit n - 1 for the option numbered n)
    /// only where the definition offers them, and an ancient set only one the item belongs to.
    /// </summary>
    /// <param name="definition">The item definition.</param>
    /// <param name="specification">The specification.</param>
    /// <returns><c>true</c> if the specification fits the definition.</returns>
    public static bool IsValid(ItemDefinition definition, ItemSpecification specification)
    {
        var options = PossibleOptions(definition);
        return specification.Group == definition.Group
               && specification.Number == definition.Number
               && specification.Level <= definition.MaximumItemLevel
               && (!specification.Skill || definition.Skill is not null)
               && (!specification.Luck || options.Any(o => o.OptionType == ItemOptionTypes.Luck))
               && (specification.OptionLevel == 0 || NormalOption(options, specification.OptionLevel) is not null)
               && ExcellentOptions(options, specification.ExcellentOptions).Count() == BitOperations.PopCount(specification.ExcellentOptions)
               && (specification.AncientSet == 0 || AncientSetOf(definition, specification.AncientSet) is not null);
    }

    /// <summary>
    /// Creates a not yet persistent item of the definition with the level, skill and options of the specification, at the
    /// full durability of one piece. Options the definition doesn't offer are left out, so check <see cref="IsValid"/> first.
    /// </summary>
    /// <param name="definition">The item definition.</param>
    /// <param name="specification">The specification.</param>
    /// <returns>The created item.</returns>
    public static TemporaryItem CreateItem(ItemDefinition definition, ItemSpecification specification)
    {
        var item = new TemporaryItem
        {
            Definition = definition,
            Level = Math.Min(specification.Level, definition.MaximumItemLevel),
            HasSkill = specification.Skill && definition.Skill is not null,
        };

        var options = PossibleOptions(definition);
        if (specification.Luck && options.FirstOrDefault(o => o.OptionType == ItemOptionTypes.Luck) is { } luck)
        {
            item.ItemOptions.Add(new ItemOptionLink { ItemOption = luck });
        }

        if (specification.OptionLevel > 0 && NormalOption(options, specification.OptionLevel) is { } normal)
        {
            item.ItemOptions.Add(new ItemOptionLink { ItemOption = normal, Level = specification.OptionLevel });
        }

        foreach (var excellent in ExcellentOptions(options, specification.ExcellentOptions))
        {
            item.ItemOptions.Add(new ItemOptionLink { ItemOption = excellent });
        }

        if (specification.AncientSet != 0 && AncientSetOf(definition, specification.AncientSet) is { } ancient)
        {
            item.ItemSetGroups.Add(ancient);
            if (ancient.BonusOption is { } bonus)
            {
                item.ItemOptions.Add(new ItemOptionLink { ItemOption = bonus, Level = specification.AncientBonusLevel });
            }
        }

        item.Durability = item.GetMaximumDurabilityOfOnePiece();
        return item;
    }

    private static List<IncreasableItemOption> PossibleOptions(ItemDefinition definition)
        => definition.PossibleItemOptions.SelectMany(o => o.PossibleOptions).ToList();

    /// <summary>
    /// Gets the normal option which reaches the level: its highest level dependent option, or 1 if it has none.
    /// </summary>
    private static IncreasableItemOption? NormalOption(List<IncreasableItemOption> options, byte level)
        => options.FirstOrDefault(o => o.OptionType == ItemOptionTypes.Option
                                       && level <= (o.LevelDependentOptions.Count == 0 ? 1 : o.LevelDependentOptions.Max(l => l.Level)));

    private static IEnumerable<IncreasableItemOption> ExcellentOptions(List<IncreasableItemOption> options, byte bits)
        => options.Where(o => o.OptionType == ItemOptionTypes.Excellent && o.Number is > 0 and <= 8 && (bits & (1 << (o.Number - 1))) != 0)
            .DistinctBy(o => o.Number);

    private static ItemOfItemSet? AncientSetOf(ItemDefinition definition, byte ancientSet)
        => definition.PossibleItemSetGroups.SelectMany(group => group.Items)
            .FirstOrDefault(i => i.AncientSetDiscriminator == ancientSet && i.ItemDefinition == definition);
}
