namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Returns the lifecycle of a player bug report.
/// </summary>
public enum BugReportStatus
{
    /// <summary>
    /// New is 0, so a default-initialized report starts as New.
    /// </summary>
    New,
    Confirmed,
    NotABug,
    Fixed,
    Duplicate
}
