/*
 * Holds a character's active Muun item id, if any, and its energy.
 */
namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>Per-character Muun summon state.</summary>
public sealed class MuunState
{
    public Guid? ActiveItemId { get; set; }

    public int Energy { get; set; }
}
