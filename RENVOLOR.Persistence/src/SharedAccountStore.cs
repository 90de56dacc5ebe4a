namespace RENVOLOR.Persistence;

/// <summary>
/// 영역 경계를 넘는 계정 저장소의 프로세스 단위 접근점입니다.
/// 등록되지 않으면 null을 반환합니다.
/// </summary>
public static class SharedAccountStore
{
	/// <summary>
	/// Null until the host assigns it; callers must check before use.
	/// </summary>
	public static ISharedAccountStore? Current { get; set; }
}
