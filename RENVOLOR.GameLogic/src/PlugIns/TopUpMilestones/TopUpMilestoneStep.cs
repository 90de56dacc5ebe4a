using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// One CUMULATIVE top-up milestone. The threshold is in VND.
/// </summary>
public sealed class TopUpMilestoneStep
{
    /// <summary>
    /// Matched case-insensitively against claimed step ids after the store loads, so "Vip1" and
    /// "vip1" count as the same step.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    /// <summary>
    /// Applies when the configuration omits the threshold.
    /// </summary>
    public long ThresholdVnd { get; set; } = 100_000;
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    public CashShopCoinType CoinType { get; set; }
    /// <summary>Cash Shop coins granted on claim.</summary>
    public int Coins { get; set; }
    /// <summary>Zen granted on claim.</summary>
    public int Zen { get; set; }
    /// <summary>Items granted on claim.</summary>
    public List<TopUpMilestoneItem> Items { get; set; } = new();
}
