namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>
/// Returns the result of the party join checks.
/// </summary>
public enum PartyJoinCheckResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as passed.
    /// </summary>
    Ok,
    Disabled,
    NotFound,
    AlreadyInParty,
    WrongPassword,
    PartyFull,
    LevelOutOfRange
}
