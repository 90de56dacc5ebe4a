using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Updates the pieces of the set 44 to the "Eternal Wing" set.
/// Each piece gets a new drop level, durability 86 and a new defense. The requirements become level 380,
/// strength 62, agility 20 and energy 170. The names of the pieces and of their sets are taken from their source.
/// Pieces whose drop level was already changed are left untouched.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("1B5E8D24-6F93-4A07-B2C1-E9D07A3F5C86")]
public class EternalWingSetUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Eternal Wing set (summoner set 44) of the Season 6/9 server suites";
    internal const string PlugInDescription =
        "The summoner set 44 gets the Eternal Wing name and stats: level 380, strength 62, agility 20, energy 170.";

    /// <summary>
    /// Every piece gets this same durability, whatever its group.
    /// </summary>
    internal const byte Durability = 86;

    /// <summary>The pieces of the set by item group, old drop level, new drop level and new defense.</summary>
    internal static IReadOnlyList<(byte group, byte oldDropLevel, byte dropLevel, int defense)> Pieces { get; } =
    [
        (group: 7, oldDropLevel: 110, dropLevel: 116, defense: 35),
        (group: 8, oldDropLevel: 113, dropLevel: 131, defense: 49),
        (group: 9, oldDropLevel: 102, dropLevel: 122, defense: 41),
        (group: 10, oldDropLevel: 82, dropLevel: 102, defense: 29),
        (group: 11, oldDropLevel: 90, dropLevel: 99, defense: 32)
    ];

    public override string Name => PlugInName;
    public override string Description => PlugInDescription;
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new(2026, 11, 21, 17, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Each piece is handled on its own, so a missing or already changed piece does not stop
        // the others.
        foreach (var (group, oldDropLevel, dropLevel, defense) in Pieces)
        {
            var item = gameConfiguration.Items.FirstOrDefault(i => i.Group == group && i.Number == 44);

            if (item is null || item.DropLevel != oldDropLevel)
            {
                continue;
            }

            // When the source gives no name, the current one is kept.
            item.Name = item.Name.GetFromSource() ?? item.Name;

            // A set holding several of the pieces is visited once per piece that reaches this
            // point.
            foreach (var set in gameConfiguration.ItemSetGroups.Where(s => s.AlwaysApplies && s.Items.Any(i => i.ItemDefinition == item)))
            {
                set.Name = set.Name.GetFromSource() ?? set.Name;
            }

            // From here on, DropLevel no longer matches oldDropLevel, so a later run leaves the
            // piece alone.
            item.DropLevel = dropLevel;
            item.Durability = Durability;

            var defenseBase = item.BasePowerUpAttributes.FirstOrDefault(p => p.TargetAttribute == Stats.DefenseBase);

            // Only an existing base defense is overwritten; a piece without one gets none added.
            if (defenseBase is not null)
            {
                defenseBase.BaseValue = defense;
            }

            // Group 10 loses the attack speed among its base values.
            if (group == 10)
            {
                var attackSpeed = item.BasePowerUpAttributes.FirstOrDefault(p => p.TargetAttribute == Stats.AttackSpeedAny);

                if (attackSpeed is not null)
                {
                    item.BasePowerUpAttributes.Remove(attackSpeed);
                }
            }

            SetRequirement(Stats.Level, 380);
            SetRequirement(Stats.TotalStrengthRequirementValue, 62);
            SetRequirement(Stats.TotalAgilityRequirementValue, 20);
            SetRequirement(Stats.TotalEnergyRequirementValue, 170);

            // Updates an existing requirement in place. Otherwise a new one is created through the
            // context and bound to this configuration's persistent instance of the attribute.
            void SetRequirement(RENVOLOR.AttributeSystem.AttributeDefinition attribute, int value)
            {
                var requirement = item.Requirements.FirstOrDefault(r => r.Attribute == attribute);

                if (requirement is not null)
                {
                    requirement.MinimumValue = value;
                    return;
                }

                requirement = context.CreateNew<AttributeRequirement>();
                requirement.Attribute = attribute.GetPersistent(gameConfiguration);
                requirement.MinimumValue = value;
                item.Requirements.Add(requirement);
            }
        }

        return ValueTask.CompletedTask;
    }
}
