/*
 * Holds the settings for the lucky-number plug-in: the state file name, the draw time zone and
 * time, the number range, the pick limit per account, the entry cost, and the exact-match and
 * last-digit prizes. Data-annotation attributes bound the length of each string and the range of
 * each number.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

public sealed class LuckyNumberConfiguration
{
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    public bool AllowWebsite { get; set; } = true;

    [StringLength(64)]
    public string TimeZoneId { get; set; } = "Australia/Sydney";

    /// <summary>
    /// Five characters fit an HH:mm time such as the default 20:00. The attribute checks only the
    /// length, not the format.
    /// </summary>
    [StringLength(5)]
    public string DrawTime { get; set; } = "20:00";

    [Range(1, 9999)]
    public int MaxNumber { get; set; } = 99;

    /// <summary>
    /// Defaults to 0, so the default range is 0 to 99. No attribute here keeps MinNumber at or
    /// below MaxNumber.
    /// </summary>
    [Range(0, 9999)]
    public int MinNumber { get; set; }

    [Range(1, 20)]
    public int MaxPicksPerAccountPerDay { get; set; } = 1;

    [Range(0, 2_000_000_000)]
    public int EntryCostZen { get; set; }

    [Range(0, 1_000_000)]
    public int ExactMatchCoins { get; set; } = 100;

    /// <summary>
    /// Left unset, this takes the enum's default value, unlike LastDigitCoinType, which defaults to
    /// GoblinPoint.
    /// </summary>
    public CashShopCoinType ExactMatchCoinType { get; set; }

    [Range(0, 15)]
    public int ExactMatchJewelGroup { get; set; } = 14;

    [Range(0, 511)]
    public int ExactMatchJewelNumber { get; set; } = 13;

    /// <summary>How many exact-match jewels per win.</summary>
    [Range(0, 50)]
    public int ExactMatchJewelCount { get; set; } = 2;

    public bool EnableLastDigitPrize { get; set; } = true;

    [Range(0, 1_000_000)]
    public int LastDigitCoins { get; set; } = 15;

    public CashShopCoinType LastDigitCoinType { get; set; } = CashShopCoinType.GoblinPoint;

    [Range(0, 15)]
    public int LastDigitJewelGroup { get; set; } = 14;

    [Range(0, 511)]
    public int LastDigitJewelNumber { get; set; } = 14;

    /// <summary>
    /// Defaults to 0, while ExactMatchJewelCount defaults to 2.
    /// </summary>
    [Range(0, 50)]
    public int LastDigitJewelCount { get; set; }
}
