/*
 * Confirms simulated top-up payments and credits the purchased coins to the ordering account. Bank
 * confirmation checks the simulation switch and the order's provider, reference and price. Stripe
 * settlement first binds the intent to the order, then skips crediting when that intent is already
 * flagged. All three public methods wait on one semaphore, so confirmations, settlements and flags
 * on this instance run one at a time. CreditAsync loads the account, grants coins with a per-order
 * reference, appends an activity-log entry and only then marks the order credited.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;

using Microsoft.AspNetCore.Components.Forms;

using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Gives a checkout one path to payment recognition, whether it
/// is the simulated transfer key or the simulated card flow.</summary>
internal sealed class WebsiteTestBankConfirmation
{
    private readonly WebsiteTestTopUpStore _store;
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _configurations;
    private readonly CashShopCoinService _coins;
    public WebsiteTestBankConfirmation(WebsiteTestTopUpStore store,
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        CashShopCoinService coins)
    {
        _store = store;
        _persistence = persistence;
        _configurations = configurations;
        _coins = coins;
    }

    /// <summary>
    /// A single-slot gate shared by all three public methods. Each releases it in a finally block,
    /// so a failed confirmation cannot leave it held.
    /// </summary>
    private readonly SemaphoreSlim _confirmation = new(1, 1);

    /// <summary>Verifies the transfer key, amount and pending status, then grants coins exactly once.</summary>
    public async Task<bool> ConfirmAsync(Guid id,
        string note,
        int amountVnd,
        CancellationToken cancellationToken = default)
    {
        await _confirmation.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (!_store.PublicSettings.BankSimulationEnabled) return false;

            var order = _store.Find(id);
            // Any mismatch returns false. For example, an order for a 100000 VND package reported
            // as paid with 50000 VND is rejected, as is a note that differs from the order's
            // Reference.
            if (order is null || order.Provider != "bank"
                || order.Reference != note || order.Package.PriceVnd != amountVnd)
            {
                return false;
            }

            // The grant reference comes from the order id, so repeated confirmations of one order
            // pass the same reference to the coin service.
            return await CreditAsync(order, $"website-test-bank:{id:N}", "test-bank",
                cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _confirmation.Release();
        }
    }

    /// <summary>Binds Stripe's checkout and transaction to its exact order.</summary>
    public async Task<bool> SettleStripeAsync(Guid id, string intent, CancellationToken cancellationToken)
    {
        await _confirmation.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // A false result from BindStripePayment ends the call before the order is looked up.
            if (!_store.BindStripePayment(id, intent)) return false;
            var order = _store.Find(id);
            if (order is null) return false;
            // A flagged intent returns true without crediting. Otherwise the result of CreditAsync
            // is returned.
            return _store.StripeFlags().ContainsKey(intent)
                || await CreditAsync(order, "website-test-stripe:" + intent, "test-stripe",
                    cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _confirmation.Release();
        }
    }

    /// <summary>Retains a failed or refunded Stripe intent without awarding coins.</summary>
    public async Task FlagStripeAsync(string intent, string reason,
        CancellationToken cancellationToken)
    {
        await _confirmation.WaitAsync(cancellationToken).ConfigureAwait(false);
        try { _store.FlagStripePayment(intent, reason); }
        finally { _confirmation.Release(); }
    }

    /// <summary>Grants the purchased coins to the still-active account and
    /// records the transfer once. A repeated webhook is therefore harmless.</summary>
    private async Task<bool> CreditAsync(TestTopUpOrder order, string reference, string channel,
        CancellationToken cancellationToken)
    {
        // An order already marked credited returns true without granting again, so repeated calls
        // succeed without adding coins.
        if (order.CreditedAt is not null) return true;
        var owner = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // The player context is created for the configuration owner and disposed when the method
        // ends.
        using var players = _persistence.CreateNewPlayerContext(owner);
        var account = await players.GetByIdAsync<Account>(order.AccountId, cancellationToken).ConfigureAwait(false);
        // Bot, banned or deleted accounts get false. Nothing is granted and the order stays
        // uncredited.
        if (account is null || account.IsBot || account.State is AccountState.Banned or AccountState.Deleted)
        {
            return false;
        }

        var (status, grant) = await _coins.GrantAsync(account.LoginName, order.Package.CoinType,
            order.Package.Coins, "Test website top-up",
            reference, channel, cancellationToken).ConfigureAwait(false);
        // AlreadyGranted counts as success along with Created, but only when the grant matches the
        // package's coin count and type.
        if (status is not (CashShopCoinGrantStatus.Created or CashShopCoinGrantStatus.AlreadyGranted)
            || grant?.Amount != order.Package.Coins
            || grant.CoinType != order.Package.CoinType)
        {
            return false;
        }

        // Retention for the log entry comes from the stored activity-log plug-in settings, with 30
        // days when none are stored.
        var (_, _, activityLog) = await PlugInSettings
            .ReadStoredAsync<ActivityLogConfiguration>(_persistence, typeof(ActivityLogPlugIn), cancellationToken)
            .ConfigureAwait(false);
        ActivityLogStore.Open(_store.StatePath)
            .Append(new()
            {
                Id = $"tp-{order.Id:N}", Kind = ActivityKind.TopUp,
                Account = account.LoginName,
                Details = JsonSerializer.Serialize(new { via = channel,
                    order = order.Id, vnd = order.Package.PriceVnd,
                    coins = order.Package.Coins, coinType = order.Package.CoinType })
            }, activityLog?.RetentionDays ?? 30);
        // The order is marked credited only after the grant and the log append. If the append
        // throws, the order stays uncredited. A retry then sends the same reference, and an
        // AlreadyGranted result with a matching amount and type is accepted.
        _store.MarkCredited(order.Id);
        return true;
    }
}
