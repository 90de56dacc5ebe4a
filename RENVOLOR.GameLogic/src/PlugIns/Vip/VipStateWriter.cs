using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>
/// Writes the VIP state as JSON, one body for the game client and the website alike: the levels
/// with their offers and offer tokens, the account's balances in the offers' coins, the active
/// membership, the daily claim, and the outcome of the request that was just handled.
/// </summary>
public static class VipStateWriter
{
    /// <summary>Writes the state of <paramref name="account"/>, read through <paramref name="wallet"/>.</summary>
    public static async ValueTask<string> WriteAsync(VipConfiguration configuration, VipStateStore store, VipWallet wallet,
        IPlayerContext context, Account account, DateTime nowUtc, Guid? operationId, string? status, VipRuleResult? rule)
    {
        var receipt = await wallet.ReadActiveAsync(context, account, nowUtc).ConfigureAwait(false);
        var login = account.LoginName.Trim().ToUpperInvariant();
        DateTime? previousUntil;
        string? claimedDay;
        lock (store.SyncRoot)
        {
            previousUntil = store.Data.Memberships.TryGetValue(login, out var membership) && membership.UntilUtc > nowUtc ? membership.UntilUtc : null;
            claimedDay = store.Data.DailyClaims.GetValueOrDefault(login);
        }

        // Levels and offers are only offered while the configuration can be sold.
        var levels = configuration.Enabled && VipRules.ValidConfiguration(configuration) ? configuration.Levels : [];
        return JsonSerializer.Serialize(new
        {
            version = 1,
            enabled = configuration.Enabled,
            operation = operationId,
            status,
            rule = rule?.ToString(),
            balances = levels.SelectMany(level => level.Offers.Select(offer => offer.CoinType))
                .Distinct()
                .ToDictionary(coin => coin.ToString(), coin => account.GetCashShopCoins(coin)),
            membership = receipt is null ? null : new
            {
                levelId = receipt.Intent.Plan.LevelId,
                nameEn = receipt.Intent.NameEn,
                nameVi = receipt.Intent.NameVi,
                fromUtc = receipt.Intent.Membership.FromUtc,
                untilUtc = receipt.Intent.Membership.UntilUtc,
                experiencePercent = receipt.Intent.ExperiencePercent,
                zenPercent = receipt.Intent.ZenPercent,
                dailyCoins = receipt.Intent.DailyCoins,
                dailyCoinType = receipt.Intent.DailyCoinType.ToString(),
            },
            dailyClaimedDay = claimedDay,
            levels = levels.Select(level => new
            {
                id = level.Id,
                nameEn = level.NameEn,
                nameVi = level.NameVi,
                experiencePercent = level.ExperiencePercent,
                zenPercent = level.ZenPercent,
                dailyCoins = level.DailyCoins,
                dailyCoinType = level.DailyCoinType.ToString(),
                offers = level.Offers.Select(offer => new
                {
                    days = offer.Days,
                    price = offer.Price,
                    coinType = offer.CoinType.ToString(),
                    token = VipOfferToken.Create(account.GetId(), level, offer, previousUntil),
                }),
            }),
        });
    }
}
