namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// Returns how a chain mount change turned out.
/// </summary>
public enum MountActionResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as a success.
    /// </summary>
    Ok,
    Disabled,
    NotFound,
    NotEnoughShards,
    NotEnoughZen,
    MissingPreviousMount,
    MissingDuplicateToSalvage,
    NotUnlocked
}
