using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Persistence;

/// <summary>
/// 계정의 재화 잔액(WCoinC, WCoinP, GoblinPoints)을 묶은 값 형식입니다.
/// </summary>
public readonly record struct CoinBalances(int WCoinC, int WCoinP, int GoblinPoints)
{
	/// <summary><c>account</c>의 현재 재화 잔액을 값으로 스냅샷합니다.</summary>
	public static CoinBalances Of(Account account)
		=> new(account.WCoinC, account.WCoinP, account.GoblinPoints);

	/// <summary>
	/// Subtracts each balance separately, e.g. (10,5,0) - (3,5,1) = (7,0,-1); the result can be
	/// negative.
	/// </summary>
	public static CoinBalances operator -(CoinBalances left, CoinBalances right)
		=> new(left.WCoinC - right.WCoinC, left.WCoinP - right.WCoinP, left.GoblinPoints - right.GoblinPoints);

	/// <summary><c>account</c>에 재화 잔액을 덮어씁니다.</summary>
	public void ApplyTo(Account account)
	{
		account.WCoinC = WCoinC;
		account.WCoinP = WCoinP;
		account.GoblinPoints = GoblinPoints;
	}

	/// <summary>
	/// True only when all three are zero; a delta such as (0,0,-1) is not zero.
	/// </summary>
	public bool IsZero => WCoinC == 0 && WCoinP == 0 && GoblinPoints == 0;
}
