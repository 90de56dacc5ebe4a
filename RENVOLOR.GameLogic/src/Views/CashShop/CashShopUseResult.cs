namespace RENVOLOR.GameLogic.Views.CashShop;

/// <summary>
/// The result of delivering (using) a bought cash shop product.
/// </summary>
public enum CashShopUseResult
{
    /// <summary>
    /// The product was delivered.
    /// </summary>
    Success,

    /// <summary>
    /// The product can't be delivered, e.g. because it has no item.
    /// </summary>
    Failed,

    /// <summary>
    /// The inventory of the player has no space for the product.
    /// </summary>
    InventoryFull,
}
