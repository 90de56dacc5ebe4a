namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>
/// Configures an item (matched by group + number) as a stat consumable.
/// </summary>
public sealed class StatConsumableDefinitionConfig
{
    /// <summary>
    /// Together with ItemNumber this identifies the item. When several entries match, only the
    /// first counts. PointsPerUse below 1 counts as 1, and unknown buckets grant level-up points.
    /// </summary>
    public byte ItemGroup { get; set; } = 13;

    public short ItemNumber { get; set; }

    public string NameEn { get; set; } = string.Empty;

    public string NameVi { get; set; } = string.Empty;

    /// <summary>Bucket labels: <c>str</c>, <c>agi</c>, <c>vit</c>, <c>ene</c>, <c>cmd</c>, or <c>levelUpPoints</c>.</summary>
    public string TargetBucket { get; set; } = "levelUpPoints";

    /// <summary>Points granted each use (default 1).</summary>
    public int PointsPerUse { get; set; } = 1;

    /// <summary>Optional per-item cap override; if null/0, falls back to global cap.</summary>
    public int? MaxCapOverride { get; set; }
}
