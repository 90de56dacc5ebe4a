namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// Names an event a top race rank can count.
/// </summary>
public enum TopRaceEvent
{
    /// <summary>
    /// This uses the same order as MissionEventType, from Any at 0 to ChaosCastle at 3.
    /// </summary>
    Any,
    BloodCastle,
    DevilSquare,
    ChaosCastle
}
