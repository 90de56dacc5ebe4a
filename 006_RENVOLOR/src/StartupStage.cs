/// <summary>
/// Idle is the zero value, so an unassigned stage reads as Idle.
/// </summary>
internal enum StartupStage
{
    Idle,
    Starting,
    Ready,
    Failed
}
