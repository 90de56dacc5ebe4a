using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// One tier of the Mount Chain catalogue, bound from configuration with
/// <c>[Range]</c> validation.
/// </summary>
public sealed class MountTierDefinition
{
    /// <summary>
    /// Stable code of the tier.
    /// </summary>
    [StringLength(32)]
    public string Id { get; set; } = string.Empty;

    /// <summary>Item group of the tier's mount.</summary>
    [Range(0, 15)]
    public byte ItemGroup { get; set; } = 13;

    /// <summary>
    /// Item number of the tier's mount.
    /// </summary>
    [Range(0, 511)]
    public short ItemNumber { get; set; } = 2;

    /// <summary>
    /// The tier this one is crafted from. Empty means the tier is base-craftable.
    /// </summary>
    [StringLength(32)]
    public string PreviousTierId { get; set; } = string.Empty;

    /// <summary>Shards required to craft this tier.</summary>
    [Range(0, 10000)]
    public int ShardsRequired { get; set; } = 3;

    /// <summary>
    /// Number of previous-tier mounts required to craft this tier.
    /// </summary>
    [Range(0, 10)]
    public int PreviousMountsRequired { get; set; }

    /// <summary>Zen cost of crafting this tier.</summary>
    [Range(0, 2000000000)]
    public int ZenCost { get; set; } = 1_000_000;

    /// <summary>Shards granted on salvage.</summary>
    [Range(1, 500)]
    public int ShardsOnSalvage { get; set; } = 2;

    /// <summary>
    /// Bonus defense against monsters.
    /// </summary>
    [Range(0, 500)]
    public int PveDefenseBonus { get; set; } = 5;

    /// <summary>
    /// Bonus experience percent.
    /// </summary>
    [Range(0, 50)]
    public int BonusExpPercent { get; set; }

    /// <summary>Bonus Zen percent.</summary>
    [Range(0, 100)]
    public int BonusZenPercent { get; set; } = 5;

    /// <summary>
    /// Item level of the tier's mount.
    /// </summary>
    [Range(0, 15)]
    public byte ItemLevel { get; set; }

    /// <summary>
    /// Sent to the client as nameEn, escaped to ASCII by the writer. Validation caps it at 64
    /// characters, and it is empty by default.
    /// </summary>
    [StringLength(64)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(64)]
    public string NameVi { get; set; } = string.Empty;
}
