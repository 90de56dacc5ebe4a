/*
 * Holds activity-log settings with defaults; the Range and StringLength attributes declare
 * accepted bounds, such as 1 to 3650 retention days.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

public sealed class ActivityLogConfiguration
{
    public bool Enabled { get; set; } = true;
    public bool OnlyValuableDropsAndPickups { get; set; } = true;
    [Range(1, 15)] public int MinValuableDropLevel { get; set; } = 7;
    [Range(1, 3650)] public int RetentionDays { get; set; } = 30;
    [StringLength(260)] public string FileName { get; set; } = "renvolor-state.json";
}
