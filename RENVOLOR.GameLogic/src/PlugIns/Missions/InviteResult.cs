namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Returns how an email invite turned out.
/// </summary>
public enum InviteResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as a success.
    /// </summary>
    Ok,
    Disabled,
    NotFound,
    Self,
    AlreadyInvited,
    SameAddress,
    TooLate
}
