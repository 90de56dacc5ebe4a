using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The configuration of an invasion: its timetable, its monsters and the messages at its start and end.
/// </summary>
public class PeriodicInvasionConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets or sets the monsters of the invasion.
    /// </summary>
    public List<InvasionSpawnConfiguration> Mobs { get; set; } = [];

    /// <summary>
    /// Gets or sets a value indicating whether all monsters spawn on one map, chosen at random from their maps.
    /// </summary>
    public bool ForceSingleMap { get; set; }

    /// <summary>
    /// Gets or sets the message at the start; <c>{mapName}</c> is replaced by the name of the map.
    /// </summary>
    public string? StartMessage { get; set; }

    /// <summary>
    /// Gets or sets the message at the end; <c>{mapName}</c> is replaced by the name of the map.
    /// </summary>
    public string? EndMessage { get; set; }
}
