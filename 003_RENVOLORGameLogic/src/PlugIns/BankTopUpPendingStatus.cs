namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The status of a <see cref="BankTopUpPending"/>.
/// </summary>
public enum BankTopUpPendingStatus
{
    /// <summary>
    /// Waiting for the money to arrive.
    /// </summary>
    Pending,

    /// <summary>
    /// The money arrived and the coins were credited.
    /// </summary>
    Credited,

    /// <summary>
    /// The money arrived and the coins were credited after tax.
    /// </summary>
    CreditedWithTax,

    /// <summary>
    /// The top-up was rejected.
    /// </summary>
    Rejected,

    /// <summary>
    /// The name the open state is read under; the same as <see cref="Pending"/>.
    /// </summary>
    Open = Pending,
}
