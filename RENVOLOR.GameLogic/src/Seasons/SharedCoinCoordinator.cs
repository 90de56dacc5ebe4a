/*
 * Recovers shared-coin transactions that a canonical store still holds as prepared, deciding each
 * one by whether the local store recorded its asset operation. A pass runs only if it takes both
 * an in-process gate for the realm and the store's recovery lock; otherwise it returns an
 * unsuccessful, empty report at once. Each prepared key is then locked on its own and looked up in
 * a fresh local context. It is then committed, rolled back, skipped or left prepared, and the
 * outcome is sorted into the report's lists.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.Seasons;

/// <summary>
/// Two-phase Account.Coin transactions of the canonical store: resolves the transactions
/// that were left prepared, one realm at a time.
/// </summary>
public static partial class SharedCoinCoordinator
{
    /// <summary>
    /// One single-slot semaphore per realm name, compared ordinally, keeps two passes for the same
    /// realm in this process from overlapping.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> LockGates =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Resolves the prepared shared-coin transactions of a realm: a transaction whose local
    /// asset operation exists is committed, any other is rolled back. Transactions whose
    /// operation lock is held elsewhere are skipped, unreadable local decisions stay prepared.
    /// </summary>
    public static async ValueTask<SharedCoinRecoveryReport> RecoverAsync(
        ICoordinatedSharedCoinStore canonicalStore,
        Func<IPlayerContext> createLocalContext,
        string? realmId = null,
        ILogger? logger = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(canonicalStore);
        ArgumentNullException.ThrowIfNull(createLocalContext);

        var realm = SharedCoinRealm.Resolve(realmId);
        var serialization = LockGates.GetOrAdd(realm, static _ => new SemaphoreSlim(1, 1));
        // A zero timeout makes this a try: if a pass is already running for the realm, an
        // unsuccessful report comes back at once instead of waiting. This return sits before the
        // try block, so the finally releases only a gate that was actually taken.
        if (!await serialization.WaitAsync(0, cancellationToken).ConfigureAwait(false))
            return new SharedCoinRecoveryReport(false, [], [], [], []);

        try
        {
            await using var opsLock = await canonicalStore
                .TryAcquireRecoveryLockAsync(realm, cancellationToken)
                .ConfigureAwait(false);
            if (opsLock is null)
                return new SharedCoinRecoveryReport(false, [], [], [], []);

            IReadOnlyList<string> prepared = await canonicalStore
                .ListPreparedTransactionsAsync(realm, cancellationToken)
                .ConfigureAwait(false);
            var committed = new List<string>();
            var aborted = new List<string>();
            var indeterminate = new List<string>();
            var skipped = new List<string>();

            foreach (var operationKey in prepared)
            {
                // Keys that can't be parsed, or that name another realm, are passed over without
                // entering any of the report's lists.
                if (!SharedCoinGid.TryParse(operationKey, out var keyRealm, out Guid operationId) ||
                    !string.Equals(keyRealm, realm, StringComparison.Ordinal))
                    continue;
                await using var operationLock = await canonicalStore
                    .TryLockOperationAsync(
                        SharedCoinGid.OperationLockKey(operationKey),
                        cancellationToken)
                    .ConfigureAwait(false);
                if (operationLock is null)
                {
                    skipped.Add(operationKey);
                    continue; // Serialized by the coordinated commit path.
                }

                AssetOperation? operation;
                try
                {
                    // A new local context is created for each transaction and disposed right after
                    // the lookup.
                    using var localContext = createLocalContext();
                    operation = await localContext
                        .GetAssetOperationAsync(operationId, cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    logger?.LogWarning(
                        ex,
                        "Shared coin recovery ({Realm}): local decision for {Gid} cannot be read; keeping prepared.",
                        realm,
                        operationKey);
                    indeterminate.Add(operationKey);
                    continue;
                }
                // Commit and rollback failures are not caught here, so either one ends the whole
                // pass without a report. The operation lock and the realm gate are still released
                // by their disposal and the finally block.
                if (operation is not null)
                {
                    await canonicalStore.CommitPreparedAsync(operationKey, cancellationToken)
                        .ConfigureAwait(false);
                    committed.Add(operationKey);
                    continue;
                }

                await canonicalStore.RollbackPreparedAsync(operationKey, cancellationToken)
                    .ConfigureAwait(false);
                aborted.Add(operationKey);
            }

            return new SharedCoinRecoveryReport(true, committed, aborted, indeterminate, skipped);
        }
        finally
        {
            serialization.Release();
        }
    }
}
