using RENVOLOR.GameLogic.PlugIns.GiftCodes;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// A Gift Box broadcast draft.
/// </summary>
public sealed record GiftBoxSendDraft(
    Guid SendId,
    GiftBoxAudienceKind Audience,
    string? Logins,
    int? ActiveDays,
    string TitleEn,
    string TitleVi,
    string MessageEn,
    string MessageVi,
    GiftCodeReward Reward,
    DateTime? ExpiresAtUtc);
