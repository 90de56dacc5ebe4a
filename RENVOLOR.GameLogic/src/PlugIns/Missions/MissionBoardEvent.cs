using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// One line in a player's coin report.
/// </summary>
public sealed record MissionBoardEvent(
    string Type,
    string? Result = null,
    IReadOnlyList<string>? Ids = null,
    int Coins = 0,
    string? Text = null);
