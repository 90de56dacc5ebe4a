namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// How often a race runs: each day, week or month, or once between its own start and end.
/// Add new periods at the end.
/// </summary>
public enum TopRacePeriod
{
    Daily,
    Weekly,
    Monthly,
    Custom,
}
