/*
 * Castle siege phases numbered 0 to 3; the alias names reuse those numbers, so Running equals
 * Siege and Finished equals End.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The CastleSiegeState values.
/// </summary>
public enum CastleSiegeState
{
    Remain = 0,
    Siege = 1,
    Running = Siege,
    RunsCastleSiege = Siege,
    CastleSiegeInProgress = Siege,
    Ongoing = Siege,
    End = 2,
    Ended = End,
    Finished = End,
    Complete = 3,
}
