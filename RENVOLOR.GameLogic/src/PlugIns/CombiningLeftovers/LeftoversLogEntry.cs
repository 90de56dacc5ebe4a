using System;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// One log line of a combine or exchange. The store keeps the latest 300 entries.
/// </summary>
public sealed class LeftoversLogEntry
{
    /// <summary>
    /// Treated as UTC when read back, whatever Kind deserialization produces.
    /// </summary>
    public DateTime AtUtc { get; set; }

    public string LoginName { get; set; } = string.Empty;

    public string Action { get; set; } = string.Empty;

    public string TargetId { get; set; } = string.Empty;

    public string Detail { get; set; } = string.Empty;
}
