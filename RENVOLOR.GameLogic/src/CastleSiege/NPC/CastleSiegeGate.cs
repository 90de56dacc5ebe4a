using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// A gate of the castle, which a lever opens and closes.
/// </summary>
public sealed class CastleSiegeGate : CastleSiegeAttackableNpc
{
    /// <summary>
    /// The monster number of the gate.
    /// </summary>
    public const short MonsterNumber = 277;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeGate"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    /// <param name="maximumHealth">The maximum health.</param>
    /// <param name="currentHealth">The health with which it spawns.</param>
    /// <param name="plugInManager">The plug-in manager, whose plug-ins learn of hits and deaths.</param>
    public CastleSiegeGate(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, int maximumHealth, int currentHealth, RENVOLOR.PlugIns.PlugInManager? plugInManager = null)
        : base(spawnInfo, stats, map, maximumHealth, currentHealth, plugInManager)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the gate is open.
    /// </summary>
    public bool IsOpen { get; private set; }

    /// <summary>
    /// Closes the gate.
    /// </summary>
    /// <returns>The task.</returns>
    public ValueTask CloseAsync() => this.SetOpenAsync(false);

    /// <summary>
    /// Opens the gate.
    /// </summary>
    /// <returns>The task.</returns>
    public ValueTask OpenAsync() => this.SetOpenAsync(true);

    private ValueTask SetOpenAsync(bool open)
    {
        this.IsOpen = open;
        return ValueTask.CompletedTask;
    }
}
