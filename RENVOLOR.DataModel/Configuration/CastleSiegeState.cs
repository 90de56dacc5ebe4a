namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The CastleSiegeState values.
/// </summary>
public enum CastleSiegeState
{
    CastleSiegeInProgress,
    Complete,
    End,
    Ended,
    Finished,
    Ongoing,
    Remain,
    Running,
    RunsCastleSiege,
    Siege,
}
