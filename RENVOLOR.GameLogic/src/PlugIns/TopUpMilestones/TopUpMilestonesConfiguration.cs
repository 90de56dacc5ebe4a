using System.Collections.Generic;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// Top-up milestone rewards configuration.
/// </summary>
public class TopUpMilestonesConfiguration
{
    public const string DefaultFileName = "../save/topup-milestones.json";

    public bool AllowWebsite { get; set; }

    /// <summary>Optional override of the store time zone.</summary>
    public string? TimeZone { get; set; }

    public string FileName { get; set; } = DefaultFileName;

    /// <summary>
    /// Entries with a blank Id or a non-positive threshold are ignored; order here does not matter
    /// because the engine sorts by threshold.
    /// </summary>
    public List<TopUpMilestoneStep> Steps { get; set; } = [];
}
