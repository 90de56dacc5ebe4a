namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Names the currency an escrow contract is priced in.
/// Binary values must stay in sync with its in-game twin.
/// </summary>
public enum EscrowCurrency
{
    /// <summary>
    /// Zen is 0 and TradeCredit is 9. New currencies go after TradeCredit.
    /// </summary>
    Zen,
    WCoinC,
    WCoinP,
    GoblinPoints,
    JewelBless,
    JewelSoul,
    JewelChaos,
    JewelCreation,
    JewelLife,
    TradeCredit
}
