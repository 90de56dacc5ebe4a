namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// The reasons for which an account's coin balance changes outside a cash shop purchase; stored
/// by member name in a <see cref="CashShopBalanceReceipt"/>.
/// </summary>
public enum CashShopBalanceReason
{
    /// <summary>A character reset was paid.</summary>
    Reset,

    /// <summary>A relife was paid.</summary>
    Relife,

    /// <summary>Clearing the stat points was paid.</summary>
    ClearStats,

    /// <summary>Clearing the master skills was paid.</summary>
    ClearMasterSkills,

    /// <summary>The access fee of the item market was paid.</summary>
    MarketAccess,

    /// <summary>An item of the market was bought.</summary>
    MarketPurchase,

    /// <summary>An item of the market was sold.</summary>
    MarketSale,

    /// <summary>An item of another player's store was bought.</summary>
    PlayerStoreCharge,

    /// <summary>An item of the own store was sold.</summary>
    PlayerStoreSale,

    /// <summary>Another stack kind was unlocked.</summary>
    StackUnlock,
}

/// <summary>
/// The details of a balance change: the kind of record, the reason's name and the other character involved, if any.
/// </summary>
/// <param name="Kind">The kind of record.</param>
/// <param name="Action">The name of the <see cref="CashShopBalanceReason"/>.</param>
/// <param name="OtherCharacter">The other character, e.g. the buyer of a sold item.</param>
public sealed record CashShopBalanceDetails(string Kind, string Action, string? OtherCharacter);
