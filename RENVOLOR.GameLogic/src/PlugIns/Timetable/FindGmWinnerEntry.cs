/*
 * Plain data record for one find-the-GM winner: character, map, coin type and amounts, and the UTC
 * time of the win.
 */
using System;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public sealed class FindGmWinnerEntry
{
    public string CharacterName { get; set; } = string.Empty;
    public string MapName { get; set; } = string.Empty;
    public string CoinType { get; set; } = string.Empty;
    public int Coins { get; set; }
    public int Zen { get; set; }
    public DateTime WonAtUtc { get; set; }
}
