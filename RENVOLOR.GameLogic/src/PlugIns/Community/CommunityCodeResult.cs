namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Returns how entering a community event code turned out.
/// </summary>
public enum CommunityCodeResult
{
    /// <summary>
    /// Unknown is 0 and Ok is last, so a default result is not a success.
    /// </summary>
    Unknown,
    NotStarted,
    Ended,
    AlreadyEntered,
    Ok
}
