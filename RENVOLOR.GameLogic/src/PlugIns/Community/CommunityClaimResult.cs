namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Returns how a community prize claim turned out.
/// </summary>
public enum CommunityClaimResult
{
    /// <summary>
    /// Off is 0 and Ok is last, so a default result is not a success.
    /// </summary>
    Off,
    NotLinked,
    AlreadyPaid,
    DiscordUserUsed,
    Pending,
    Ok
}
