using RENVOLOR.PlugIns;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public sealed class TimetableConfiguration
{
    /// <summary>
    /// Read on every snapshot for the Find the GM winners.
    /// </summary>
    [Display(Name = "State file")]
    public string FileName { get; set; } = "renvolor-state.json";

    // Times are displayed and scheduled in THIS zone (DST-aware wall times).
    // Empty/invalid IDs fall back to Australia/Sydney, then Windows Sydney.
    [StringLength(80)]
    public string TimeZoneId { get; set; } = "Australia/Sydney";

    // Category sections are on by default; "Jewels of Bless / Soul" is not a
    // section, it's a visible source marker on Golden and Red Dragon rows.
    public bool ShowMiniGames { get; set; } = true;
    public bool ShowInvasions { get; set; } = true;
    public bool ShowWorldBosses { get; set; } = true;

    /// <summary>
    /// These rows override collected sources of the same id, case-insensitively and field by field.
    /// </summary>
    public List<TimetableCustomEntry> CustomEntries { get; set; } = [];
}

/// <summary>
/// BuildSnapshot skips rows whose Enabled is false or whose NameEn is blank.
/// </summary>
public sealed class TimetableCustomEntry
{
    // Kept for old saved state and custom/runtime rows. A configured
    // fixed-schedule event is always published; there is no per-row on/off.
    public bool Enabled { get; set; } = true;

    [StringLength(48)]
    public string Id { get; set; } = string.Empty;

    [StringLength(16)]
    public string Category { get; set; } = "custom";

    [StringLength(80)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameVi { get; set; } = string.Empty;

    [StringLength(120)]
    public string MapsEn { get; set; } = string.Empty;

    [StringLength(120)]
    public string MapsVi { get; set; } = string.Empty;

    [StringLength(240)]
    public string DropsEn { get; set; } = string.Empty;

    [StringLength(240)]
    public string DropsVi { get; set; } = string.Empty;

    /// <summary>
    /// Unparseable text gives a new row no schedule and keeps an overridden source's times.
    /// </summary>
    [StringLength(240)]
    public string ScheduleTimes { get; set; } = "20:00";

    /// <summary>
    /// The engine clamps only new rows to this range; an override takes any positive value.
    /// </summary>
    [Range(1, 720)]
    public int DurationMinutes { get; set; } = 30;
}
