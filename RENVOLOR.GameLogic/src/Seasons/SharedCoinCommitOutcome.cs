namespace RENVOLOR.GameLogic.Seasons;

/// <summary>
/// The outcome of a shared coin transaction.
/// </summary>
public enum SharedCoinCommitOutcome
{
    /// <summary>
    /// The coin change was committed to the shared store and the local save.
    /// </summary>
    Committed,

    /// <summary>
    /// The coin change failed; nothing was changed.
    /// </summary>
    Failed,

    /// <summary>
    /// The shared balances changed in between; nothing was changed.
    /// </summary>
    Conflict,
}
