namespace RENVOLOR.Persistence;

/// <summary>
/// 영역 경계를 넘는 로그인 티켓 저장소의 프로세스 단위 접근점입니다.
/// 등록되어 있지 않으면 null입니다.
/// </summary>
public static class SharedLoginTicketStore
{
	/// <summary>
	/// Null until the host assigns it; callers must check before use.
	/// </summary>
	public static ISharedLoginTicketStore? Current { get; set; }
}
