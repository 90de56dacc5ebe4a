/*
 * Describes one VIP tier: names in two languages, experience and zen percentages, the daily coin
 * amount and its coin type, and the offers for sale.
 */
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public sealed class VipLevel
    {
        public int Id { get; set; }
        public string NameEn { get; set; } = string.Empty;
        public string NameVi { get; set; } = string.Empty;
        public int ExperiencePercent { get; set; }
        public int ZenPercent { get; set; }
        public int DailyCoins { get; set; }
        public CashShopCoinType DailyCoinType { get; set; } = CashShopCoinType.WkCoin;
        public List<VipOffer> Offers { get; set; } = [];
    }
}
