using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// Reads and writes an account's coin balance of a <see cref="CashShopCoinType"/>. An account holds
/// three balances: WCoinC, WCoinP and goblin points; the other coin types are names of these or hold no balance.
/// </summary>
public static class CashShopCoinExtensions
{
    /// <summary>
    /// Gets the balance of the account in the coin type; zero for a type which holds no balance.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="coinType">The coin type.</param>
    /// <returns>The balance.</returns>
    public static int GetCashShopCoins(this Account account, CashShopCoinType coinType) => coinType switch
    {
        CashShopCoinType.WCoinC => account.WCoinC,
        CashShopCoinType.WCoinP => account.WCoinP,
        CashShopCoinType.GoblinPoints => account.GoblinPoints,
        _ => 0,
    };

    /// <summary>
    /// Sets the balance of the account in the coin type.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="coinType">The coin type.</param>
    /// <param name="value">The new balance.</param>
    /// <exception cref="ArgumentOutOfRangeException">The coin type holds no balance.</exception>
    public static void SetCashShopCoins(this Account account, CashShopCoinType coinType, long value)
    {
        var balance = checked((int)value);
        switch (coinType)
        {
            case CashShopCoinType.WCoinC: account.WCoinC = balance; break;
            case CashShopCoinType.WCoinP: account.WCoinP = balance; break;
            case CashShopCoinType.GoblinPoints: account.GoblinPoints = balance; break;
            default: throw new ArgumentOutOfRangeException(nameof(coinType), coinType, "This coin type holds no balance.");
        }
    }
}
