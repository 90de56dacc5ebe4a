/*
 * Applies each pending cash shop coin grant to the account, then persists through the supplied
 * save callback and returns its result. When there are no grants it returns true without calling
 * save.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public static class VipPendingCoins
    {
        public static async ValueTask<bool> ApplyAsync(IPlayerContext context, Account account, DateTime nowUtc, Func<ValueTask<bool>> save)
        {
            var grants = await context.GetPendingCashShopCoinGrantsAsync(account.GetId()).ConfigureAwait(false);
            if (grants.Count == 0)
                return true;

            foreach (var grant in grants)
                account.TryApplyCashShopCoinGrant(grant, nowUtc);

            return await save().ConfigureAwait(false);
        }
    }
}
