using System;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// Record of an admin action: who ran which operation, from where, with which
/// arguments and with what result.
/// </summary>
public sealed class AdminAuditEntry
{
    public Guid Id { get; set; }

    /// <summary>Id of the operator.</summary>
    public string PrincipalId { get; set; } = string.Empty;

    /// <summary>Name of the operator.</summary>
    public string PrincipalName { get; set; } = string.Empty;

    /// <summary>Where the action came from.</summary>
    public string Frontend { get; set; } = string.Empty;

    /// <summary>Action key.</summary>
    public string Operation { get; set; } = string.Empty;

    /// <summary>JSON snapshot of the submitted arguments.</summary>
    public string ArgumentsJson { get; set; } = "{}";

    /// <summary>
    /// Has no default, so it stays DateTime.MinValue unless it is set.
    /// </summary>
    public DateTime StartedAt { get; set; }
    /// <summary>
    /// Null means no completion time is recorded, which matches the "Pending" default of Outcome.
    /// </summary>
    public DateTime? CompletedAt { get; set; }

    /// <summary>Outcome as JSON.</summary>
    public string ResultJson { get; set; } = "{}";

    /// <summary>Coarse status, "Pending" by default.</summary>
    public string Outcome { get; set; } = "Pending";
}
