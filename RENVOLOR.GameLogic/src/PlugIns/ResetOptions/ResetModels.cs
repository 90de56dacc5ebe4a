using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>One configurable reset tier, matched against the character's rounded reset count.</summary>
public class ResetTier
{
    /// <summary>First reset count (inclusive) this tier applies to.</summary>
    [Range(0, 100000)]
    public int FromResets { get; set; } = 0;

    /// <summary>Last reset count (inclusive) this tier applies to; negative means unbounded.</summary>
    [Range(-1, 100000)]
    public int ToResets { get; set; } = -1;

    /// <summary>Minimum character level required to perform a reset at this tier.</summary>
    [Range(1, 2000)]
    public int RequiredLevel { get; set; } = 400;

    /// <summary>Character level assigned once the reset completes.</summary>
    [Range(1, 2000)]
    public int LevelAfterReset { get; set; } = 1;

    /// <summary>Flat Zen cost per reset. Use <see cref="ZenTimesResetNumber"/> for incremental ladders.</summary>
    [Range(0, 2_000_000_000)]
    public int Zen { get; set; } = 0;

    /// <summary>When true, Zen cost is multiplied by the rounded reset count so each successive reset costs more.</summary>
    public bool ZenTimesResetNumber { get; set; } = false;

    /// <summary>Cash-shop reset coins awarded per reset (0 disables).</summary>
    [Range(0, 1_000_000)]
    public int Coins { get; set; } = 0;

    /// <summary>Stat points awarded per reset.</summary>
    [Range(0, 100000)]
    public int Points { get; set; } = 500;

    /// <summary>How the stat points of a reset are calculated.</summary>
    public ResetPointsMode PointsMode { get; set; }

    /// <summary>Cash-shop currency the reset coins are paid in (WCC / WCP / GoblinPoints).</summary>
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.CCoin;

    /// <summary>Fixed item costs consumed on reset. Empty list disables this gate.</summary>
    public List<ResetItemCost> Items { get; set; } = new();

    /// <summary>When true every primary stat (Strength/Dexterity/Vitality/Energy) is wiped.</summary>
    public bool ClearStats { get; set; } = true;

    /// <summary>Optional daily use cap per account for this tier (0 = unlimited).</summary>
    [Range(0, 1000)]
    public int DailyLimit { get; set; } = 0;

    /// <summary>True when the character's rounded reset count falls inside this tier's inclusive range.</summary>
    public bool Covers(int resets) => resets >= FromResets && (ToResets < 0 || resets <= ToResets);
}

/// <summary>Website VIP perks that discount the configured <see cref="ResetTier"/> for flagged accounts.</summary>
public class ResetVipOptions
{
    /// <summary>Master switch for the VIP perks described below.</summary>
    public bool Enabled { get; set; } = true;

    /// <summary>Minimum website VIP level required to receive the discounted perks (1-based).</summary>
    [Range(1, 100)]
    public int MinimumVipLevel { get; set; } = 1;

    /// <summary>Flat level discount applied to <see cref="ResetTier.RequiredLevel"/> for VIP members.</summary>
    [Range(0, 1000)]
    public int LevelReduction { get; set; } = 20;

    /// <summary>Percentage discount applied to <see cref="ResetTier.Zen"/> (0-100).</summary>
    [Range(0, 100)]
    public int ZenDiscountPercent { get; set; } = 20;

    /// <summary>Percentage discount applied to <see cref="ResetTier.Coins"/> (0-100).</summary>
    [Range(0, 100)]
    public int CoinsDiscountPercent { get; set; } = 20;

    /// <summary>Extra daily reset allowance granted by VIP (added to <see cref="ResetTier.DailyLimit"/>; 0 keeps the base cap).</summary>
    [Range(0, 1000)]
    public int ExtraDailyResets { get; set; } = 2;

    /// <summary>Extra stat points percentage granted per reset.</summary>
    [Range(0, 1000)]
    public int ExtraPointsPercent { get; set; }

    /// <summary>Whether VIP perks apply to relife transactions or only to regular resets.</summary>
    public bool AppliesToRelife { get; set; } = true;
}

/// <summary>Configuration for the website reset page (separate from the strategy-driven <c>/resetstats</c>).</summary>
public class WebsiteResetOptions
{
    /// <summary>When false the reset page returns Closed-by-admin instead of allowing resets.</summary>
    public bool AllowReset { get; set; } = true;

    /// <summary>Whether the relife (prestige) button is enabled on the reset page.</summary>
    public bool AllowRelife { get; set; } = true;

    /// <summary>Whether the character-point add form is enabled on the reset page.</summary>
    public bool AllowAddStats { get; set; } = true;

    /// <summary>Whether the clear-stats button is enabled on the reset page.</summary>
    public bool AllowClearStats { get; set; } = true;

    /// <summary>Zen cost for clearing character stats.</summary>
    [Range(0, 2_000_000_000)]
    public int ClearStatsZen { get; set; } = 1_000_000;

    /// <summary>Cash-shop currency consumed by clear-stats (in addition to Zen).</summary>
    [Range(0, 1_000_000)]
    public int ClearStatsCoins { get; set; } = 0;

    /// <summary>Cash-shop currency type charged by clear-stats.</summary>
    public CashShopCoinType ClearStatsCoinType { get; set; } = CashShopCoinType.CCoin;

    /// <summary>Whether the clear-master-skills button is enabled on the reset page.</summary>
    public bool AllowClearMasterSkills { get; set; } = true;

    /// <summary>Zen cost for clearing master skills.</summary>
    [Range(0, 2_000_000_000)]
    public int ClearMasterSkillsZen { get; set; } = 5_000_000;

    /// <summary>Cash-shop currency consumed by clear-master-skills.</summary>
    [Range(0, 1_000_000)]
    public int ClearMasterSkillsCoins { get; set; } = 0;

    /// <summary>Cash-shop currency type charged by clear-master-skills.</summary>
    public CashShopCoinType ClearMasterSkillsCoinType { get; set; } = CashShopCoinType.CCoin;

    /// <summary>Whether the switch-account button forwards to the configured connect server.</summary>
    public bool AllowDelegatedSwitch { get; set; } = true;
}
