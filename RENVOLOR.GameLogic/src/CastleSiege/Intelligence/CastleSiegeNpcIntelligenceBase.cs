using RENVOLOR.DataModel;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;

/// <summary>
/// Provides stationary NPC legality behavior for constructed Castle Siege NPCs.
/// </summary>
public abstract class CastleSiegeNpcIntelligenceBase : INpcIntelligence
{
    /// <summary>
    /// Gets or sets the NPC serviced by this intelligence.
    /// </summary>
    public NonPlayerCharacter Npc
    {
        // Reading Npc before it has been assigned throws instead of returning null.
        get => field ?? throw Error.NotInitializedProperty(this, nameof(Npc));
        set;
    }

    /// <summary>
    /// Gets stationary Castle Siege NPCs cannot walk onto the safezone.
    /// </summary>
    public bool CanWalkOnSafezone => false;

    /// <summary>
    /// Does not allow the NPC to occupy the requested tile.
    /// </summary>
    /// <param name="target">Requested point.</param>
    /// <returns><see langword="false"/>.</returns>
    public bool CanWalkOn(Point target) => false;

    /// <summary>
    /// Ignores melee hits because concrete Castle Siege NPCs override registration when combat is defined.
    /// </summary>
    public virtual void RegisterHit(IAttacker attacker)
    {
    }

    /// <summary>
    /// Starts no periodic behavior for a stationary NPC.
    /// </summary>
    public virtual void Start()
    {
    }

    /// <summary>
    /// Stops no periodic behavior for a stationary NPC.
    /// </summary>
    public virtual void Pause()
    {
    }
}
