/*
 * Immutable result of one timetable build: the clock and zone used, sorted computed entries, and
 * find-the-GM winners.
 */
using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public sealed class TimetableSnapshot
{
    public bool Enabled { get; init; }
    public DateTime NowUtc { get; init; }
    public required string TimeZoneId { get; init; }
    public required IReadOnlyList<TimetableComputedEntry> Entries { get; init; }
    public required IReadOnlyList<FindGmWinnerEntry> FindGmWinners { get; init; }
}
