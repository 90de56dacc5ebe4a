using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// One combine rule: the ingredients it takes from the bag, its Zen cost and success rate, and the item it produces.
/// </summary>
public sealed class LeftoverRecipe
{
    [StringLength(32)]
    public string Id { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameVi { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;

    /// <summary>Success chance in percent.</summary>
    [Range(1, 100)]
    public int SuccessRatePercent { get; set; } = 100;

    /// <summary>Zen cost of one combine.</summary>
    [Range(0, 2000000000)]
    public int ZenCost { get; set; } = 1000000;

    /// <summary>
    /// Each ingredient is checked against the summed unlocked pieces in the bag that match it.
    /// </summary>
    public List<LeftoverIngredient> Inputs { get; set; } = new();

    [Range(0, 15)]
    public byte OutputGroup { get; set; }

    [Range(0, 511)]
    public short OutputNumber { get; set; }

    [Range(0, 15)]
    public byte OutputLevel { get; set; }

    /// <summary>
    /// 0 = always reachable. Otherwise the box level that both the admin cap and the season cap must reach before the recipe unlocks.
    /// </summary>
    [Range(0, 15)]
    public int RequiredStageBoxLevel { get; set; }
}

/// <summary>One ingredient of a combine recipe — group/number, level and how many pieces it takes.</summary>
public sealed class LeftoverIngredient
{
    [Range(0, 15)]
    public byte Group { get; set; }

    [Range(0, 511)]
    public short Number { get; set; }

    /// <summary>-1 = any level; 0-15 = that exact level.</summary>
    [Range(-1, 15)]
    public int ExactLevel { get; set; } = -1;

    /// <summary>
    /// Counts pieces, not stacks: one stack of durability 50 can cover a count of 50.
    /// </summary>
    [Range(1, 50)]
    public int Count { get; set; } = 1;

    [StringLength(64)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(64)]
    public string NameVi { get; set; } = string.Empty;
}

/// <summary>One exchange offer — a number of bag items (<see cref="InputLevel"/> -1 = any level, 0-15 = an exact level) traded for coins, Zen
/// and/or items.</summary>
public sealed class LeftoverExchangeOffer
{
    [StringLength(32)]
    public string Id { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameEn { get; set; } = string.Empty;

    [StringLength(80)]
    public string NameVi { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;

    [Range(0, 15)]
    public byte InputGroup { get; set; }

    [Range(0, 511)]
    public short InputNumber { get; set; }

    [Range(-1, 15)]
    public int InputLevel { get; set; } = -1;

    /// <summary>
    /// Compared against the summed pieces of matching unlocked bag items.
    /// </summary>
    [Range(1, 50)]
    public int InputCount { get; set; } = 5;

    /// <summary>0 = no coin reward.</summary>
    [Range(0, 100000)]
    public int RewardCoins { get; set; } = 50;

    /// <summary>The coin type credited by <see cref="RewardCoins"/>.</summary>
    public CashShopCoinType RewardCoinType { get; set; } = CashShopCoinType.KalimaCoins;

    /// <summary>0 = no Zen reward.</summary>
    [Range(0, 1000000000)]
    public int RewardZen { get; set; }

    [Range(0, 20)]
    public int RewardItemCount { get; set; }

    [Range(0, 15)]
    public byte RewardGroup { get; set; }

    [Range(0, 511)]
    public short RewardNumber { get; set; }

    [Range(0, 15)]
    public byte RewardLevel { get; set; }
}
