namespace RENVOLOR.GameLogic.PlugIns.TeleportNpc;

/// <summary>
/// Names why a character is refused the travel to a teleport destination.
/// </summary>
public enum TeleportDenialReason
{
    /// <summary>
    /// None is 0, so a default reason means the travel is not refused.
    /// </summary>
    None,
    Disabled,
    DestinationNotFound,
    DestinationDisabled,
    LevelTooLow,
    LevelTooHigh,
    InsufficientResets,
    VipRequired,
    PkBlocked,
    InMiniGame,
    InsufficientZen
}
