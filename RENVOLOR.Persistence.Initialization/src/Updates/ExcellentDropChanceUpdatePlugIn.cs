/*
 * Finds every drop item group for random excellent items that still has the old chance and raises
 * it to the new one, also replacing the group's description with a text from the resources. Groups
 * with any other chance are skipped, so a host's own value survives and a second run changes
 * nothing.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Raises the chance of the common excellent item drop from 0.01 % to 0.2 % per kill.
/// Only drop groups which still have the old chance are changed.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("5D2A9C63-7E14-4B08-9F3D-A61C2E7B4F90")]
public class ExcellentDropChanceUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Excellent item drop: 0.2 %";
    internal const string PlugInDescription = "Raises the chance of the common excellent item drop from 0.01 % to 0.2 % per kill.";

    /// <summary>
    /// The chances are fractions per kill, so 0.0001 is 0.01 % and 0.002 is 0.2 %.
    /// </summary>
    internal const double OldChance = 0.0001;
    internal const double NewChance = 0.002;

    public override string Name => PlugInName;
    public override string Description => PlugInDescription;
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new(2026, 11, 20, 14, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Doubles are compared with a tolerance instead of equality. A group at 0.0001 differs by
        // 0 and is changed. A group already at 0.002 differs by 0.0019 and is skipped.
        foreach (var group in gameConfiguration.DropItemGroups.Where(g => g.ItemType == SpecialItemType.ExcellentItem && Math.Abs(g.Chance - OldChance) < 0.0000001))
        {
            group.Chance = NewChance;
            group.Description = LocalizedStringResourceExtensions.FromResource(() => Properties.DropGroupDescriptions.TheCommonDropItemGroupForRandomExcellentItems001PercentDropChance);
        }

        return ValueTask.CompletedTask;
    }
}
