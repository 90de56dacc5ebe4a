/*
 * Declares immutable records that carry results of shared coin commits, recovery passes and coin
 * syncs, holding data only.
 */
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.Seasons;

/// <summary>
/// Describes the result of a Season-level shared coin transaction.
/// </summary>
public sealed record SharedCoinCommitResult(
    SharedCoinCommitOutcome Outcome, CoinBalances Before, CoinBalances After, string Gid);

/// <summary>
/// Each list groups string identifiers by how recovery handled them, alongside whether the lock was
/// acquired.
/// </summary>
public sealed record SharedCoinRecoveryReport(
    bool LockAcquired, IReadOnlyList<string> Committed, IReadOnlyList<string> RolledBack,
    IReadOnlyList<string> KeptPendingLocalUnreadable, IReadOnlyList<string> SkippedActive);

/// <summary>
/// As a readonly record struct, receipts compare by value and copy on assignment.
/// </summary>
public readonly record struct CoinSyncReceipt(string LoginName, CoinBalances Delta, CoinBalances PreviousBaseline, CoinBalances Shift);
