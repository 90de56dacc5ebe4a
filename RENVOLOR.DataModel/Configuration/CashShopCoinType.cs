namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The CashShopCoinType values.
/// </summary>
public enum CashShopCoinType
{
    Bless,
    CCoin,
    Cash,
    CashC,
    CashP,
    Coin,
    Coin1,
    CoinC,
    CoinP,
    Coins,
    CreditCoin,
    Credits,
    DarkCoin,
    Deposit,
    Goblin,
    GoblinPoint,
    GoblinPoints,
    GoblinRubyPCBangPoint,
    GoldCoins,
    KalimaCoins,
    PURPLE,
    Premium,
    Vip,
    VipCash,
    VipCoin,
    WCCoinP,
    WCoinC,
    WCoinP,
    Wcoin,
    Wcoins,
    WkCoin,
    Zen,
}
