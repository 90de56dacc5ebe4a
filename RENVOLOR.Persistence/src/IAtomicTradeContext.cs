namespace RENVOLOR.Persistence;

/// <summary>
/// A unit of work and transaction boundary for trades. Character changes are saved
/// through the normal contexts; account balances and operation idempotency go through this one.
/// </summary>
public interface IAtomicTradeContext : IContext
{
    /// <summary>
    /// Saves the prepared character changes and the operation marker, applies the
    /// account balance changes, and commits everything as one atomic operation.
    /// </summary>
    public ValueTask<AssetCommitStatus> SaveTradeWithAssetOperationAsync(
        AssetOperationRequest request,
        IReadOnlyList<TradeMoneyDelta> moneyChanges,
        CancellationToken cancellationToken = default);
}
