/*
 * Lets an administrator grant or remove VIP on an account by creating a VipWallet for each call
 * and using its host-side methods with an audit attribution. Grants are priced at zero by handing
 * the wallet a substitute one-level configuration. Removals use the configured levels unchanged.
 * Both calls pass the caller's save callback and operation id through to the wallet.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Grants and removes VIP memberships on behalf of an administrator.</summary>
public sealed class VipAdministration
{
    private readonly VipConfiguration _configuration;
    private readonly ILogger _logger;
    private readonly GameConfiguration _shop;
    private readonly VipStateStore _store;

    public VipAdministration(VipConfiguration configuration, VipStateStore store,
                             GameConfiguration gameConfiguration, ILogger logger)
    {
        _configuration = configuration;
        _store = store;
        _shop = gameConfiguration;
        _logger = logger;
    }

    /// <summary>Grants a VIP level for the given number of days without charging the account.</summary>
    public ValueTask<VipWalletResult> GrantAsync(IPlayerContext context, Account account, Guid operationId,
                                                 int levelId, int days,
                                                 VipAdministrativeGrant attribution, DateTime nowUtc,
                                                 Func<ValueTask<bool>> save)
    {
        // A grant needs a valid actor and reason and a duration of 1 to 3650 days; anything else
        // is refused before any wallet is created.
        var valid = attribution.IsValid && days is >= 1 and <= 3650;
        if (!valid)
        {
            return ValueTask.FromResult(new VipWalletResult("Refused", VipRuleResult.Invalid));
        }

        // The substitute has Enabled set to true whatever the configured flag. It holds only the
        // requested level, with one offer of the requested days at price 0, so level 2 for 30 days
        // becomes a single VipOffer(30, 0). An unknown id leaves Levels empty, and SingleOrDefault
        // throws if two levels share the id.
        var configuration = new VipConfiguration
        {
            Enabled = true,
            Levels = _configuration.Levels?.SingleOrDefault(value => value.Id == levelId) is { } level
                     ? [
                           new VipLevel
                           {
                               // Benefits are copied field by field into a new VipLevel, so the
                               // configured level and its offers stay untouched.
                               Id = level.Id, NameEn = level.NameEn,
                               NameVi = level.NameVi,
                               ExperiencePercent = level.ExperiencePercent,
                               ZenPercent = level.ZenPercent,
                               DailyCoins = level.DailyCoins,
                               DailyCoinType = level.DailyCoinType,
                               Offers = [new VipOffer(days, 0)],
                           },
                       ]
                     : [],
        };
        var wallet = new VipWallet(configuration, _store, _shop, _logger);
        return wallet.PurchaseFromHostAsync(context, account, operationId, levelId,
                                            days, nowUtc, save, attribution);
    }

    public ValueTask<VipWalletResult> RemoveAsync(IPlayerContext context, Account account, Guid operationId,
                                                  VipAdministrativeGrant attribution,
                                                  DateTime nowUtc, Func<ValueTask<bool>> save)
        => new VipWallet(_configuration, _store, _shop,
                         _logger).RemoveFromHostAsync(context, account, operationId, attribution,
                                                      nowUtc,
                                                      save);
}
