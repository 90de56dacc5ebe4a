using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The state of an invasion on one game server: the maps it was announced on and the monsters it spawned.
/// </summary>
public class InvasionGameServerState : PeriodicTaskGameServerState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InvasionGameServerState"/> class.
    /// </summary>
    /// <param name="context">The game context of the server.</param>
    public InvasionGameServerState(IGameContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Gets the numbers of the maps on which the current run was announced.
    /// </summary>
    public List<ushort> AnnouncedMapIds { get; } = [];

    /// <summary>
    /// Gets the monsters which the current run spawned.
    /// </summary>
    public List<Monster> SpawnedMonsters { get; } = [];
}
