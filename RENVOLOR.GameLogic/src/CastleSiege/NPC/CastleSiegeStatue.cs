using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// A guardian statue of the castle, which regenerates its health.
/// </summary>
public sealed class CastleSiegeStatue : CastleSiegeAttackableNpc
{
    /// <summary>
    /// The monster number of the statue.
    /// </summary>
    public const short MonsterNumber = 283;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeStatue"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    /// <param name="maximumHealth">The maximum health.</param>
    /// <param name="currentHealth">The health with which it spawns.</param>
    /// <param name="regeneration">The health which it regenerates per tick.</param>
    /// <param name="plugInManager">The plug-in manager, whose plug-ins learn of hits and deaths.</param>
    public CastleSiegeStatue(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, int maximumHealth, int currentHealth, int regeneration, RENVOLOR.PlugIns.PlugInManager? plugInManager = null)
        : base(spawnInfo, stats, map, maximumHealth, currentHealth, plugInManager)
    {
        this.Regeneration = regeneration;
    }

    /// <summary>
    /// Gets the health which the statue regenerates per tick.
    /// </summary>
    public int Regeneration { get; }

    /// <summary>
    /// Regenerates the health of one tick.
    /// </summary>
    /// <returns>The applied heal amount.</returns>
    public int Regenerate() => this.Heal(this.Regeneration);
}
