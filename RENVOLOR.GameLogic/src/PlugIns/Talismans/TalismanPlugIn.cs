namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>
/// A stat-point consumable the admin configures: bag item (Group + Number), bilingual
/// name, points each use grants, an optional cap override for the target bucket, and the
/// target bucket — `levelUpPoints` or `masterPoints`.
/// </summary>
public sealed class StatConsumableDefinitionConfig
{
    public byte ItemGroup { get; set; } = 14;
    public short ItemNumber { get; set; }
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to 10 points each time the item is used.
    /// </summary>
    public int PointsPerUse { get; set; } = 10;

    /// <summary>
    /// Null = the bucket's standard cap. Non-null is the total cap of the target bucket this
    /// consumable may raise the character to.
    /// </summary>
    public int? MaxCapOverride { get; set; }

    /// <summary>`levelUpPoints` (default) or `masterPoints`.</summary>
    public string TargetBucket { get; set; } = "levelUpPoints";
}

/// <summary>
/// One consume decision against a character's state. <see cref="IsConfiguredConsumable"/>
/// separates "no kind here, try the next plug-in" from a definitive refusal.
/// </summary>
public readonly record struct StatConsumeDecision(bool IsConfiguredConsumable, bool Allowed, string DenialReason,
    int PointsGranted, int EffectiveCap, string TargetBucket, string DisplayNameEn, string DisplayNameVi);

/// <summary>
/// The combined bonuses of the active charms in a character's bag.
/// </summary>
public sealed record TalismanBagSummary(int ActiveCount, float BonusExpPercent, float BonusZenPercent,
    int BonusDamage, int BonusDefense, int BonusMaxHp, int BonusAttackSpeed, float CriticalChancePercent,
    IReadOnlyList<short> GrantedEffectNumbers)
{
    /// <summary>
    /// Only strictly positive bonuses count. Zero or negative values, ActiveCount and
    /// GrantedEffectNumbers never make this true.
    /// </summary>
    public bool HasAnyStatBonus =>
        BonusExpPercent > 0f || BonusZenPercent > 0f || BonusDamage > 0 || BonusDefense > 0
        || BonusMaxHp > 0 || BonusAttackSpeed > 0 || CriticalChancePercent > 0f;
}
