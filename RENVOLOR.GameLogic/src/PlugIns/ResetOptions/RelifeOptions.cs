/*
 * Holds settings for a relife. By default it needs 50 resets and level 400, costs 50,000,000 zen,
 * grants 2000 points and sets the level back to 1, with an overall cap of 10 and a daily cap of 1.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

public class RelifeOptions
{
    [Range(1, 100000)]
    public int ResetsNeeded { get; set; } = 50;

    [Range(1, 2000)]
    public int RequiredLevel { get; set; } = 400;

    [Range(1, 2000)]
    public int LevelAfterRelife { get; set; } = 1;

    /// <summary>
    /// The 2,000,000,000 upper bound stays below the int maximum of 2,147,483,647.
    /// </summary>
    [Range(0, 2000000000)]
    public int Zen { get; set; } = 50000000;

    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Cash;

    [Range(0, 1000000)]
    public int Coins { get; set; }

    [Range(0, 1000000)]
    public int PointsPerRelife { get; set; } = 2000;

    [Range(0, 10000)]
    public int MaximumRelifes { get; set; } = 10;

    [Range(0, 100)]
    public int KeepResetsPercent { get; set; }

    [Range(0, 100)]
    public int DailyLimit { get; set; } = 1;

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Starts as an empty list rather than null, so readers can enumerate it without a null check.
    /// </summary>
    public List<ResetItemCost> Items { get; set; } = new();
}
