namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// Returns how a reset attempt turned out.
/// </summary>
public enum ResetResult
{
    /// <summary>
    /// Ok is 0 and NotAllowed is 15. Inserting a result shifts all later numbers.
    /// </summary>
    Ok,
    Off,
    NoTier,
    MaximumResets,
    LevelTooLow,
    DailyLimit,
    DelegatedDailyLimit,
    NotEnoughZen,
    NotEnoughCoins,
    NotEnoughItems,
    RelifeOff,
    ResetsTooLow,
    MaximumRelifes,
    RelifeDailyLimit,
    Online,
    NotAllowed
}
