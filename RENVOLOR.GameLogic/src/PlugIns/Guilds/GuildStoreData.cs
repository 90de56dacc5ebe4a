using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>All persisted guild state held by <see cref="GuildStore"/>.</summary>
public sealed class GuildStoreData
{
    /// <summary>
    /// LastWeek, the day and week keys, pending and paid weeks and sieges make up the section blob.
    /// </summary>
    public GuildWeekResult? LastWeek { get; set; }

    /// <summary>
    /// Written to row storage with the Guid as a string key, not to the section.
    /// </summary>
    public Dictionary<Guid, GuildProgress> Guilds { get; set; } = new();

    public string DayKey { get; set; } = string.Empty;

    /// <summary>
    /// Today and Owed also live in row storage, keyed with ordinal comparison.
    /// </summary>
    public Dictionary<string, int> Today { get; set; } = new(StringComparer.Ordinal);

    public string WeekKey { get; set; } = string.Empty;

    public List<GuildWeekResult> PendingWeeks { get; set; } = [];

    public List<string> PaidWeeks { get; set; } = [];

    public List<GuildSiegeResult> Sieges { get; set; } = [];

    public Dictionary<string, List<GuildOwedReward>> Owed { get; set; } = new(StringComparer.Ordinal);
}

/// <summary>
/// Snapshot of one finished week, kept so the board can still show it.
/// <see cref="PaidReferences"/> records which payout classes have already been paid.
/// </summary>
public sealed class GuildWeekResult
{
    /// <summary>The week this result belongs to.</summary>
    public string Week { get; set; } = string.Empty;

    public List<GuildLadderLine> Lines { get; set; } = [];

    /// <summary>Payout classes already paid.</summary>
    public List<string> PaidReferences { get; set; } = [];
}

/// <summary>
/// Outcome of granting guild XP.
/// </summary>
public sealed record GuildXpResult(
    int Granted,
    int OldLevel,
    int NewLevel)
{
    /// <summary>True when the grant raised the guild's level.</summary>
    public bool LeveledUp => NewLevel > OldLevel;
}
