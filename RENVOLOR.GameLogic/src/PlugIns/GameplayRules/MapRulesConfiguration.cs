/*
 * Describes the per-map overrides read by MapRulesPlugIn. Each entry matches a map by its number,
 * and the entries only take effect while Enabled is true.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class MapRuleEntry
{
    public short MapNumber { get; set; }

    [StringLength(64)]
    public string MapName { get; set; } = string.Empty;

    public bool PvpEnabled { get; set; } = true;

    public bool PkPenaltyEnabled { get; set; } = true;

    /// <summary>
    /// Percentages are added to 100, so 0 leaves the value unchanged and -90 keeps a tenth of it.
    /// </summary>
    [Range(-90, 2000)]
    public int ExpBonusPercent { get; set; }

    [Range(-90, 2000)]
    public int ItemDropBonusPercent { get; set; }

    [Range(-90, 2000)]
    public int ZenDropBonusPercent { get; set; }
}

public sealed class MapRulesConfiguration
{
    public bool Enabled { get; set; }

    public List<MapRuleEntry> Rules { get; set; } = [];
}
