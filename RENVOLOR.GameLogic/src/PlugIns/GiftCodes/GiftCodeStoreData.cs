namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>Everything the gift-code store persists.</summary>
public sealed class GiftCodeStoreData
{
    /// <summary>Random salt for hashing network and device identifiers before storage.</summary>
    public string IdentitySalt { get; set; } = string.Empty;

    /// <summary>Stored code definitions.</summary>
    public List<GiftCodeDefinition> Codes { get; set; } = [];

    /// <summary>Use count per code id.</summary>
    public Dictionary<string, int> Uses { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Identity claims per code id.</summary>
    public Dictionary<string, HashSet<string>> Claims { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Consumed batch codes.</summary>
    public Dictionary<string, string> UsedBatchCodes { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Redemption log.</summary>
    public List<GiftCodeLogEntry> Log { get; set; } = [];

    /// <summary>Coin rewards still to be delivered.</summary>
    public List<GiftCodePendingCoins> PendingCoins { get; set; } = [];

    /// <summary>Non-coin rewards still owed, per character.</summary>
    public Dictionary<string, List<GiftCodeOwedReward>> Owed { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Times of wrong tries, per key.</summary>
    public Dictionary<string, List<DateTime>> WrongTries { get; set; } = new(StringComparer.Ordinal);
}
