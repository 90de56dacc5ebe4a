/*
 * Holds one character's reset bookkeeping as plain settable properties: lifetime Resets and
 * Relifes, per-day counts beside a DayKey string, delegation fields and an optional last time in
 * UTC, with no logic of its own.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// The reset bookkeeping kept for one character.
/// </summary>
public sealed class ResetCharacterRecord
{
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public int Class { get; set; }
    public int Relifes { get; set; }
    public int Resets { get; set; }
    public bool Delegated { get; set; }

    public int DayResets { get; set; }
    public int DayRelifes { get; set; }
    public int DayDelegated { get; set; }

    public string DayKey { get; set; } = string.Empty;
    public string DelegatedBlocked { get; set; } = string.Empty;
    /// <summary>
    /// Stays null until a caller assigns a time.
    /// </summary>
    public DateTime? LastAtUtc { get; set; }

    public int DelegatedUntold { get; set; }
}
