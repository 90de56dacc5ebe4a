namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

/// <summary>Names what happened to an item, a negative count names the losing side.</summary>
public enum ActivityKind
{
    /// <summary>
    /// Values follow declaration order, so inserting a kind shifts all later numbers.
    /// </summary>
    Trade,
    Drop,
    Pickup,
    ChaosMix,
    NpcBuy,
    NpcSell,
    PersonalStore,
    ItemMarket,
    Administration,
    Loot,
    Upgrade,
    Consume,
    Grant,
    PvpKill,

    /// <summary>Coins bought with money (a top-up).</summary>
    TopUp,

    /// <summary>Account currency (coins, VIP days) an operator changed.</summary>
    Currency,

    /// <summary>An escrow contract paid and released.</summary>
    EscrowSettled,

    MuunEvolution,
    MuunMixBeforeExpense,
    MuunMixFailure,
    MuunMixSuccess,
    MuunRankChange,

    /// <summary>A VIP grant or removal, as the panel names it.</summary>
    VipActivity,

    /// <summary>The panel's name of <see cref="NpcBuy"/>.</summary>
    VendorBought = NpcBuy,

    /// <summary>The panel's name of <see cref="NpcSell"/>.</summary>
    VendorSold = NpcSell,

    /// <summary>The panel's name of <see cref="PersonalStore"/>.</summary>
    PersonalShop = PersonalStore,
}
