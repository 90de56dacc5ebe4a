/*
 * Describes one rewarded placement: rank, character identity, points earned, and how many coins
 * are paid in which cash shop coin type.
 */
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed class WeeklyWinner
{
    public int Rank { get; set; }
    public string CharacterId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public long Points { get; set; }
    public int Coins { get; set; }
    public CashShopCoinType CoinType { get; set; }
}
