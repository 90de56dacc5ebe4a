namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>One line of a ranking.</summary>
public sealed record TopRaceStanding(int Rank, TopRaceEntry Entry);
