namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>Account vault expansion state.</summary>
public sealed class MultiVaultAccountState
{
    /// <summary>
    /// Zero-based, matching the keys of StorageIds; a new state starts on the first vault.
    /// </summary>
    public int ActiveVaultIndex { get; set; }
    public int PurchasedExtraVaults { get; set; }

    /// <summary>Zero-based vault index to storage identifier.</summary>
    public Dictionary<int, Guid> StorageIds { get; set; } = [];

    public List<string> PendingPurchases { get; set; } = [];
}
