/*
 * A VIP duration in days for sale, with its price and coin type.
 */
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public sealed record VipOffer(int Days, int Price, CashShopCoinType CoinType = CashShopCoinType.VipCash);
}
