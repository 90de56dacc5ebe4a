/*
 * Record of one attempted GM command: who ran it, from which account, the command key and full
 * typed text, the permission it needed, whether it was allowed and the outcome.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.GmManager;

public sealed class GmCommandAuditEntry
{
    public DateTime TimestampUtc { get; set; }
    public string GmCharacter { get; set; } = string.Empty;
    public string Account { get; set; } = string.Empty;
    public string Command { get; set; } = string.Empty;
    public string CommandText { get; set; } = string.Empty; // full command as typed
    public GmPermission RequiredPermission { get; set; }
    public bool Allowed { get; set; }
    public string Outcome { get; set; } = string.Empty;
}
