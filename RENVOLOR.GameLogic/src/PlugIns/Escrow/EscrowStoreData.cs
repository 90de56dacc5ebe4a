namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// The persisted escrow state. Lists that the engines keep newest first (fee ledger, trade credit
/// ledger, cash-outs, webhook nonces) are inserted at index 0.
/// </summary>
public sealed class EscrowStoreData
{
    public List<EscrowContract> Contracts { get; set; } = [];

    /// <summary>Goods, Zen, jewels and coins waiting to be handed to a login when it is next online.</summary>
    public List<EscrowOwedDelivery> OwedDeliveries { get; set; } = [];

    public List<EscrowFeeLedgerEntry> FeeLedger { get; set; } = [];

    /// <summary>Keyed by login name, ignoring case.</summary>
    public Dictionary<string, EscrowReputationEntry> Reputations { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Items a buyer may not trade on until the lock ends.</summary>
    public List<EscrowTradeCooldownEntry> ItemTradeCooldowns { get; set; } = [];

    /// <summary>Nonces of the payment webhooks already accepted, so a replay is refused.</summary>
    public List<EscrowWebhookNonceEntry> UsedWebhookNonces { get; set; } = [];

    /// <summary>Keyed by login name, ignoring case.</summary>
    public Dictionary<string, TradeCreditAccountState> TradeCreditAccounts { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public List<TradeCreditLedgerEntry> TradeCreditLedger { get; set; } = [];

    public List<TradeCreditCashOutRequest> TradeCreditCashOuts { get; set; } = [];

    public TradeCreditReconciliationReport? LastTradeCreditReconciliation { get; set; }
}

/// <summary>
/// What a login is owed from a contract: items, Zen, jewels and coins. It is taken off the list
/// when handed over, and put back when the hand-over fails.
/// </summary>
public sealed class EscrowOwedDelivery
{
    public string DeliveryId { get; set; } = Guid.NewGuid().ToString("N");
    public string ContractId { get; set; } = string.Empty;
    public string RecipientLogin { get; set; } = string.Empty;
    public string ReasonEn { get; set; } = string.Empty;
    public string ReasonVi { get; set; } = string.Empty;
    public List<EscrowItemSnapshot> Items { get; set; } = [];
    public long Zen { get; set; }
    public List<EscrowJewelLine> Jewels { get; set; } = [];
    public EscrowCurrency CoinCurrency { get; set; } = EscrowCurrency.WCoinC;
    public long Coins { get; set; }
    public DateTime CreatedAtUtc { get; set; }

    /// <summary>The delivered items may not be traded on before this time.</summary>
    public DateTime? ItemTradeCooldownUntilUtc { get; set; }
}

/// <summary>An item held in escrow, captured when the contract was created.</summary>
public sealed class EscrowItemSnapshot
{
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
}

/// <summary>A quantity of one jewel kind, named by its jewel bank key.</summary>
public sealed class EscrowJewelLine
{
    public string JewelKey { get; set; } = string.Empty;
    public int Quantity { get; set; }
}

/// <summary>A login's escrow record: completed and cancelled contracts, lost disputes, and the score from them.</summary>
public sealed class EscrowReputationEntry
{
    public string LoginName { get; set; } = string.Empty;
    public int Completed { get; set; }
    public int Cancelled { get; set; }
    public int DisputesLost { get; set; }
    public int Score { get; set; }
}

/// <summary>A lock on trading an item kind that a login received through escrow.</summary>
public sealed class EscrowTradeCooldownEntry
{
    public string LoginName { get; set; } = string.Empty;
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    public string ItemName { get; set; } = string.Empty;
    public DateTime LockedUntilUtc { get; set; }
}
