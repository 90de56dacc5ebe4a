using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence;

/// <summary>
/// 영역을 오가는 계정 데이터의 저장 계약입니다.
/// </summary>
public interface ISharedAccountStore
{
	/// <summary>로그인명으로 계정을 조회합니다.</summary>
	ValueTask<SharedAccount?> FindAsync(string loginName, CancellationToken cancellationToken = default);

	/// <summary>
	/// 재화 잔액을 <paramref name="change"/>만큼 더합니다.
	/// 부호는 호출자가 정하며, 적용하지 못하면 <c>null</c>을 반환합니다.
	/// </summary>
	ValueTask<CoinBalances?> AddCoinsAsync(
		string loginName,
		CoinBalances change,
		CancellationToken cancellationToken = default);

	/// <summary>
	/// 계정을 조회한 뒤 <see cref="AddCoinsAsync"/>를 적용하고, 조회 시점의 잔액과
	/// 적용 후 잔액을 함께 돌려줍니다.
	/// 계정이 없거나 적용에 실패하면 <c>null</c>을 반환합니다.
	/// </summary>
	public async ValueTask<(CoinBalances Before, CoinBalances After)?> AddCoinsAndReportAsync(
		string loginName,
		CoinBalances change,
		CancellationToken cancellationToken = default)
	{
		// Before comes from this read and not from the add, so a concurrent writer can make Before
		// differ from After minus change.
		SharedAccount? account = await FindAsync(loginName, cancellationToken)
			.ConfigureAwait(false);
		if (account is null) return null;

		CoinBalances? after = await AddCoinsAsync(loginName, change, cancellationToken)
			.ConfigureAwait(false);
		// Returns null if the add fails, even though the account was found.
		return after is { } applied ? (account.Coins, applied) : null;
	}
}
