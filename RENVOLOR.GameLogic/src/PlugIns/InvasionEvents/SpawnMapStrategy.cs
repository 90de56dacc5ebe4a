namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The mode an <see cref="InvasionSpawnConfiguration"/> spawns its monster with.
/// </summary>
public enum SpawnMapStrategy
{
    /// <summary>
    /// The monster is spawned on a randomly chosen map.
    /// </summary>
    RandomMap,

    /// <summary>
    /// The monster is spawned on all maps.
    /// </summary>
    AllMaps
}
