namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System;
using System.Collections.Generic;

/// <summary>The full standing of an ended race: every line (rank, name, value, prize of that
/// place); the winner is simply rank 1.</summary>
public sealed class TopRaceResult
{
    public string RaceId { get; set; } = string.Empty;
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    /// <summary>
    /// Kind and Period are copied from the race, so the result can still be read on its own.
    /// </summary>
    public TopRaceKind Kind { get; set; }
    public TopRacePeriod Period { get; set; }
    public string PeriodKey { get; set; } = string.Empty;
    public DateTime StartUtc { get; set; }
    public DateTime EndUtc { get; set; }
    /// <summary>The sorted standing.</summary>
    public List<TopRaceTable> Tables { get; set; } = new();
    /// <summary>True once the prize has been paid.</summary>
    public bool Paid { get; set; }
    /// <summary>The references of the prize grants of this result.</summary>
    public List<string> PaidReferences { get; set; } = new();
    /// <summary>
    /// This is tracked apart from Paid, so the announcement and the payment can each happen without
    /// the other.
    /// </summary>
    public bool EndAnnounced { get; set; }
}
