namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Returns the lifecycle of a captured client error.
/// </summary>
public enum AutoErrorStatus
{
    /// <summary>
    /// Open is 0, so a default-initialized error starts as Open.
    /// </summary>
    Open,
    Fixed,
    Ignored
}
