/*
 * Holds settings for a delegated reset: extra zen, extra cash shop coins of a chosen coin type, a
 * daily cap, whether the build is kept, an on/off switch and a check interval in seconds.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

public class DelegatedResetOptions
{
    [Range(0, 2000000000)]
    public int ExtraZen { get; set; }

    /// <summary>
    /// Coin kind for ExtraCoins; defaults to Cash.
    /// </summary>
    public CashShopCoinType ExtraCoinType { get; set; } = CashShopCoinType.Cash;

    [Range(0, 1000000)]
    public int ExtraCoins { get; set; }

    [Range(0, 1000)]
    public int DailyLimit { get; set; }

    public bool KeepBuild { get; set; } = true;

    public bool Enabled { get; set; } = true;

    [Range(5, 3600)]
    public int CheckSeconds { get; set; } = 30;
}
