/*
 * Pairs a leaderboard rank from 1 to 10 with its coin reward.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public class RankCoins
{
    [Range(1, 10)]
    public int Rank { get; set; }

    [Range(0, 1000000)]
    public int Coins { get; set; }
}
