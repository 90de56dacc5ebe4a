namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Severity of a detected speed hack violation.
/// </summary>
public enum SpeedHackViolationSeverity
{
    /// <summary>
    /// No violation occurred.
    /// </summary>
    None,

    /// <summary>
    /// A soft violation, the action is simply denied.
    /// </summary>
    Soft,

    /// <summary>
    /// A reject violation, the player is disconnected.
    /// </summary>
    Reject
}
