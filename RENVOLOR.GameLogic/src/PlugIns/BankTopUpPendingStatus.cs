namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The status of a <see cref="BankTopUpPending"/>: open (waiting for the transfer) until it is
/// credited to the account or rejected.
/// </summary>
public enum BankTopUpPendingStatus
{
    /// <summary>Waiting for the transfer; the status of a new row.</summary>
    Pending,

    /// <summary>The transfer arrived and is credited to the account; final.</summary>
    Credited,

    /// <summary>Rejected; it can still be credited later.</summary>
    Rejected,
}
