using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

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

    /// <summary>
    /// Applies a pending coin grant to the balance of its account and marks it applied.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="grant">The grant.</param>
    /// <param name="nowUtc">The time at which it is applied.</param>
    /// <returns>False, when the grant was applied before, belongs to another account, is of a coin type which holds no balance, or would take the balance out of range.</returns>
    public static bool TryApplyCashShopCoinGrant(this Account account, CashShopCoinGrant grant, DateTime nowUtc)
    {
        if (grant.AppliedAt is not null || grant.AccountId != account.GetId()
            || grant.CoinType is not (CashShopCoinType.WCoinC or CashShopCoinType.WCoinP or CashShopCoinType.GoblinPoints))
        {
            return false;
        }

        var balance = (long)account.GetCashShopCoins(grant.CoinType) + grant.Amount;
        if (balance is < 0 or > int.MaxValue)
        {
            return false;
        }

        account.SetCashShopCoins(grant.CoinType, balance);
        grant.AppliedAt = nowUtc;
        return true;
    }

    /// <summary>
    /// Applies the pending coin grants of the player's account, e.g. coins granted by the website
    /// or the admin panel, and saves them together with his progress.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public static async ValueTask ApplyPendingCashShopCoinGrantsAsync(this Player player)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        var grants = await player.PersistenceContext.GetPendingCashShopCoinGrantsAsync(account.GetId()).ConfigureAwait(false);
        var now = DateTime.UtcNow;
        var applied = false;
        foreach (var grant in grants)
        {
            applied |= account.TryApplyCashShopCoinGrant(grant, now);
        }

        if (applied)
        {
            await player.SaveProgressAsync().ConfigureAwait(false);
        }
    }
}
