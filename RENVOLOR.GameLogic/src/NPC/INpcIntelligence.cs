using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// The intelligence of an NPC: decides what the NPC does on its own, e.g. walking and attacking.
/// </summary>
public interface INpcIntelligence
{
    /// <summary>
    /// Gets or sets the NPC which is controlled by this intelligence.
    /// </summary>
    NonPlayerCharacter Npc { get; set; }

    /// <summary>
    /// Gets a value indicating whether the NPC may walk onto the safezone.
    /// </summary>
    bool CanWalkOnSafezone { get; }

    /// <summary>
    /// Determines whether the NPC may walk onto the given point.
    /// </summary>
    /// <param name="target">The point.</param>
    /// <returns><c>true</c> if the NPC may walk onto it.</returns>
    bool CanWalkOn(Point target);

    /// <summary>
    /// Registers a hit of an attacker on the NPC, so that the NPC may fight back.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    void RegisterHit(IAttacker attacker);

    /// <summary>
    /// Starts the intelligence, e.g. after the NPC spawned.
    /// </summary>
    void Start();

    /// <summary>
    /// Pauses the intelligence, e.g. after the NPC died.
    /// </summary>
    void Pause();
}
