namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Names the outcome of a pentagram action.
/// </summary>
public enum PentagramActionResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as a success.
    /// </summary>
    Ok,
    Disabled,
    InvalidItem,
    Occupied,
    Empty,
    ElementMismatch,
    BagFull,
    SaveFailed,
    WrongPlace,
    NotEnoughZen,
    MaximumReached,
    Failed,
    Broken,
    TermsChanged
}
