namespace RENVOLOR.Persistence;

/// <summary>
/// 자산 작업 이력 목록용 공개 요약입니다.
/// </summary>
/// <param name="Id">작업 이력 키입니다.</param>
/// <param name="AccountId">소유 계정 키입니다.</param>
/// <param name="LoginName">소유 계정 로그인 이름입니다.</param>
/// <param name="Kind">NGIO 종류입니다.</param>
/// <param name="Detail">NGIO 세부입니다.</param>
/// <param name="PendingKey">보류 대상 키입니다.</param>
/// <param name="PendingCount">보류 항목 또는 입력 개수입니다.</param>
/// <param name="Source">서버 통신 경로입니다.</param>
/// <param name="CreatedAt">기록 시각입니다.</param>
public sealed record AssetOperationSummary(Guid Id, Guid AccountId, string LoginName, string Kind,
									string Detail, string PendingKey, int PendingCount, string Source, DateTime CreatedAt)
{

}
