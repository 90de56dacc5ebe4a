namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Returns the lifecycle stage of an escrow contract.
/// Binary values must stay in sync with its in-game twin.
/// </summary>
public enum EscrowContractStatus
{
    /// <summary>
    /// Declaration order fixes the numbers, from Open at 0 to Disputed at 7. Append new stages
    /// only.
    /// </summary>
    Open,
    Completed,
    Cancelled,
    Expired,
    Frozen,
    ReservedForPayment,
    BuyerMarkedPaid,
    Disputed
}
