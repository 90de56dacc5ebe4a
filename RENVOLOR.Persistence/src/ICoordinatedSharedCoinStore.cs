namespace RENVOLOR.Persistence;

/// <summary>
/// A shared store whose balance mutations can participate in an external
/// atomic commit and refuse to touch a realm that is being recovered.
/// </summary>
public interface ICoordinatedSharedCoinStore : ISharedAccountStore
{
    /// <summary>
    /// Prepares a balance change, holding the distributed operation lock and the
    /// row lock through the returned handle's lifetime.
    /// </summary>
    public ValueTask<PreparedCoinTransaction> BeginPreparedCoinChangeAsync(
        string loginName, CoinBalances change, string gid, long operationLockKey, CancellationToken cancellationToken = default);

    /// <summary>Commits a prepared balance mutation; finished state on success.</summary>
    public ValueTask CommitPreparedAsync(string gid, CancellationToken cancellationToken = default);

    /// <summary>Rolls back a prepared balance mutation, restoring the balance.</summary>
    public ValueTask RollbackPreparedAsync(string gid, CancellationToken cancellationToken = default);

    /// <summary>Lists prepared balance transactions new enough to still be committable.</summary>
    public ValueTask<IReadOnlyList<string>> ListPreparedTransactionsAsync(string realmId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the realm-scoped exclusive lock; refuses when another instance already holds
    /// it so two recoveries cannot process the same prepared transactions concurrently.
    /// </summary>
    public ValueTask<IAsyncDisposable> TryAcquireRecoveryLockAsync(string realmId, CancellationToken cancellationToken = default);

    /// <summary>Acquires the distributed per-operation lock for a trade using this realm.</summary>
    public ValueTask<IAsyncDisposable> TryLockOperationAsync(long operationLockKey, CancellationToken cancellationToken = default);
}
