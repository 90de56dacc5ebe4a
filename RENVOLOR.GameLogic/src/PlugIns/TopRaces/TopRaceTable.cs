/*
 * Simple data holders: a list of race lines with a class value, and a keyed window in UTC.
 */
using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

public sealed class TopRaceTable
{
    public int Class { get; set; } = -1;
    public List<TopRaceLine> Lines { get; set; } = [];
}

public sealed record TopRaceWindow(string Key, DateTime StartUtc, DateTime EndUtc);
