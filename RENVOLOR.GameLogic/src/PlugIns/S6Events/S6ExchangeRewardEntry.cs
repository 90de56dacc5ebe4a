using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>One weighted reward that an exchange tier can pay out.</summary>
public sealed class S6ExchangeRewardEntry
{
    /// <summary>Zen amount to credit.</summary>
    public uint Zen { get; set; }

    /// <summary>Cash shop coins to credit.</summary>
    public int Coins { get; set; }

    /// <summary>Kind of cash shop coins credited.</summary>
    public CashShopCoinType CoinType { get; set; }

    /// <summary>Item number within the group.</summary>
    public short ItemNumber { get; set; }

    /// <summary>Item level.</summary>
    public byte ItemLevel { get; set; }

    /// <summary>Relative weight for the random draw.</summary>
    public int Weight { get; set; } = 100;

    /// <summary>
    /// English display name; copied into the owed reward's English reason when this entry is drawn.
    /// </summary>
    public string NameEn { get; set; } = string.Empty;

    /// <summary>
    /// Vietnamese display name; copied into the Vietnamese reason the same way.
    /// </summary>
    public string NameVi { get; set; } = string.Empty;

    /// <summary>Item group, or -1 for no item.</summary>
    public int ItemGroup { get; set; } = -1;

    /// <summary>Number of items granted.</summary>
    public int ItemCount { get; set; } = 1;
}
