namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The three coin balances of an account; the other names are the callers' names of these
/// (e.g. the VIP editor's Zen and Coins, the website's CreditCoin and VipCoin).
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
    GoblinRubyPCBangPoint = GoblinPoints,
    Zen = WCoinC,
    Deposit = WCoinC,
    Coin = WCoinC,
    Coin1 = WCoinC,
    Coins = WCoinP,
    Wcoin = WCoinC,
    Wcoins = WCoinC,
    WkCoin = WCoinC,
    Vip = WCoinC,
    VipCash = WCoinC,
    VipCoin = WCoinP,
    Credits = WCoinC,
    CreditCoin = WCoinC,
    GoldCoins = WCoinC,
    KalimaCoins = WCoinC,
    Bless = WCoinC,
    PURPLE = WCoinC,
}
