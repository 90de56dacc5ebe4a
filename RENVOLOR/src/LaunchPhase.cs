/// <summary>
/// Six launch phases in declared order; Preparing is zero, so a default value reads as Preparing.
/// </summary>
internal enum LaunchPhase
{
    Preparing,
    CreatingDatabase,
    StartingDatabase,
    StartingServer,
    WaitingPorts,
    Ready
}
