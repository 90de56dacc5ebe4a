using System;

namespace RENVOLOR.GameLogic.PlugIns.GmManager;

/// <summary>
/// One GM grant: a character name and the permissions given to it.
/// </summary>
public sealed class GmAssignment
{
    public GmPermission Permissions { get; set; }
    public string AccountLogin { get; set; } = string.Empty;
    public string CharacterName { get; set; } = string.Empty;
    /// <summary>
    /// UpdatedBy and UpdatedAtUtc describe the latest change to this grant, with the time in UTC.
    /// </summary>
    public string UpdatedBy { get; set; } = string.Empty;
    public DateTime UpdatedAtUtc { get; set; }
    public string Notes { get; set; } = string.Empty;
}
