using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Writes a mission/streak reward as a <see cref="CashShopCoinGrant"/> — the ledger the CashShop
/// applies to the account's coin balances.
/// </summary>
public static class MissionCoinGranter
{
    /// <summary>
    /// The default GrantedBy written on ledger rows when the caller gives none.
    /// </summary>
    public const string GrantedBy = "RENVOLOR missions";

    /// <summary>
    /// Whether a mission coin reward should reach the account's balance right now: there must be a
    /// game context and the CashShop settings must be available.
    /// </summary>
    public static bool CoinRewardsAllowed(IGameContext? gameContext) =>
        gameContext is not null && CashShop.CashShopFeaturePlugIn.GetSettings(gameContext) is not null;

    /// <summary>
    /// <see cref="GrantAsync"/> for a <b>mission</b>, which asks first whether coin rewards are allowed
    /// right now.  When they aren't, the reward is withheld.  Returns applied (true) or withheld (false).
    /// </summary>
    public static ValueTask<bool> GrantRewardAsync(
        IGameContext? gameContext,
        CoinGrant grant,
        string? grantedBy = null)
    {
        // A withheld reward writes no ledger row, so it is simply not paid.
        if (!CoinRewardsAllowed(gameContext))
            return ValueTask.FromResult(false);

        // CoinRewardsAllowed has just proven gameContext is not null.
        return GrantAsync(gameContext!, grant, grantedBy);
    }

    /// <summary>
    /// This overload has no game context. It skips the settings check and logging, and never
    /// applies the grant to a live player.
    /// </summary>
    public static async ValueTask<bool> GrantRewardAsync(
        IPersistenceContextProvider persistence,
        GameConfiguration configuration,
        CoinGrant grant,
        string? grantedBy = null)
    {
        // Zero or negative amounts and undefined coin types are rejected before any database work.
        if (grant.Amount <= 0 || !Enum.IsDefined(grant.CoinType))
            return false;

        using var context = persistence.CreateNewPlayerContext(configuration);
        // An existing row with the same reference means it was already paid, so a repeat pays
        // nothing.
        if ((await context.GetCashShopCoinGrantByReferenceAsync(grant.Reference).ConfigureAwait(false)) is not null)
            return false;

        var accountId = await context.GetAccountIdByLoginNameAsync(grant.LoginName).ConfigureAwait(false);
        if (accountId is null)
            return false;

        var row = context.CreateNew<CashShopCoinGrant>();
        row.AccountId = accountId.Value;
        row.CoinType = grant.CoinType;
        row.Amount = grant.Amount;
        row.Reason = grant.Reason;
        row.Reference = grant.Reference;
        row.GrantedBy = grantedBy ?? GrantedBy;
        row.CreatedAt = DateTime.UtcNow;

        // Every save failure, including an exception, is reported only as false.
        try { return await context.SaveChangesAsync().ConfigureAwait(false); }
        catch (Exception) { return false; }
    }

    /// <summary>
    /// Records the grant and, when the character is online, applies it to the live balance
    /// immediately (a rejoin would apply it anyway, but notifying now keeps the client's purse in
    /// step).
    /// </summary>
    public static async ValueTask<bool> GrantAsync(IGameContext gameContext, CoinGrant grant, string? grantedBy = null)
    {
        if (grant.Amount <= 0 || !Enum.IsDefined(grant.CoinType))
            return false;

        // The context is disposed before the live apply, so the row is saved before the player's
        // pending grants are applied.
        using (var context = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration))
        {
            // The hand-out key is at-most-once; a retried hook must not pay twice.
            if ((await context.GetCashShopCoinGrantByReferenceAsync(grant.Reference).ConfigureAwait(false)) is not null)
                return false;

            var accountId = await context.GetAccountIdByLoginNameAsync(grant.LoginName).ConfigureAwait(false);
            if (accountId == null)
                return false;                                   // no such account — nothing to pay

            var row = context.CreateNew<CashShopCoinGrant>();
            row.AccountId = accountId.Value;
            row.CoinType = grant.CoinType;
            row.Amount = grant.Amount;
            row.Reason = grant.Reason;
            row.Reference = grant.Reference;
            row.GrantedBy = grantedBy ?? GrantedBy;
            row.CreatedAt = DateTime.UtcNow;

            try
            {
                if (!await context.SaveChangesAsync().ConfigureAwait(false))
                {
                    gameContext.LoggerFactory.CreateLogger(typeof(MissionCoinGranter))
                        .LogWarning("The coin grant {Reference} for {Login} wasn't saved.", grant.Reference, grant.LoginName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                gameContext.LoggerFactory.CreateLogger(typeof(MissionCoinGranter))
                    .LogWarning(ex, "The coin grant {Reference} for {Login} wasn't saved.", grant.Reference, grant.LoginName);
                return false;
            }
        }

        // The login is matched ignoring case, and only the first matching player is updated.
        var player = (await gameContext.GetPlayersAsync().ConfigureAwait(false))
            .FirstOrDefault(p => string.Equals(p.Account?.LoginName, grant.LoginName, StringComparison.OrdinalIgnoreCase));
        if (player != null)
            await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);

        // Returns true once the row is saved, even when no player is online.
        return true;
    }
}
