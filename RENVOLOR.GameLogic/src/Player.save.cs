/*
 * serializes one player's saves and any other work routed through RunExclusiveAsync behind a
 * single async lock. An AsyncLocal flag lets a call nested inside the same async flow run directly
 * instead of waiting on a lock its own flow already holds. SaveAsync first asks the optional
 * definitive check, then either hands the whole save to the coordinated coin store for real
 * accounts, or adds the coin delta to the shared balances, saves the persistence context and takes
 * the delta back when the save doesn't succeed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Seasons;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;

namespace RENVOLOR.GameLogic;

/// <summary>
/// runs the saves of one player one at a time; a save started while another
/// one of the same flow is already running goes straight through
/// </summary>
internal sealed class PlayerSaveCoordinator
{
    private readonly Player player;

    /// <summary>
    /// the AsyncLock isn't reentrant, so a second LockAsync from the flow that already holds it
    /// would wait forever; isSaving is what prevents that for nested calls
    /// </summary>
    private readonly AsyncLock savingGate = new AsyncLock();

    /// <summary>
    /// set only inside RunExclusiveAsync while the gate is held, so it reads true in the action and
    /// everything it awaits, and false in other flows that contend for the gate
    /// </summary>
    private readonly AsyncLocal<bool> isSaving = new AsyncLocal<bool>();

    public PlayerSaveCoordinator(Player player)
    {
        this.player = player;
    }

    /// <summary>
    /// whether the last asset operations' outcomes are known; a save is
    /// refused while this reports <c>false</c>
    /// </summary>
    public Func<ValueTask<bool>>? OperationDefinitiveCheck { get; set; }

    /// <summary>
    /// saves the player's progress; a template player has nothing to save
    /// </summary>
    public async ValueTask<bool> SaveAsync(CancellationToken cancellationToken = default)
    {
        // template players return success without taking the gate or touching any store
        if (this.player.IsTemplatePlayer)
        {
            return true;
        }

        return await RunExclusiveAsync(async () =>
                                       {
                                           // the property is read once so the null check and the
                                           // call use the same delegate; with no check configured
                                           // the save goes ahead
                                           Func<ValueTask<bool>>? operationDefinitiveCheck = this.OperationDefinitiveCheck;

                                           if (operationDefinitiveCheck is not null
                                               && !await operationDefinitiveCheck().ConfigureAwait(false))
                                           {
                                               this.player.Logger.LogWarning("The progress of {Player} isn't saved: an asset operation's outcome is still unknown.",
                                                                             this.player.Name);
                                               return false;
                                           }

                                           // only real accounts take this path (non-null, not a
                                           // bot, not a template, non-empty login name); any other
                                           // account falls through to the delta-and-rollback path
                                           // below even when the store is coordinated
                                           if (SharedAccountStore.Current is ICoordinatedSharedCoinStore coordinatedStore)
                                           {
                                               Account? account = this.player.Account;

                                               if (account is not null
                                                   && !account.IsBot
                                                   && !account.IsTemplate
                                                   && account.LoginName is { Length: > 0 })
                                               {
                                                   return await SeasonSharedAccounts.SaveWithCoordinatedCoinsAsync(coordinatedStore,
                                                                                                                  this.player,
                                                                                                                  cancellationToken)
                                                                                    .ConfigureAwait(false);
                                               }
                                           }

                                           // the delta is added to the shared balances before the save and taken
                                           // back when the save doesn't go through
                                           CoinSyncReceipt? receipt = await tryAddCoinChangesAsync(cancellationToken).ConfigureAwait(false);

                                           // stays false when SaveChangesAsync throws,
                                           // cancellation included, so the finally block rolls
                                           // back in that case as well as when it returns false
                                           bool saved = false;

                                           try
                                           {
                                               IContext persistenceContext = this.player.PersistenceContext;
                                               saved = await persistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                                               return saved;
                                           }
                                           finally
                                           {
                                               // a receipt exists only when the delta was actually
                                               // added; e.g. a save returning false with a receipt
                                               // undoes it, while a save failing after the add
                                               // itself failed has nothing to undo
                                               if (!saved && receipt.HasValue)
                                               {
                                                   await rollbackCoinChangesAsync(receipt.Value).ConfigureAwait(false);
                                               }
                                           }
                                       },
                                       cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// runs <paramref name="action"/> while holding the saving gate, or right
    /// away when this flow already holds it
    /// </summary>
    public async ValueTask<T> RunExclusiveAsync<T>(Func<ValueTask<T>> action,
                                                   CancellationToken cancellationToken = default)
    {
        // a nested call, e.g. an action that calls SaveAsync from inside RunExclusiveAsync, runs
        // straight away on the gate its flow already holds
        if (this.isSaving.Value)
        {
            return await action().ConfigureAwait(false);
        }

        // the token only cancels waiting for the gate; once the action runs, cancelling it is up
        // to the action
        using (await this.savingGate.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            this.isSaving.Value = true;

            try
            {
                return await action().ConfigureAwait(false);
            }
            finally
            {
                // cleared in finally before the lock is released, so it is reset when the action
                // throws too
                this.isSaving.Value = false;
            }
        }
    }

    /// <summary>
    /// runs <paramref name="action"/> while holding the saving gate, or right
    /// away when this flow already holds it
    /// </summary>
    public async ValueTask RunExclusiveAsync(Func<ValueTask> action,
                                             CancellationToken cancellationToken = default)
    {
        // same rule as the generic overload, for actions without a result
        if (this.isSaving.Value)
        {
            await action().ConfigureAwait(false);
            return;
        }

        using (await this.savingGate.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            this.isSaving.Value = true;

            try
            {
                await action().ConfigureAwait(false);
            }
            finally
            {
                this.isSaving.Value = false;
            }
        }
    }

    /// <summary>
    /// the coin changes of the attached account added to the shared balances,
    /// or <c>null</c> when there is no shared store or adding them failed
    /// </summary>
    private async ValueTask<CoinSyncReceipt?> tryAddCoinChangesAsync(CancellationToken cancellationToken)
    {
        // without a shared store nothing is added, so SaveAsync has no receipt and nothing to roll
        // back
        ISharedAccountStore? store = SharedAccountStore.Current;
        if (store is null)
        {
            return null;
        }

        try
        {
            // cancellation escapes the filter and ends SaveAsync before anything is saved; any
            // other failure is logged and returns null, so the save still runs without the delta
            return await SeasonSharedAccounts.TrySyncCoinsAsync(store, this.player.Account, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
            when (ex is not OperationCanceledException)
        {
            this.player.Logger.LogWarning(ex,
                                          "Couldn't add the coin changes of [{Account}] to the shared balances; the next save tries again.",
                                          this.player.Account?.LoginName);
            return null;
        }
    }

    /// <summary>
    /// passes CancellationToken.None so the undo still runs when the caller's token caused the
    /// failed save; failures are logged rather than thrown, so they never replace the save's own
    /// result or exception
    /// </summary>
    private async ValueTask rollbackCoinChangesAsync(CoinSyncReceipt receipt)
    {
        ISharedAccountStore? store = SharedAccountStore.Current;
        if (store is null)
        {
            return;
        }

        // the account is read again here; when it's gone nothing is taken back
        Account? account = this.player.Account;
        if (account is null)
        {
            return;
        }

        try
        {
            await SeasonSharedAccounts.UndoCoinSyncAsync(store, account, receipt, CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            this.player.Logger.LogWarning(ex,
                                          "Couldn't take the coin changes of [{Account}] back from the shared balances after a failed save.",
                                          account.LoginName);
        }
    }
}
