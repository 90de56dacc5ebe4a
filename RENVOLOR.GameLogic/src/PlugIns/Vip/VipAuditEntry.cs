namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>One bounded administrative VIP ledger event.</summary>
public sealed record VipAuditEntry(DateTime AtUtc, string LoginName, string Action, string Actor, string Reason);
