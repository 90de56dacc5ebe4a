/*
 * Holds settings for a weekly castle siege payout: an on switch, the coin type, and coin amounts
 * that default to 100.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public class CastleSiegeWeeklyConfiguration
{
    public bool         Enabled     { get; set; } = true;
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Credits;

    /// <summary>
    /// DataAnnotations validation rejects values below 0 or above 1,000,000; the property setter
    /// itself does not check the range.
    /// </summary>
    [Range(0, 1_000_000)]
    public   int        CoinsPerMember    { get; set; } = 100;

    [Range(0, 1_000_000)]
    public int GuildMasterBonus { get; set; } = 100;
}
