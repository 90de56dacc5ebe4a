namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// Returns whether a player may combine her or his leftovers or why not.
/// </summary>
public enum LeftoversCheckResult
{
    /// <summary>
    /// Ok is 0, so a default-initialized result reads as allowed.
    /// </summary>
    Ok,
    Disabled,
    NotFound,
    BlockedBySeasonStage,
    BlockedByAdminCap,
    NotEnoughZen,
    MissingIngredients
}
