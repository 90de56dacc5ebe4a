using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>The reset plan of one character: what the reset looks like and what it costs.</summary>
public sealed class ResetPlan
{
    /// <summary>The outcome of the check; <see cref="ResetResult.Ok"/> when the reset can be done.</summary>
    public ResetResult Result { get; set; }

    /// <summary>
    /// Chooses the Relife or Reset reason in the coin history.
    /// </summary>
    public bool IsRelife { get; set; }
    public bool Vip { get; set; }
    public int RequiredLevel { get; set; }
    public int ResetsAfter { get; set; }
    public int RelifesAfter { get; set; }
    /// <summary>
    /// Kept as a long, but payment refuses anything above int.MaxValue.
    /// </summary>
    public long Zen { get; set; }
    public List<ResetCoinCost> Coins { get; set; } = new();
    public List<ResetItemCost> Items { get; set; } = new();
    public ResetItemCost MissingItem { get; set; }
    public ResetPointsMode PointsMode { get; set; }
    public int Points { get; set; }
    /// <summary>
    /// Defaults to 1 for plans that don't set it.
    /// </summary>
    public int LevelAfter { get; set; } = 1;
    public bool ClearStats { get; set; }
    public int Today { get; set; }
    /// <summary>
    /// 0 means there is no daily limit to show.
    /// </summary>
    public int DailyLimit { get; set; }
    public int TodayDelegated { get; set; }
    public int DelegatedDailyLimit { get; set; }
    public int Maximum { get; set; }
    public int ResetsNeeded { get; set; }
}
