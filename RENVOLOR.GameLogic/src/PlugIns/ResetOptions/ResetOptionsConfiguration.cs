/*
 * Settings that ResetEngine reads for pricing, limits and storage. TimeZone and DayStartHour build
 * the engine's clock for day and month keys. Tiers are matched by reset count, and the engine
 * clamps several values again, such as LogKept to at least 10.
 */
namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

using System.ComponentModel.DataAnnotations;

/// <summary>
/// Settings of the reset and relife options.
/// </summary>
public class ResetOptionsConfiguration
{
    /// <summary>Time zone for the day/month boundaries (IANA name, e.g. Australia/Sydney).</summary>
    public string TimeZone { get; set; } = "Australia/Sydney";
    [Range(0, 23)]
    public int DayStartHour
    {
        get; set;
    }
    /// <summary>The costed tiers by reset count.</summary>
    public List<ResetTier> Tiers { get; set; } = DefaultTiers();

    /// <summary>
    /// A new list is built on each call, so configurations don't share tier objects; only the last
    /// default tier charges coins.
    /// </summary>
    public static List<ResetTier> DefaultTiers() =>
    [
        new()
        {
            FromResets = 0, ToResets = 49, RequiredLevel = 350, LevelAfterReset = 1, Zen = 5_000_000, Points = 500, DailyLimit = 20
        },
        new()
        {
            FromResets = 50, ToResets = 99, RequiredLevel = 380, LevelAfterReset = 1, Zen = 10_000_000, Points = 600, DailyLimit = 10
        },
        new()
        {
            FromResets = 100, ToResets = -1, RequiredLevel = 400, LevelAfterReset = 1, Zen = 20_000_000, Coins = 10, Points = 700, DailyLimit = 5
        }
    ];

    /// <summary>
    /// A value of 0 leaves resets uncapped, since the engine checks the cap only when it is above
    /// 0.
    /// </summary>
    [Range(0, 100000)]
    public int MaximumResets { get; set; }

    public bool LogOut
    {
        get; set;
    }

    public bool MoveHome { get; set; } = true;
    public ResetVipOptions Vip { get; set; } = new();
    public RelifeOptions Relife { get; set; } = new();
    public DelegatedResetOptions Delegated { get; set; } = new();
    public WebsiteResetOptions Website { get; set; } = new();

    [Range(5, 500)]
    public int RankingSize { get; set; } = 50;

    [Range(10, 100000)]
    public int LogKept { get; set; } = 5000;

    /// <summary>Path of the store file.</summary>
    public string FileName { get; set; } = "../save/resets.json";
}
