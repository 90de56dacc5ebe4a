/*
 * Replaces the automatic field spawns of three maps with fixed layouts, after the base class has
 * removed the duplicate Dungeon and Lost Tower spawns and then called ApplyVersionSpecificChanges.
 * Each layout entry is matched to a spawn area through a GUID built from the map number and the
 * entry's spawn number, so a rerun updates the same areas instead of adding copies. Afterwards,
 * automatic spawns of the layout's monsters that no layout entry produced are removed.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Maps;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>Initialization plug-in which changes the monster spawns of Devias, Noria and Elvenland as in season 6.</summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.FieldMonsterSpawnsUpdatePlugInSeason6_Name), Description = nameof(PlugInResources.FieldMonsterSpawnsUpdatePlugInSeason6_Description), ResourceType = typeof(PlugInResources))]
[Guid("5B20A974-D2AA-4B49-ADF6-2B5F97D15828")]
public class FieldMonsterSpawnsUpdatePlugInSeason6 : FieldMonsterSpawnsUpdatePlugInBase
{
    /// <summary>
    /// These override the base name and description, so the duplicate removal inherited from the
    /// base class is described again here.
    /// </summary>
    internal const string SeasonSixPlugInName = "Season 6 monster spawns of Devias, Noria and Elvenland";
    internal const string SeasonSixPlugInDescription = "Replaces the monster spawns of Devias, Noria and Elvenland, which are spread over quarters of the map, with the Season 6 layout of smaller areas and single spots. It adds the spiders to Noria and Elvenland. Customized spawns of the field monsters of these maps are overwritten. Also removes the duplicate monster spawns of Dungeon (254) and Lost Tower (2).";

    /// <summary>Gets the name of the plug-in.</summary>
    public override string Name => SeasonSixPlugInName;

    /// <summary>Gets the description of the plug-in.</summary>
    public override string Description => SeasonSixPlugInDescription;

    /// <summary>Gets the data initialization key.</summary>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <summary>Applies the changes of season 6 to the game configuration.</summary>
    /// <param name="context">The context of the persistence handler.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    protected override void ApplyVersionSpecificChanges(IContext context, GameConfiguration gameConfiguration)
    {
        // Each call reads only shared monster definitions and changes only its own map, so the
        // order of the three calls does not matter.
        ApplyLayout(context, gameConfiguration, 2, Devias.MonsterSpawnLayout);
        ApplyLayout(context, gameConfiguration, 3, Noria.MonsterSpawnLayout);
        ApplyLayout(context, gameConfiguration, Elvenland.Number, Elvenland.MonsterSpawnLayout);
    }

    /// <summary>
    /// Returns without change if the map is missing. Throws if a layout monster is missing, and
    /// entries handled before that one stay changed.
    /// </summary>
    private static void ApplyLayout(IContext context, GameConfiguration gameConfiguration, byte mapNumber, IReadOnlyList<FieldMonsterSpawn> layout)
    {
        var map = gameConfiguration.Maps.FirstOrDefault(map => map.Number == mapNumber);
        if (map is null)
            return;

        // Only spawns of these monster numbers can be pruned below; spawns of any other monster on
        // the map are left alone.
        var layoutMonsters = layout.Select(spawn => spawn.MonsterNumber).ToHashSet();
        var layoutIds = new HashSet<Guid>();
        foreach (var spawn in layout)
        {
            var monster = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == spawn.MonsterNumber)
                ?? throw new InvalidOperationException($"The spawns of map {mapNumber} need monster {spawn.MonsterNumber}, which is missing in the game configuration.");

            // The same map and spawn number always give the same id, which is what makes the
            // lookup on the next line find an earlier run's area.
            var id = GuidHelper.CreateGuid<MonsterSpawnArea>(mapNumber, spawn.Number);
            layoutIds.Add(id);
            var spawnArea = map.MonsterSpawns.FirstOrDefault(s => s.GetId() == id);
            if (spawnArea is null)
            {
                // A new area gets its fixed id before it is added to the map, so the lookup and
                // the pruning step recognize it.
                spawnArea = context.CreateNew<MonsterSpawnArea>();
                GuidHelper.SetGuid(spawnArea, id);
                map.MonsterSpawns.Add(spawnArea);
            }

            // Every field is overwritten, so customized quantity, area or monster of a matched
            // spawn are replaced by the layout values.
            spawnArea.GameMap = map;
            spawnArea.MonsterDefinition = monster;
            spawnArea.Quantity = spawn.Quantity;
            spawnArea.Direction = Direction.NotSet;
            spawnArea.SpawnTrigger = SpawnTrigger.Automatic;
            spawnArea.X1 = spawn.X1;
            spawnArea.X2 = spawn.X2;
            spawnArea.Y1 = spawn.Y1;
            spawnArea.Y2 = spawn.Y2;
            spawnArea.WaveNumber = 0;
        }

        // Remove all field spawns of the respective monsters which are no longer defined by the layout.
        foreach (var spawn in map.MonsterSpawns
            .Where(s => s.SpawnTrigger == SpawnTrigger.Automatic
                && s.MonsterDefinition is { } monster && layoutMonsters.Contains(monster.Number)
                && !layoutIds.Contains(s.GetId()))
            .ToList())
        {
            // Example: if the layout has monster 5 only at spawn numbers 10 and 11, an automatic
            // spawn of monster 5 with any other id is removed. A spawn of monster 5 with another
            // trigger is kept. ToList copies the matches first, so the loop does not iterate
            // MonsterSpawns while removing from it.
            map.MonsterSpawns.Remove(spawn);
        }
    }
}
