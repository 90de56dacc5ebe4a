using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>Base initialization plug-in which removes the monster spawns defined twice in Dungeon and Lost Tower.</summary>
public abstract class FieldMonsterSpawnsUpdatePlugInBase : UpdatePlugInBase
{
    internal const string PlugInName = "Remove duplicate monster spawns of Dungeon and Lost Tower";
    internal const string PlugInDescription = "Removes the monster spawns which are defined twice: 254 in Dungeon, which therefore had twice the intended monsters, and 2 in Lost Tower. Other spawns are kept.";

    private const short FirstDungeonDuplicateNumber = 361;
    private const short LastDungeonDuplicateNumber = 614;
    private static readonly short[] LostTowerDuplicateNumbers = [338, 536];

    /// <summary>Gets the name of the plug-in.</summary>
    public override string Name => PlugInName;

    /// <summary>Gets the description of the plug-in.</summary>
    public override string Description => PlugInDescription;

    /// <summary>Gets a value indicating whether the plug-in is mandatory.</summary>
    public override bool IsMandatory => false;

    /// <summary>Gets the date on which the plug-in was created.</summary>
    public override DateTime CreatedAt => new DateTime(2026, 11, 11, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>Applies the plug-in to the game configuration.</summary>
    /// <param name="context">The context of the persistence handler.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <returns>The asynchronous task.</returns>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Range takes a start and a count, so the count is last − first + 1 to include both ends:
        // 614 − 361 + 1 = 254 numbers, 361 through 614.
        var dungeonDuplicateNumbers = Enumerable.Range(FirstDungeonDuplicateNumber, LastDungeonDuplicateNumber - FirstDungeonDuplicateNumber + 1)
            .Select(number => (short)number);
        RemoveSpawns(gameConfiguration, 1, dungeonDuplicateNumbers);
        RemoveSpawns(gameConfiguration, 4, LostTowerDuplicateNumbers);
        // Runs after the duplicate removal, so the version-specific changes see the maps without
        // those spawns.
        ApplyVersionSpecificChanges(context, gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>Applies changes depending on the game version.</summary>
    /// <remarks>Nothing is done by default.</remarks>
    /// <param name="context">The context of the persistence handler.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    protected virtual void ApplyVersionSpecificChanges(IContext context, GameConfiguration gameConfiguration)
    {
    }

    private static void RemoveSpawns(GameConfiguration gameConfiguration, byte mapNumber, IEnumerable<short> spawnNumbers)
    {
        var map = gameConfiguration.Maps.FirstOrDefault(map => map.Number == mapNumber);
        // A map absent from the configuration is skipped without error.
        if (map is null)
            return;

        // Ids are derived from map and spawn number, so only spawns with those ids match. Numbers
        // without a spawn are ignored, so a second run removes nothing.
        var ids = spawnNumbers.Select(number => GuidHelper.CreateGuid<MonsterSpawnArea>(mapNumber, number)).ToHashSet();
        // ToList copies the matches first, because removing from the collection while enumerating
        // it would throw.
        foreach (var spawn in map.MonsterSpawns.Where(s => ids.Contains(s.GetId())).ToList())
        {
            map.MonsterSpawns.Remove(spawn);
        }
    }
}
