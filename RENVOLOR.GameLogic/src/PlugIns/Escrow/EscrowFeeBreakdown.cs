namespace RENVOLOR.GameLogic.PlugIns.Escrow
{
    /// <summary>
    /// Immutable fee breakdown for an escrow transaction.
    /// </summary>
    /// <param name="TotalFee">Total fee collected.</param>
    /// <param name="SellerFeePaid">Portion paid by seller.</param>
    /// <param name="BuyerFeePaid">Portion paid by buyer.</param>
    /// <param name="BuyerTotalDebit">Amount debited from buyer.</param>
    /// <param name="NetSellerProceeds">Amount credited to seller.</param>
    public readonly record struct EscrowFeeBreakdown(
        long TotalFee,
        long SellerFeePaid,
        long BuyerFeePaid,
        long BuyerTotalDebit,
        long NetSellerProceeds)
    {
    }
}
