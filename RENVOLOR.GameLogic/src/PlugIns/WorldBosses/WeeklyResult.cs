/*
 * Records one week's outcome: winner lists keyed by category, plus the castle siege guild, if any,
 * and its rewarded members.
 */
using System;
using System.Collections.Generic;

using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed class WeeklyResult
{
    public string Week { get; set; } = string.Empty;
    public Dictionary<WeeklyCategory, List<WeeklyWinner>> Winners { get; set; } = new();
    public string? CastleSiegeGuild { get; set; }
    public Guid? CastleSiegeGuildId { get; set; }
    public List<WeeklyWinner> CastleSiegeMembers { get; set; } = new();
}
