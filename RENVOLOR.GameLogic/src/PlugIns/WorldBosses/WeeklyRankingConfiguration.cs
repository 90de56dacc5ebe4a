/*
 * Holds weekly ranking settings: whether it is enabled, which coin type is paid, coins for each
 * rank, and points for a finish or a win.
 */
using RENVOLOR.DataModel.Configuration;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public class WeeklyRankingConfiguration
{
    public bool Enabled { get; set; } = true;
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Wcoins;

    /// <summary>
    /// Builds ranks 1 to 10, so (200, 120, 80, 30) pays 200, 120 and 80, then 30 for ranks 4 to 10.
    /// </summary>
    public static List<RankCoins> DefaultRanks(int first, int second, int third, int rest) =>
        Enumerable.Range(1, 10).Select(r => new RankCoins { Rank = r, Coins = r switch { 1 => first, 2 => second, 3 => third, _ => rest } }).ToList();

    public ICollection<RankCoins> Ranks { get; set; } = DefaultRanks(200, 120, 80, 30);
    [Range(0, 10000)] public int PointsFinish { get; set; } = 1;
    [Range(0, 10000)] public int PointsWin { get; set; } = 3;

    /// <summary>
    /// Duplicate ranks resolve to the last match, and unlisted ranks pay 0.
    /// </summary>
    public int CoinsOf(int rank) => Ranks.LastOrDefault(r => r.Rank == rank)?.Coins ?? 0;
}
