using RENVOLOR.DataModel.Configuration;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Benefits currently granted by the player's paid VIP package.</summary>
public sealed record VipBenefits(int ExperiencePercent, int ZenPercent, int DailyCoins, CashShopCoinType DailyCoinType);
