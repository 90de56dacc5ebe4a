namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System;
using System.Collections.Generic;

/// <summary>
/// The live score sheet of one race for its current period.
/// </summary>
public sealed class TopRaceRun
{
    /// <summary>Local period key (e.g. daily-2026-05-12, weekly-2026-20, monthly-2026-05).</summary>
    public string PeriodKey { get; set; } = string.Empty;
    public string RaceId { get; set; } = string.Empty;
    public DateTime StartUtc { get; set; }
    public DateTime EndUtc { get; set; }
    /// <summary>
    /// This flag is stored with the run, so the start is announced once per period.
    /// </summary>
    public bool StartAnnounced { get; set; }
    /// <summary>
    /// Keys are compared ordinally, so two keys that differ only in letter case count as two
    /// participants.
    /// </summary>
    public Dictionary<string, TopRaceEntry> Entries { get; set; }
        = new(StringComparer.Ordinal);
}
