namespace RENVOLOR.GameLogic.PlugIns.CatchupCap;

/// <summary>
/// Immutable snapshot of the daily catchup cap state at a given UTC instant.
/// </summary>
public sealed record CatchupCapSnapshot(
    bool LevelCapEnabled,
    int TodayLevelCap,
    int InitialLevelCap,
    int HardMaxLevelCap,
    bool LevelTriggered,
    string LevelFirstPlayer,
    bool ResetCapEnabled,
    int TodayDailyResetCap,
    bool ResetTriggered,
    string ResetFirstPlayer,
    System.DateTime NextDayStartsAtUtc);
