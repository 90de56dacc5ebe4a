namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Returns how a mission reward claim turned out.
/// </summary>
public enum MissionClaimResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as claimed.
    /// </summary>
    Ok,
    Unknown,
    NotFinished,
    AlreadyClaimed,
    BagFull,
    ZenFull,
    Disabled
}
