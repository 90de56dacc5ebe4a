namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Names who pays the escrow fee.
/// Binary values must stay in sync with its in-game twin.
/// </summary>
public enum EscrowFeePayer
{
    /// <summary>
    /// Seller is 0, so an unset payer means the seller pays.
    /// </summary>
    Seller,
    Buyer,
    Split
}
