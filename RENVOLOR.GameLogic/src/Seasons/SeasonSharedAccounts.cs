/*
 * Keeps game-server accounts in step with a shared account store, with coin balances reconciled by
 * deltas rather than overwritten. MirrorAsync copies a shared account into the local persistence
 * context and records its coins as the per-login baseline in mzz. The sync and save methods then
 * push only the local change since that baseline and store the shared result as the new baseline.
 * Those three coin methods run under one per-login semaphore from naa. UndoCoinSyncAsync reverses
 * a sync using the receipt that TrySyncCoinsAsync returned.
 */
using System.Collections.Concurrent;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.Seasons;

public static class SeasonSharedAccounts
{
    // Last known shared coin balances by login name.
    private static readonly ConcurrentDictionary<string, CoinBalances> mzz = new(StringComparer.OrdinalIgnoreCase);

    // Serializes coin synchronization per login.
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> naa = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Only the cached baselines are dropped; the per-login semaphores in naa stay. The next sync
    /// for a login then starts with a zero delta.
    /// </summary>
    internal static void Clear()
    {
        mzz.Clear();
    }

    public static async ValueTask<bool> MirrorAsync(ISharedAccountStore store, Func<IPlayerContext> createContext, string loginName, CancellationToken cancellationToken = default)
    {
        if (store == null || string.IsNullOrWhiteSpace(loginName))
            return false;

        // When the store is coordinated, pending coin operations for the current realm are
        // recovered first, so the record read next includes their effect.
        if (store is ICoordinatedSharedCoinStore coordinated)
        {
            await SharedCoinCoordinator.RecoverAsync(coordinated, createContext, SharedCoinRealm.Current, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        var shared = await store.FindAsync(loginName.Trim(), cancellationToken).ConfigureAwait(false);
        if (shared == null)
            return false;

        using var context = createContext();
        var account = await context.GetAccountByLoginNameAsync(shared.LoginName).ConfigureAwait(false);
        // An unknown login gets a new local account with its own vault. Existing accounts keep
        // their registration date and vault.
        if (account == null)
        {
            account = context.CreateNew<Account>();
            account.LoginName = shared.LoginName;
            account.Vault = context.CreateNew<ItemStorage>();
            account.RegistrationDate = DateTime.UtcNow;
        }

        account.PasswordHash = shared.PasswordHash;
        account.SecurityCode = shared.SecurityCode;
        account.EMail = shared.EMail;
        account.State = shared.State;
        // A null language in the shared record keeps the local setting instead of clearing it.
        account.LanguageIsoCode = shared.LanguageIsoCode ?? account.LanguageIsoCode;
        account.ChatBanUntil = shared.ChatBanUntil;
        CoinBalances baseline = shared.Coins;
        baseline.ApplyTo(account);

        if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
            return false;

        // The baseline is recorded only after a successful save, so a failed save leaves any
        // earlier baseline in place.
        mzz[shared.LoginName] = shared.Coins;
        return true;
    }

    public static async ValueTask<bool> SyncCoinsAsync(ISharedAccountStore store, Account account, CancellationToken cancellationToken = default)
    {
        return await TrySyncCoinsAsync(store, account, cancellationToken).ConfigureAwait(false) != null;
    }

    public static async ValueTask<CoinSyncReceipt?> TrySyncCoinsAsync(ISharedAccountStore store, Account account, CancellationToken cancellationToken = default)
    {
        if (store == null || account == null || account.IsBot || account.IsTemplate || string.IsNullOrEmpty(account.LoginName))
            return null;

        var gate = naa.GetOrAdd(account.LoginName, static _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            var current = CoinBalances.Of(account);
            // With no known baseline the delta is zero, so the call only fetches the shared totals
            // and adopts them.
            var baseline = mzz.TryGetValue(account.LoginName, out var known) ? known : current;
            var delta = current - baseline;
            var result = await store.AddCoinsAndReportAsync(account.LoginName, delta, cancellationToken).ConfigureAwait(false);
            if (result is not { } applied)
                return null;

            CoinBalances sharedBaseline = applied.After;
            CoinBalances appliedRemote = applied.After - applied.Before;
            CoinBalances localNow = CoinBalances.Of(account);
            // Coins can change locally while the store call is awaited. That change is kept on top
            // of the shared result. Example: baseline 100, local 130, delta +30. The store goes
            // from 150 to 180, and local spends 5 meanwhile: adoptedLocal is -5, the account
            // becomes 175, and the baseline becomes 180. The -5 is pushed on the next sync.
            CoinBalances adoptedLocal = localNow - current;
            CoinBalances next = new CoinBalances(
                sharedBaseline.WCoinC + adoptedLocal.WCoinC,
                sharedBaseline.WCoinP + adoptedLocal.WCoinP,
                sharedBaseline.GoblinPoints + adoptedLocal.GoblinPoints);
            next.ApplyTo(account);
            mzz[account.LoginName] = sharedBaseline;
            // The last value is how far the local balance moved by adopting the shared total. In
            // the example above it is 180 - 130 = 50.
            return new CoinSyncReceipt(
                account.LoginName,
                appliedRemote,
                baseline,
                sharedBaseline - current);
        }
        finally
        {
            gate.Release();
        }
    }

    // Reverts a previous coin synchronization described by the receipt.
    public static async ValueTask UndoCoinSyncAsync(
        ISharedAccountStore store,
        Account account,
        CoinSyncReceipt receipt,
        CancellationToken cancellationToken = default)
    {
        var gate = naa.GetOrAdd(receipt.LoginName, static _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // A zero delta means no store change needs reverting. If the reversal fails, the
            // method returns before the local account or baseline is touched.
            if (receipt.Delta != default(CoinBalances))
            {
                var reversal = new CoinBalances(
                    -receipt.Delta.WCoinC,
                    -receipt.Delta.WCoinP,
                    -receipt.Delta.GoblinPoints);
                var reverted = await store.AddCoinsAsync(receipt.LoginName, reversal, cancellationToken).ConfigureAwait(false);
                if (reverted == null)
                    return;
            }

            // Subtracting the shift removes only what the sync adopted. Local changes made since
            // then stay.
            var adopted = CoinBalances.Of(account) - receipt.Shift;
            adopted.ApplyTo(account);
            mzz[receipt.LoginName] = receipt.PreviousBaseline;
        }
        finally
        {
            gate.Release();
        }
    }

    public static async ValueTask<bool> SaveWithCoordinatedCoinsAsync(
        ICoordinatedSharedCoinStore store,
        RENVOLOR.GameLogic.Player player,
        CancellationToken cancellationToken = default)
    {
        System.ArgumentNullException.ThrowIfNull(store, nameof(store));
        System.ArgumentNullException.ThrowIfNull(player, nameof(player));

        var account = player.Account;
        // Accounts with no shared login are simply saved, with no coin coordination.
        if (account == null || account.IsBot || account.IsTemplate || string.IsNullOrEmpty(account.LoginName))
            return await player.PersistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

        var gate = naa.GetOrAdd(account.LoginName, static _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var current = CoinBalances.Of(account);
            var baseline = mzz.TryGetValue(account.LoginName, out var known) ? known : current;
            var delta = current - baseline;
            if (delta.IsZero)
                return await player.PersistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

            // Each non-zero delta gets a fresh operation id. The hash binds realm, login, id and
            // the three deltas to that operation.
            var operationId = Guid.NewGuid();
            var outcome = await SharedCoinCoordinator.ExecuteAsync(
                store,
                player.PersistenceContext,
                () => player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration),
                account,
                operationId,
                delta,
                "shared-coin-sync",
                "game",
                AssetOperationCommitter.PayloadHash($"{SharedCoinRealm.Current}|{account.LoginName}|{operationId:N}|{delta.WCoinC},{delta.WCoinP},{delta.GoblinPoints}"),
                SharedCoinRealm.Current,
                player.Logger,
                cancellationToken: cancellationToken).ConfigureAwait(false);
            // On failure or conflict the baseline stays unchanged, so the same delta is computed
            // again on the next attempt.
            if (outcome.Outcome is SharedCoinCommitOutcome.Failed or SharedCoinCommitOutcome.Conflict)
                return false;
            mzz[account.LoginName] = outcome.After;
            return true;
        }
        finally
        {
            gate.Release();
        }
    }
}
