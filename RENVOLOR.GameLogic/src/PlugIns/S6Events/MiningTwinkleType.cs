namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// The twinkle model types a mining master mole may reward.
/// </summary>
public enum MiningTwinkleType : short
{
    /// <summary>
    /// The short values are explicit, so reordering the members keeps each value.
    /// </summary>
    Small = 605,
    Medium = 606,
    Large = 607
}
