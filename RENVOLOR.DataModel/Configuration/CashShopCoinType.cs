namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The three coin balances of an account; the other names are the callers' names of these
/// (e.g. the VIP editor's Zen and Coins, the website's CreditCoin and VipCoin). Each balance's own name comes
/// first and the names are declared in value order, so that a value's name (ToString, captions, JSON) is its balance's.
/// </summary>
public enum CashShopCoinType
{
    WCoinC = 0,
    Cash = WCoinC,
    CashC = WCoinC,
    CoinC = WCoinC,
    CCoin = WCoinC,
    Zen = WCoinC,
    Deposit = WCoinC,
    Coin = WCoinC,
    Coin1 = WCoinC,
    Wcoin = WCoinC,
    Wcoins = WCoinC,
    WkCoin = WCoinC,
    Vip = WCoinC,
    VipCash = WCoinC,
    Credits = WCoinC,
    CreditCoin = WCoinC,
    GoldCoins = WCoinC,
    KalimaCoins = WCoinC,
    Bless = WCoinC,
    PURPLE = WCoinC,
    WCoinP = 1,
    Premium = WCoinP,
    CashP = WCoinP,
    CoinP = WCoinP,
    WCCoinP = WCoinP,
    Coins = WCoinP,
    VipCoin = WCoinP,
    GoblinPoints = 2,
    GoblinPoint = GoblinPoints,
    Goblin = GoblinPoints,
    DarkCoin = GoblinPoints,
    GoblinRubyPCBangPoint = GoblinPoints,
}
