/*
 * Adds two stat definitions, ShieldRatio and OverShieldBurstDamageRatio, to the configuration.
 * Every character class then gets a relationship that targets ShieldRatio with ShieldRateIncrease
 * as input, plus constant base values for both stats. Each addition is guarded by a lookup by
 * attribute Id, so a rerun adds nothing. Classes that already define any of these parts keep their
 * own entries.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.CharacterClasses;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the shield ratio stats to all character classes.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddShieldRatioAttributesPlugIn_Name),
    Description = nameof(PlugInResources.AddShieldRatioAttributesPlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[Guid("7F6A597B-9639-4319-97FD-1966E08836EB")]
public class AddShieldRatioAttributesPlugIn : UpdatePlugInBase
{
    public override string Name => PlugInResources.AddShieldRatioAttributesPlugIn_Name;
    public override string Description => PlugInResources.AddShieldRatioAttributesPlugIn_Description;
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new DateTime(2026, 11, 10, 0, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        AddStatIfNotExists(context, gameConfiguration, Stats.ShieldRatio);
        AddStatIfNotExists(context, gameConfiguration, Stats.OverShieldBurstDamageRatio);

        // Covers every class present in the configuration when the update runs.
        foreach (CharacterClass characterClass in gameConfiguration.CharacterClasses)
        {
            // A combination with a null target never matches. If another combination already
            // targets ShieldRatio, no second one is added.
            if (!characterClass.AttributeCombinations.Any(relationship => relationship.TargetAttribute?.Id == Stats.ShieldRatio.Id))
            {
                // The relationship uses factor 1f with the multiplication operator on
                // ShieldRateIncrease.
                characterClass.AttributeCombinations.Add(CharacterClassHelper.CreateAttributeRelationship(
                    context,
                    gameConfiguration,
                    Stats.ShieldRatio,
                    1f,
                    Stats.ShieldRateIncrease,
                    InputOperator.Multiplication));
            }

            if (!characterClass.BaseAttributeValues.Any(attribute => attribute.Definition?.Id == Stats.ShieldRatio.Id))
            {
                // Adds a base of 0.9 only when the class has no ShieldRatio base value; an
                // existing value, whatever its number, is kept.
                characterClass.BaseAttributeValues.Add(CharacterClassHelper.CreateConstValueAttribute(context, gameConfiguration, 0.9f, Stats.ShieldRatio));
            }

            if (!characterClass.BaseAttributeValues.Any(attribute => attribute.Definition?.Id == Stats.OverShieldBurstDamageRatio.Id))
            {
                // Adds a base of 0.2 for OverShieldBurstDamageRatio under the same rule: any
                // existing entry wins.
                characterClass.BaseAttributeValues.Add(CharacterClassHelper.CreateConstValueAttribute(context, gameConfiguration, 0.2f, Stats.OverShieldBurstDamageRatio));
            }
        }

        return ValueTask.CompletedTask;
    }
}
