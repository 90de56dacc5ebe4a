using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan;

/// <summary>
/// A single step in the season plan.
/// </summary>
public sealed class SeasonStageDefinition
{
    /// <summary>Stable id, e.g. "week-1".</summary>
    [StringLength(32)]
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Published verbatim as nameEn; the writer escapes non-ASCII text, so names in any language
    /// are safe to store.
    /// </summary>
    [StringLength(80)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameVi { get; set; } = string.Empty;

    [StringLength(240)]
    public string DescriptionEn { get; set; } = string.Empty;

    [StringLength(240)]
    public string DescriptionVi { get; set; } = string.Empty;

    /// <summary>
    /// The feature gates this stage opens.
    /// </summary>
    public List<SeasonFeatureGate> Unlocks { get; set; } = new();

    /// <summary>
    /// The boss whose kills gate this stage. Empty means no boss gate.
    /// </summary>
    [StringLength(64)]
    public string RequiredBossId { get; set; } = string.Empty;

    /// <summary>
    /// Kill count of <see cref="RequiredBossId"/> needed for this stage.
    /// </summary>
    [Range(0, 1000)]
    public int RequiredBossKills { get; set; } = 1;

    /// <summary>
    /// Optional player-level gate (0 = ungated). Counted as the number of
    /// characters whose level is at least this value.
    /// </summary>
    [Range(0, 1000)]
    public int RequiredPlayerLevel { get; set; }

    /// <summary>
    /// Number of characters that must reach RequiredPlayerLevel; the writer reports the current
    /// count beside it as playersLevel.
    /// </summary>
    [Range(0, 10000)]
    public int RequiredPlayersCount { get; set; }

    /// <summary>
    /// A date gate independent of any boss.
    /// </summary>
    public DateTime? UnlockAtUtc { get; set; }

    /// <summary>
    /// Published per stage as maxBoxLevel; the top-level maxBoxLevel in the client state comes from
    /// the engine instead.
    /// </summary>
    [Range(0, 15)]
    public int MaxBoxLevel { get; set; }
}

/// <summary>
/// The whole persisted plan.
/// </summary>
public sealed class SeasonPlanStoreData
{
    /// <summary>
    /// stageId -> UTC instant the stage was unlocked, keyed case-insensitively.
    /// </summary>
    public Dictionary<string, DateTime> UnlockedStages { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>stageId -> the reason the stage was unlocked.</summary>
    public Dictionary<string, string> UnlockReasons { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>bossId -> kill count.</summary>
    public Dictionary<string, int> BossKills { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Character level records, keyed case-insensitively, counted against
    /// <see cref="SeasonStageDefinition.RequiredPlayerLevel"/>.
    /// </summary>
    public Dictionary<string, int> CharacterLevels { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
}
