namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Returns the player's latest Zalo prize claim status.
/// </summary>
public enum ZaloClaimStatus
{
    /// <summary>
    /// None is 0, so a default status means no claim.
    /// </summary>
    None,
    Pending,
    Approved,
    Rejected
}
