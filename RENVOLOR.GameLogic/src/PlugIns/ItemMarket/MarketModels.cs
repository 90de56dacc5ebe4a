namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Snapshot of an inventory item captured at listing time.
/// </summary>
public sealed class MarketItemSnapshot
{
    /// <summary>
    /// NameEn is the name written to audit entries.
    /// </summary>
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    public byte Durability { get; set; }
    public bool Skill { get; set; }
    public bool Luck { get; set; }
    public byte OptionLevel { get; set; }
    public byte ExcellentOptions { get; set; }
    public Guid StorageId { get; set; }
}

public sealed class MarketListing
{
    /// <summary>
    /// Buying and cancelling match this Id trimmed and ignoring case; withdrawing and restoring
    /// match it exactly.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public string SellerLogin { get; set; } = string.Empty;
    public string SellerCharacter { get; set; } = string.Empty;
    public MarketItemSnapshot Item { get; set; } = new();
    public MarketCurrency Currency { get; set; }
    /// <summary>
    /// Always greater than zero, as enforced by CreateListing, and counted in Currency.
    /// </summary>
    public int Price { get; set; }
    public DateTime ListedAtUtc { get; set; }
    /// <summary>
    /// The listing counts as expired when the current time equals this value.
    /// </summary>
    public DateTime ExpiresAtUtc { get; set; }
}

/// <summary>
/// Item owed to an account (purchase, cancel, expiry or admin return).
/// </summary>
public sealed class MarketPendingDelivery
{
    /// <summary>
    /// This is "buy:", "cancel:" or "exp:" followed by the listing Id.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public string RecipientLogin { get; set; } = string.Empty;
    public MarketItemSnapshot Item { get; set; } = new();
    public string Reason { get; set; } = string.Empty;
    public DateTime CreatedAtUtc { get; set; }
}

/// <summary>
/// Sale proceeds owed to a seller for Zen listings.
/// </summary>
public sealed class MarketPendingZen
{
    public string Id { get; set; } = string.Empty;
    public string SellerLogin { get; set; } = string.Empty;
    /// <summary>
    /// This is the price minus the floored fee, always positive when queued.
    /// </summary>
    public int NetZen { get; set; }
    public string ListingId { get; set; } = string.Empty;
    public DateTime CreatedAtUtc { get; set; }
}
