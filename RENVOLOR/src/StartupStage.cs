/// <summary>
/// Idle is the zero value, so an unassigned stage reads as Idle.
/// </summary>
internal enum StartupStage
{
    Idle,
    Starting,
    Ready,
    Failed,
    /// <summary>Up again after a restart that followed a completed start.</summary>
    Running
}
