/*
 * Adds options 4 and 5 to the 2nd wing option definition and gives item 49 of group 12 its own
 * definition holding the first options. Apply finds the 2nd wing definition by its deterministic
 * GUID and stops if it is absent. It then splits off the cape definition and afterwards adds the
 * two new options to the shared definition. Both steps check before they change anything: once the
 * item no longer lists the shared definition, no second cape definition is made, and AddIfMissing
 * skips numbers already present.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The 2nd wings get the excellent options maximum AG +50 and attack speed +5. The Cape of Fighter gets
/// its own option definition, which keeps the first three options of the 2nd wings.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("A0C6F3E5-2B7D-48E1-9F04-73D1B5A8C26E")]
public class SecondWingOptionsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName
        = "2nd wings: maximum AG and attack speed options (Season 6/9 server suites)";

    internal const string PlugInDescription
        = "The 2nd wings can get the excellent options maximum AG +50 and attack speed +5; the Cape of "
          + "Fighter keeps its three options.";

    /// <summary>
    /// Number of the new option definition; it seeds the definition's own GUID and the GUIDs of its
    /// copied options.
    /// </summary>
    internal const short CapeOfFighterOptionsNumber = 104;

    public override string Name => PlugInName;

    public override string Description => PlugInDescription;

    public override string DataInitializationKey => DataInitialization.Id;

    public override bool IsMandatory => true;

    public override DateTime CreatedAt => new(2026, 11, 21, 16, 50, 0, DateTimeKind.Utc);

    internal static void Apply(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        ItemOptionDefinition? secondWings = gameConfiguration.ItemOptions.FirstOrDefault(
            o => o.GetId() == GuidHelper.CreateGuid<ItemOptionDefinition>(ItemOptionDefinitionNumbers.Wing2nd));
        if (secondWings is null)
        {
            return;
        }

        // 0x31 is item 49 of group 12; when it is missing, only the two new options are added.
        ItemDefinition? wingOfLord = gameConfiguration.Items.FirstOrDefault(
            i => i.Group == 12 && i.Number == 0x31);

        // Skips by option Number alone, so an existing option 4 or 5 stays even if it targets
        // another attribute.
        void AddIfMissing(byte number, AttributeDefinition attribute, float value)
        {
            if (secondWings.PossibleOptions.Any(o => o.Number == number))
            {
                return;
            }

            IncreasableItemOption option = context.CreateNew<IncreasableItemOption>();
            // The GUID is built from the 2nd wing definition number, the first two bytes of the
            // attribute id and the option number, so the same option always gets the same id.
            GuidHelper.SetGuid(option, ItemOptionDefinitionNumbers.Wing2nd, GuidHelper.ExtractFirstTwoBytes(attribute.Id), number);
            // First throws when the configuration holds no option type equal to
            // ItemOptionTypes.Wing.
            option.OptionType = gameConfiguration.ItemOptionTypes.First(t => t == ItemOptionTypes.Wing);
            option.Number = number;
            option.PowerUpDefinition = CreatePowerUp(
                context, attribute.GetPersistent(gameConfiguration), value, AggregateType.AddRaw);
            secondWings.PossibleOptions.Add(option);
        }

        // The split only happens while the item still lists the shared definition, so it runs
        // once.
        if (wingOfLord is not null && wingOfLord.PossibleItemOptions.Contains(secondWings))
        {
            ItemOptionDefinition capeOfFighter = context.CreateNew<ItemOptionDefinition>();
            GuidHelper.SetGuid(capeOfFighter, CapeOfFighterOptionsNumber);
            capeOfFighter.Name = LocalizedStringResourceExtensions.FromResource(() => ItemOptionNames.CapeOfFighterOptions);
            // Chance, random adding and the per-item maximum are taken over unchanged, so only the
            // pool of options differs from the 2nd wings.
            capeOfFighter.AddChance = secondWings.AddChance;
            capeOfFighter.AddsRandomly = secondWings.AddsRandomly;
            capeOfFighter.MaximumOptionsPerItem = secondWings.MaximumOptionsPerItem;
            // Only options numbered up to 3 are copied, in ascending order, so options 4 and 5
            // never reach the cape even when they already exist.
            foreach (IncreasableItemOption option in secondWings.PossibleOptions
                         .Where(o => o.Number <= 3)
                         .OrderBy(o => o.Number))
            {
                capeOfFighter.PossibleOptions.Add(Copy(context, option, CapeOfFighterOptionsNumber));
            }

            gameConfiguration.ItemOptions.Add(capeOfFighter);

            // Swapping the definition on the item means later changes to the 2nd wing options no
            // longer reach it.
            wingOfLord.PossibleItemOptions.Remove(secondWings);
            wingOfLord.PossibleItemOptions.Add(capeOfFighter);
        }

        AddIfMissing(4, Stats.MaximumAbility, 50);
        AddIfMissing(5, Stats.AttackSpeedAny, 5);
    }

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        Apply(context, gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Deep-copies an option under a new parent number: the option, its power-ups and its level
    /// entries are new, while the option type and target attribute stay shared references. Only the
    /// constant value and aggregate type of each boost are carried over.
    /// </summary>
    private static IncreasableItemOption Copy(
        IContext context,
        IncreasableItemOption source,
        short parentNumber)
    {
        IncreasableItemOption option = context.CreateNew<IncreasableItemOption>();
        AttributeDefinition attribute = source.PowerUpDefinition.TargetAttribute;
        GuidHelper.SetGuid(option, parentNumber, GuidHelper.ExtractFirstTwoBytes(attribute.Id), (byte)source.Number);
        option.OptionType = source.OptionType;
        option.Number = source.Number;
        option.LevelType = source.LevelType;
        option.PowerUpDefinition = CreatePowerUp(
            context,
            attribute,
            source.PowerUpDefinition.Boost.ConstantValue.Value,
            source.PowerUpDefinition.Boost.ConstantValue.AggregateType);
        foreach (ItemOptionOfLevel levelOption in source.LevelDependentOptions)
        {
            ItemOptionOfLevel copy = context.CreateNew<ItemOptionOfLevel>();
            copy.Level = levelOption.Level;
            copy.RequiredItemLevel = levelOption.RequiredItemLevel;
            copy.PowerUpDefinition
                = CreatePowerUp(
                    context,
                    attribute,
                    levelOption.PowerUpDefinition.Boost.ConstantValue.Value,
                    levelOption.PowerUpDefinition.Boost.ConstantValue.AggregateType);
            option.LevelDependentOptions.Add(copy);
        }

        return option;
    }

    /// <summary>
    /// Builds a fresh power-up and boost for every caller, so no two options share a
    /// PowerUpDefinition.
    /// </summary>
    private static PowerUpDefinition CreatePowerUp(
        IContext context,
        AttributeDefinition attribute,
        float value,
        AggregateType aggregateType)
    {
        PowerUpDefinition powerUp = context.CreateNew<PowerUpDefinition>();
        powerUp.TargetAttribute = attribute;
        powerUp.Boost = context.CreateNew<PowerUpDefinitionValue>();
        powerUp.Boost.ConstantValue.Value = value;
        powerUp.Boost.ConstantValue.AggregateType = aggregateType;
        return powerUp;
    }
}
