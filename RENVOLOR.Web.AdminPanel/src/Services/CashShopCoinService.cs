using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>An account's coin balances and its latest grants.</summary>
/// <param name="LoginName">The login name.</param>
/// <param name="WCoinC">The WCoinC balance.</param>
/// <param name="WCoinP">The WCoinP balance.</param>
/// <param name="GoblinPoints">The goblin points balance.</param>
/// <param name="LatestGrants">The latest grants, pending and applied.</param>
public sealed record CashShopCoinSummary(string LoginName, int WCoinC, int WCoinP, int GoblinPoints, IReadOnlyList<CashShopCoinGrantInfo> LatestGrants);

/// <summary>
/// Grants cash shop coins to accounts as ordered requests: each grant is stored once under its
/// reference, and the game applies the pending grants to the account's balance.
/// </summary>
public sealed class CashShopCoinService
{
    private const int LatestGrantCount = 20;

    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _configuration;

    /// <summary>Initializes a new instance of the <see cref="CashShopCoinService"/> class.</summary>
    public CashShopCoinService(IPersistenceContextProvider persistence, IDataSource<GameConfiguration> configuration)
    {
        _persistence = persistence;
        _configuration = configuration;
    }

    /// <summary>Gets the balances and latest grants of an account; null when no account has the name.</summary>
    public async ValueTask<CashShopCoinSummary?> GetSummaryAsync(string loginName, CancellationToken cancellationToken = default)
    {
        using var context = await CreateContextAsync(cancellationToken).ConfigureAwait(false);
        if (await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false) is not { } account)
        {
            return null;
        }

        var grants = await context.GetLatestCashShopCoinGrantsAsync(account.GetId(), LatestGrantCount, cancellationToken).ConfigureAwait(false);
        return new CashShopCoinSummary(account.LoginName, account.WCoinC, account.WCoinP, account.GoblinPoints, grants.Select(CashShopCoinGrantInfo.From).ToList());
    }

    /// <summary>
    /// Stores a grant of <paramref name="amount"/> coins under <paramref name="reference"/>. A reference
    /// given before grants nothing more: it answers the stored grant as already granted, or a conflict
    /// when it names other coins or another account.
    /// </summary>
    public async ValueTask<(CashShopCoinGrantStatus Status, CashShopCoinGrantInfo? Grant)> GrantAsync(
        string loginName, CashShopCoinType coinType, int amount, string reason, string reference, string grantedBy, CancellationToken cancellationToken = default)
    {
        using var context = await CreateContextAsync(cancellationToken).ConfigureAwait(false);
        if (await context.GetAccountIdByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false) is not { } accountId)
        {
            return (CashShopCoinGrantStatus.AccountNotFound, null);
        }

        if (await context.GetCashShopCoinGrantByReferenceAsync(reference, cancellationToken).ConfigureAwait(false) is { } existing)
        {
            var status = existing.AccountId != accountId ? CashShopCoinGrantStatus.ReferenceUsedByOtherAccount
                : existing.CoinType != coinType || existing.Amount != amount ? CashShopCoinGrantStatus.ReferenceConflict
                : CashShopCoinGrantStatus.AlreadyGranted;
            return (status, status == CashShopCoinGrantStatus.ReferenceUsedByOtherAccount ? null : CashShopCoinGrantInfo.From(existing));
        }

        var grant = context.CreateNew<CashShopCoinGrant>();
        grant.AccountId = accountId;
        grant.CoinType = coinType;
        grant.Amount = amount;
        grant.Reason = reason;
        grant.Reference = reference;
        grant.GrantedBy = grantedBy;
        grant.CreatedAt = DateTime.UtcNow;
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        return (CashShopCoinGrantStatus.Created, CashShopCoinGrantInfo.From(grant));
    }

    private async ValueTask<IPlayerContext> CreateContextAsync(CancellationToken cancellationToken)
        => _persistence.CreateNewPlayerContext(await _configuration.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false));
}
