using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// A purchase in a player shop: who buys from whom at which price, and the items which paid it.
/// </summary>
/// <param name="Buyer">The buyer.</param>
/// <param name="Seller">The seller.</param>
/// <param name="Price">The price.</param>
/// <param name="TradeContext">The persistence context in which paid items change their owner.</param>
public sealed record ShopPurchase(Player Buyer, Player Seller, ShopPrice Price, IContext TradeContext)
{
    /// <summary>
    /// Gets the items which paid the price, with their slot in the inventory of the buyer.
    /// </summary>
    public List<(Item Item, byte Slot)> PaymentItems { get; } = [];
}
