namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// A monster of an invasion: how many of it spawn, and on which maps.
/// </summary>
public class InvasionSpawnConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InvasionSpawnConfiguration"/> class.
    /// </summary>
    public InvasionSpawnConfiguration()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InvasionSpawnConfiguration"/> class.
    /// </summary>
    /// <param name="Monster">The number of the monster.</param>
    /// <param name="Count">The number of monsters per map.</param>
    /// <param name="Maps">The numbers of the maps.</param>
    /// <param name="Strategy">Whether the monster spawns on one random map or on all maps.</param>
    public InvasionSpawnConfiguration(ushort Monster, int Count, List<ushort> Maps, SpawnMapStrategy Strategy = SpawnMapStrategy.RandomMap)
    {
        this.MonsterId = Monster;
        this.Count = Count;
        this.MapIds = Maps;
        this.Strategy = Strategy;
    }

    /// <summary>
    /// Gets or sets the number of the monster.
    /// </summary>
    public ushort MonsterId { get; set; }

    /// <summary>
    /// Gets or sets the number of monsters per map.
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// Gets or sets the numbers of the maps.
    /// </summary>
    public List<ushort> MapIds { get; set; } = [];

    /// <summary>
    /// Gets or sets whether the monster spawns on one random map or on all maps.
    /// </summary>
    public SpawnMapStrategy Strategy { get; set; }

    /// <summary>
    /// Gets a value indicating whether the monster spawns on all of its maps.
    /// </summary>
    public bool IsSpawnOnAllMaps => this.Strategy == SpawnMapStrategy.AllMaps;
}
