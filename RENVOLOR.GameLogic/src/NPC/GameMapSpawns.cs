using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// Fills a new map with the NPCs and monsters of its spawn areas which spawn automatically.
/// </summary>
public static class GameMapSpawns
{
    /// <summary>
    /// Spawns the automatic spawn areas of the map: a monster with the basic monster intelligence for each of the
    /// quantity of a monster area, a non-player character for the other areas.
    /// </summary>
    /// <param name="context">The game context.</param>
    /// <param name="map">The new map.</param>
    /// <returns>The task.</returns>
    public static async ValueTask SpawnAsync(IGameContext context, GameMap map)
    {
        var areas = map.Definition.MonsterSpawns?
            .Where(a => a.SpawnTrigger is SpawnTrigger.Automatic or SpawnTrigger.AutomaticDuringMapInitialization && a.MonsterDefinition is { IsActive: true })
            .ToList() ?? [];
        foreach (var area in areas)
        {
            var definition = area.MonsterDefinition!;
            for (var i = 0; i < Math.Max((short)1, area.Quantity); i++)
            {
                if (definition.ObjectKind == NpcObjectKind.Monster)
                {
                    var monster = new Monster(area, definition, map, context.DropGenerator, new BasicMonsterIntelligence(), context.PlugInManager, context.PathFinderPool);
                    monster.Initialize();
                    await map.AddAsync(monster).ConfigureAwait(false);
                    monster.OnSpawn();
                }
                else
                {
                    var npc = new NonPlayerCharacter(area, definition, map);
                    npc.Initialize();
                    await map.AddAsync(npc).ConfigureAwait(false);
                }
            }
        }
    }
}
