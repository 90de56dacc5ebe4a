namespace RENVOLOR.Web.AdminPanel.Operations;

using RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Typed VIP configuration, account page, and live-session summary.</summary>
public sealed record VipAdminSnapshot(
    VipConfiguration Configuration,
    bool IsActive,
    IReadOnlyList<VipAdminAccount> Accounts,
    bool HasMore);
