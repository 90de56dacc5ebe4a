using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// One automatic-error group, together with the (at most five) individual samples that were
/// useful for diagnosing it. The fingerprint, not the message, is the identity of the group.
/// </summary>
public sealed class AutoErrorGroup
{
    /// <summary>
    /// Submit assigns this as "E" followed by a running number.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public Guid ApprovalId { get; set; }
    public string Fingerprint { get; set; } = string.Empty;
    public string Kind { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public int Count { get; set; }
    public DateTime FirstSeenUtc { get; set; }
    public DateTime LastSeenUtc { get; set; }
    public AutoErrorStatus Status { get; set; }
    /// <summary>
    /// Set when a Fixed group receives a new report, and cleared when SetStatus sets anything but
    /// Open.
    /// </summary>
    public bool Reopened { get; set; }
    public DateTime? QueuedUtc { get; set; }
    public DateTime? ForwardedUtc { get; set; }
    public List<string> Accounts { get; set; } = new();
    /// <summary>
    /// Holds at most MaxVersions entries, with the oldest first.
    /// </summary>
    public List<string> Versions { get; set; } = new();
    public List<AutoErrorSample> Samples { get; set; } = new();
}
