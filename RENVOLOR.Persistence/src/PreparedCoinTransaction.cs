namespace RENVOLOR.Persistence;

/// <summary>
/// 재화 변경 전에 획득한 원장 operation 잠금과 변경 전/후 잔액입니다.
/// <see cref="DisposeAsync"/>는 잠금을 해제합니다.
/// </summary>
public sealed record PreparedCoinTransaction(
	string Gid,
	CoinBalances Before,
	CoinBalances After,
	IAsyncDisposable OperationLock) : IAsyncDisposable
{
	/// <summary>
	/// Use await using so the operation lock is also released on failure.
	/// </summary>
	public ValueTask DisposeAsync() => OperationLock.DisposeAsync();
}
