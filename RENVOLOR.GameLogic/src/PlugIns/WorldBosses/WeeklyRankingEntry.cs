/*
 * Stores one player's weekly points, with name, login and the UTC time of the last update.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed class WeeklyRankingEntry
{
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public long Points { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
}
