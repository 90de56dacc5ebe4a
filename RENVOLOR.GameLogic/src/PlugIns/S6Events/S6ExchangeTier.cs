using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>An exchange tier: the required item count and the rewards it can draw from.</summary>
public sealed class S6ExchangeTier
{
    /// <summary>
    /// Count of items the player must hand in for this tier.
    /// </summary>
    public int RequiredCount { get; set; } = 10;

    public string LabelEn { get; set; } = string.Empty;

    public string LabelVi { get; set; } = string.Empty;

    /// <summary>
    /// Pool for the weighted draw.
    /// </summary>
    public List<S6ExchangeRewardEntry> Rewards { get; set; } = new();
}
