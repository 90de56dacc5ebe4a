namespace RENVOLOR.Persistence;

/// <summary>
/// 백업에 포함하는 범위 선택입니다.
/// </summary>
public sealed record BackupOptions
{
	/// <summary>
	/// 계정 자격증명과 게임별 세션을 포함하면 <c>true</c>입니다. 기본값은 <c>true</c>입니다.
	/// </summary>
	public bool IncludeAccounts { get; init; } = true;

	/// <summary>
	/// 계정까지 포함하는 기본 옵션입니다.
	/// </summary>
	public static BackupOptions Default { get; } = new();
}
