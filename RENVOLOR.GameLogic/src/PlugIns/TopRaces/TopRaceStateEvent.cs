namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>A race notice that is sent to the client together with the race state.</summary>
public sealed record TopRaceStateEvent(
    string Type,
    string? Result = null,
    string? RaceId = null,
    string? TextEn = null,
    string? TextVi = null,
    int Rank = 0,
    int Coins = 0,
    bool InGame = false);
