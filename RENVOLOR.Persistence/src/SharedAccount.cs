using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Persistence;

/// <summary>
/// 영역을 옮길 때 함께 가져가야 하는 계정 영속 필드의 전달 형식입니다.
/// </summary>
public sealed record SharedAccount(
	string LoginName,
	string PasswordHash,
	string SecurityCode,
	string EMail,
	AccountState State,
	string LanguageIsoCode,
	DateTime? ChatBanUntil,
	CoinBalances Coins);
