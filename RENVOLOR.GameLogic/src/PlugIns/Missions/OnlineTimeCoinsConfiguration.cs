using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Pays a character coins for time spent online, up to a daily cap.
/// </summary>
public class OnlineTimeCoinsConfiguration
{
    /// <summary>
    /// CoinsPerHour or DailyCap at 0 pays nothing even while enabled.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Vip;

    [Range(0, 100_000)]
    public int CoinsPerHour { get; set; } = 5;

    /// <summary>Maximum coins one character can earn per day. 40 at 5/hour needs eight hours.</summary>
    [Range(0, 1_000_000)]
    public int DailyCap { get; set; } = 40;

    /// <summary>Minutes spent auto-playing count half.</summary>
    public bool AutoPlayCountsHalf { get; set; } = true;
}

/// <summary>
/// Coins that could not be paid immediately and are delivered later.
/// </summary>
public sealed class OwedCoinsState
{
    /// <summary>
    /// Count of CoinType units still to be delivered.
    /// </summary>
    public int Amount { get; set; }
    public CashShopCoinType CoinType { get; set; }
    public string Reference { get; set; } = string.Empty;
    public string Reason { get; set; } = string.Empty;
}
