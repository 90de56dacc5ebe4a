/*
 * Plain data shapes for the economy dashboard: per-account totals, detected anomalies, tunable
 * thresholds and the daily snapshot that gathers them. None of these classes hold logic, and every
 * string and list property starts non-null.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Economy;

public sealed class EconomyAccountTotals
{
    public string AccountLogin { get; set; } = string.Empty;

    public long Zen { get; set; }

    public long Coins { get; set; }

    public int Jewels { get; set; }

    public int ValuableItems { get; set; }
}

public sealed class EconomyAnomaly
{
    public string DateSydney { get; set; } = string.Empty;

    public string Scope { get; set; } = string.Empty;

    public string AccountLogin { get; set; } = string.Empty;

    public string Metric { get; set; } = string.Empty;

    public long PreviousValue { get; set; }

    public long NewValue { get; set; }

    public double PercentIncrease { get; set; }
}

public sealed class EconomyConfiguration
{
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The Range and StringLength bounds on this class only take effect where data-annotation
    /// validation is run on the object; values outside them are rejected there.
    /// </summary>
    [Range(5, 10000)]
    public int AnomalyJumpPercentThreshold { get; set; } = 50;

    [Range(1, 2000000000)]
    public long AnomalyMinZenDelta { get; set; } = 10_000_000;

    [Range(1, 1000000)]
    public int AnomalyMinJewelDelta { get; set; } = 25;

    [Range(1, 10000000)]
    public int AnomalyMinCoinDelta { get; set; } = 500;

    [Range(7, 3650)]
    public int RetentionDays { get; set; } = 180;

    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";
}

public sealed class EconomyDailySnapshot
{
    public string DateSydney { get; set; } = string.Empty;

    public DateTime CapturedAtUtc { get; set; }

    public int AccountCount { get; set; }

    public long TotalZen { get; set; }

    public long TotalCoins { get; set; }

    public int TotalJewels { get; set; }

    /// <summary>
    /// Nullable, unlike the other totals, so a snapshot can exist without a jewel statement.
    /// </summary>
    public EconomyJewelActivity? JewelActivity { get; set; }

    public int TotalValuableItems { get; set; }

    public int DropsPickedPerDay { get; set; }

    public int ChaosMixesPerDay { get; set; }

    public long NpcBuyZenSinkPerDay { get; set; }

    public long NpcSellZenDropPerDay { get; set; }

    public List<EconomyAccountTotals> TopHolders { get; set; } = [];

    public List<EconomyAccountTotals> AccountSamples { get; set; } = [];

    public List<EconomyAnomaly> Anomalies { get; set; } = [];
}

/// <summary>
/// A character that picked up jewels in the activity window, with the pieces he picked up.
/// </summary>
/// <param name="AccountKey">The login name of the character's account.</param>
/// <param name="Character">The name of the character.</param>
/// <param name="Pieces">The jewel pieces picked up.</param>
public sealed record EconomyJewelHunter(string AccountKey, string Character, long Pieces);
