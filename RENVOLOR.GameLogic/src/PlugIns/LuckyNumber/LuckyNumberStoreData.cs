namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>Root JSON blob for Lucky Number rounds and the owed-reward backlog.</summary>
public sealed class LuckyNumberStoreData
{
    /// <summary>All rounds currently retained (capped on write).</summary>
    public List<LuckyNumberRound> Rounds { get; set; } = [];

    /// <summary>Owed rewards keyed by login name (offline crediting backlog).</summary>
    public Dictionary<string, List<LuckyNumberOwedReward>> OwedByAccount { get; set; }
        = new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>One resolved winner row shown in the public recent-draws list.</summary>
public sealed class LuckyNumberWinnerEntry
{
    /// <summary>Login name.</summary>
    public string LoginName { get; set; } = string.Empty;

    /// <summary>Character name.</summary>
    public string CharacterName { get; set; } = string.Empty;

    /// <summary>The pick this winner matched.</summary>
    public int Number { get; set; }

    /// <summary>Tier key (e.g. <c>exact</c>).</summary>
    public string Tier { get; set; } = "exact";

    /// <summary>Coins paid.</summary>
    public int Coins { get; set; }

    /// <summary>Currency paid.</summary>
    public DataModel.Configuration.CashShopCoinType CoinType { get; set; }

    /// <summary>Jewel count paid.</summary>
    public int JewelCount { get; set; }

    /// <summary>Jewel definition group for the website item name.</summary>
    public int JewelGroup { get; set; }

    /// <summary>Jewel definition number for the website item name.</summary>
    public int JewelNumber { get; set; }

    /// <summary>Whether the coin half was already paid.</summary>
    public bool CoinsGranted { get; set; }
}
