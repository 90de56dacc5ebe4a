using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.Seasons;

/// <summary>
/// The coordinated commit of a coin change: the change is prepared in the canonical store, the local save
/// records the asset operation, and the prepared change is committed when the local save went through and
/// rolled back otherwise.
/// </summary>
public static partial class SharedCoinCoordinator
{
    /// <summary>
    /// Runs a coin change of an account as a two-phase transaction between the canonical store and the local save.
    /// When the outcome of the local save can't be read, the prepared change is left for <see cref="RecoverAsync"/>.
    /// </summary>
    /// <param name="canonicalStore">The canonical shared coin store.</param>
    /// <param name="localContext">The local context which holds the changes of the account.</param>
    /// <param name="createLocalContext">Creates a fresh local context to read the recorded decision.</param>
    /// <param name="account">The account.</param>
    /// <param name="operationId">The id of the asset operation.</param>
    /// <param name="delta">The coin change.</param>
    /// <param name="kind">The kind of the asset operation.</param>
    /// <param name="source">The source of the asset operation.</param>
    /// <param name="payloadHash">The payload hash of the asset operation.</param>
    /// <param name="realmId">The realm.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The result with the balances before and after.</returns>
    public static async ValueTask<SharedCoinCommitResult> ExecuteAsync(
        ICoordinatedSharedCoinStore canonicalStore,
        IPlayerContext localContext,
        Func<IPlayerContext> createLocalContext,
        Account account,
        Guid operationId,
        CoinBalances delta,
        string kind,
        string source,
        string payloadHash,
        string realmId,
        ILogger? logger = null,
        CancellationToken cancellationToken = default)
    {
        var gid = SharedCoinGid.Build(realmId, operationId);
        var unchanged = CoinBalances.Of(account);
        PreparedCoinTransaction prepared;
        try
        {
            prepared = await canonicalStore.BeginPreparedCoinChangeAsync(account.LoginName, delta, gid, SharedCoinGid.OperationLockKey(gid), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            logger?.LogWarning(ex, "Shared coin change {Gid} of [{Account}] couldn't be prepared.", gid, account.LoginName);
            return new SharedCoinCommitResult(SharedCoinCommitOutcome.Failed, unchanged, unchanged, gid);
        }

        await using (prepared.ConfigureAwait(false))
        {
            AssetCommitStatus status;
            try
            {
                var request = new AssetOperationRequest(operationId, account.GetId(), kind, payloadHash, source, $"{delta.WCoinC},{delta.WCoinP},{delta.GoblinPoints}", []);
                status = await localContext.SaveChangesWithAssetOperationAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // the local decision is the recorded asset operation; read it back to learn whether the save went through
                try
                {
                    using var readContext = createLocalContext();
                    var operation = await readContext.GetAssetOperationAsync(operationId, CancellationToken.None).ConfigureAwait(false);
                    status = operation is null ? AssetCommitStatus.Refused : AssetCommitStatus.Committed;
                }
                catch (Exception readException) when (readException is not OperationCanceledException)
                {
                    logger?.LogWarning(ex, "The outcome of the local save of shared coin change {Gid} is unknown; it stays prepared for the recovery.", gid);
                    return new SharedCoinCommitResult(SharedCoinCommitOutcome.Failed, prepared.Before, prepared.Before, gid);
                }
            }

            if (status is AssetCommitStatus.Committed or AssetCommitStatus.AlreadyCommitted)
            {
                await canonicalStore.CommitPreparedAsync(gid, CancellationToken.None).ConfigureAwait(false);
                return new SharedCoinCommitResult(SharedCoinCommitOutcome.Committed, prepared.Before, prepared.After, gid);
            }

            await canonicalStore.RollbackPreparedAsync(gid, CancellationToken.None).ConfigureAwait(false);
            var outcome = status == AssetCommitStatus.Conflict ? SharedCoinCommitOutcome.Conflict : SharedCoinCommitOutcome.Failed;
            return new SharedCoinCommitResult(outcome, prepared.Before, prepared.Before, gid);
        }
    }
}
