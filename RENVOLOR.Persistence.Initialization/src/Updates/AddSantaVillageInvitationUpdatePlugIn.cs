/*
 * Creates the Santa Village Invitation item through EventTicketItems and then gives map number 62
 * a spawn gate. The gate's rectangle comes from the VersionSeasonSix.Gates.SantaVillageSpawnGate
 * tuple. The item is created first. The gate step does not depend on it and returns early when it
 * has nothing to do.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the Santa Village Invitation and a spawn gate for the Santa Village map.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddSantaVillageInvitationUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddSantaVillageInvitationUpdatePlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[Guid("0C5DDB62-C6A7-4D54-8E6A-DB6831CB3366")]
public class AddSantaVillageInvitationUpdatePlugIn : UpdatePlugInBase
{
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override string Name => PlugInResources.AddSantaVillageInvitationUpdatePlugIn_Name;
    public override string Description => PlugInResources.AddSantaVillageInvitationUpdatePlugIn_Description;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new DateTime(2026, 11, 02, 16, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        new EventTicketItems(context, gameConfiguration).CreateSantaVillageInvitation();
        AddSpawnGate(context, gameConfiguration);

        return ValueTask.CompletedTask;
    }

    private static void AddSpawnGate(IContext context, GameConfiguration gameConfiguration)
    {
        GameMapDefinition? map = gameConfiguration.Maps.FirstOrDefault(map => map.Number == 62);
        // Returns when the map is absent or already has any spawn gate, so a rerun adds no second
        // gate, and an existing spawn gate is left unchanged even if its coordinates differ.
        if (map is null || map.ExitGates.Any(gate => gate.IsSpawnGate))
        {
            return;
        }

        // The gate is made through the context rather than with new, set onto the map and added to
        // the map's ExitGates.
        ExitGate gate = context.CreateNew<ExitGate>();
        gate.Map = map;
        // The tuple's four items are read in order as X1, Y1, X2 and Y2.
        gate.X1 = VersionSeasonSix.Gates.SantaVillageSpawnGate.Item1;
        gate.Y1 = VersionSeasonSix.Gates.SantaVillageSpawnGate.Item2;
        gate.X2 = VersionSeasonSix.Gates.SantaVillageSpawnGate.Item3;
        gate.Y2 = VersionSeasonSix.Gates.SantaVillageSpawnGate.Item4;
        gate.IsSpawnGate = true;
        map.ExitGates.Add(gate);
    }
}
