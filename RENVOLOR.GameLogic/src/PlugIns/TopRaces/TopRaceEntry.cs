namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System;

/// <summary>One participant's running score inside a race period.</summary>
public sealed class TopRaceEntry
{
    /// <summary>
    /// Class starts at -1, so an entry whose class was never set cannot match class 0.
    /// </summary>
    public string Key { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public int Class { get; set; } = -1;
    /// <summary>The value measured in the period (resets gained, level gained, PK
    /// kills, …), ready to sort.</summary>
    public long Value { get; set; }
    /// <summary>
    /// Kept in UTC, unlike the period key, which is local.
    /// </summary>
    public DateTime UpdatedAtUtc { get; set; }
}
