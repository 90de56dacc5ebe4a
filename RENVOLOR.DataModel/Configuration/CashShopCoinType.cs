namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The CashShopCoinType values.
/// </summary>
public enum CashShopCoinType
{
    WCoinC = 0,
    Cash = WCoinC,
    CashC = WCoinC,
    CoinC = WCoinC,
    CCoin = WCoinC,
    WCoinP = 1,
    Premium = WCoinP,
    CashP = WCoinP,
    CoinP = WCoinP,
    WCCoinP = WCoinP,
    GoblinPoints = 2,
    GoblinPoint = GoblinPoints,
    Goblin = GoblinPoints,
    DarkCoin = GoblinPoints,
    GoblinRubyPCBangPoint = 3,
    Zen = 4,
    Deposit = 5,
    Coin = 6,
    Coin1 = 7,
    Coins = 8,
    Wcoin = 9,
    Wcoins = 10,
    WkCoin = 11,
    Vip = 12,
    VipCash = 13,
    VipCoin = 14,
    Credits = 15,
    CreditCoin = 16,
    GoldCoins = 17,
    KalimaCoins = 18,
    Bless = 19,
    PURPLE = 20,
}
