using RENVOLOR.DataModel;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>
/// Custom configuration of the plug-in. The defaults have empty rule lists, so enabling it alone
/// grants nothing.
/// </summary>
public sealed class TalismanConfiguration
{
    /// <summary>
    /// Global cap for extra level-up points earned from stat consumables, recorded in a file-backed store.
    /// </summary>
    public int GlobalStatPointsCap { get; set; } = 1000;

    /// <summary>
    /// Optional override for the state JSON path (e.g. `state/mu_main.json`).
    /// If omitted or null, the default state store is used.
    /// </summary>
    public string? FileName { get; set; }

    /// <summary>
    /// Entries are evaluated one by one. Two entries for the same item both apply.
    /// </summary>
    public List<TalismanDefinitionConfig> Talismans { get; set; } = new();

    /// <summary>
    /// Only the first entry matching an item's group and number is used.
    /// </summary>
    public List<StatConsumableDefinitionConfig> StatConsumables { get; set; } = new();
}

public sealed class TalismanDefinitionConfig
{
    /// <summary>Item group byte used for matching.</summary>
    public byte ItemGroup { get; set; } = 13;

    /// <summary>Item number within that group to count in the main bag.</summary>
    public short ItemNumber { get; set; }

    public string NameEn { get; set; } = string.Empty;

    public string NameVi { get; set; } = string.Empty;

    /// <summary>
    /// When true, each matching item adds one copy, up to MaxStacks. Otherwise the rule counts
    /// once.
    /// </summary>
    public bool StackCopies { get; set; }

    /// <summary>
    /// Clamped to 1..64 when evaluated, and only read when StackCopies is true.
    /// </summary>
    public int MaxStacks { get; set; } = 1;

    /// <summary>If set, only items with at least this <c>Item.Level</c> count (e.g. Figurine of Tolerance +3).</summary>
    public short? MinItemLevel { get; set; }

    /// <summary>
    /// Percent values, so 10 means 10%. Negative values count as zero.
    /// </summary>
    public float BonusExpPercent { get; set; }

    public float BonusZenPercent { get; set; }

    public int BonusDamage { get; set; }

    public int BonusDefense { get; set; }

    public int BonusMaxHp { get; set; }

    public int BonusAttackSpeed { get; set; }

    public float CriticalChancePercent { get; set; }

    /// <summary>If set, this magic effect (which must exist in the game configuration) is applied while the bag bonus is active.</summary>
    public short? GrantedMagicEffectNumber { get; set; }
}
