namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>The level and resets already accounted for one character in the current races.</summary>
public sealed class TopRaceSeen
{
    /// <summary>
    /// These values are kept so the same level or reset is not counted twice.
    /// </summary>
    public int Level { get; set; }
    public int Resets { get; set; }
}
