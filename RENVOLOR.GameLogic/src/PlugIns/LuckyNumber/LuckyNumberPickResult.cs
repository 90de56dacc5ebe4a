namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>
/// Returns how a lucky number pick turned out.
/// </summary>
public enum LuckyNumberPickResult
{
    /// <summary>
    /// Success is 0, so a default result reads as a valid pick.
    /// </summary>
    Success,
    Disabled,
    OutOfRange,
    DailyLimitReached,
    DuplicateNumber
}
