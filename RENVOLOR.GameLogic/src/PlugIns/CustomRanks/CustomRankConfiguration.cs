/*
 * Holds the plug-in switches, the state file name and the rank tier list that the engine filters
 * and orders. A new configuration starts with ten tiers whose priorities rise from 10 to 100 in
 * steps of 10, so when several unlock, the later tiers in this list win the automatic pick. Any
 * tier minimum left at zero is ignored by the engine.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>Custom tier titles.</summary>
public sealed class CustomRankConfiguration
{
    /// <summary>Whether the plug-in is enabled.</summary>
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; } = true;

    /// <summary>Whether the title is shown by the nameplate.</summary>
    [Display(Name = "Show by Nameplate")]
    public bool ShowByNameplate { get; set; } = true;

    /// <summary>Whether the title is shown in chat.</summary>
    [Display(Name = "Show in Chat")]
    public bool ShowInChat { get; set; } = true;

    /// <summary>JSON state file name.</summary>
    [Display(Name = "State File")]
    public string FileName { get; set; } = "custom-ranks-state.json";

    /// <summary>
    /// The rank tiers.
    /// </summary>
    [Display(Name = "Rank Tiers")]
    public List<CustomRankTierConfig> Tiers { get; set; } = CreateDefaultTiers();

    /// <summary>
    /// Builds a new list on every call, so each configuration instance owns its own tiers and
    /// editing one instance does not change another.
    /// </summary>
    public static List<CustomRankTierConfig> CreateDefaultTiers()
    {
        const int n = 10;
        var list = new List<CustomRankTierConfig>(n);
        // SetCount raises Count to n without adding elements, so every slot starts out null.
        // AsSpan writes straight into the backing array, so each index from 0 to 9 must be
        // assigned below before the list is returned.
        System.Runtime.InteropServices.CollectionsMarshal.SetCount(list, n);
        var tiers = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(list);
        // Only MinLevel is set here, so any level of 150 or more unlocks this tier whatever the
        // resets, VIP level or arena rating.
        tiers[0] = new CustomRankTierConfig {
            Id = "novice", Enabled = true, Priority = 10, TitleEn = "[Explorer]", TitleVi = "[Tân Thủ]", ColorHex = "#93c5fd",
            MinLevel = 150
        };
        tiers[1] = new CustomRankTierConfig {
            Id = "veteran", Enabled = true, Priority = 20, TitleEn = "[Veteran]", TitleVi = "[Chiến Binh]", ColorHex = "#86efac",
            MinLevel = 350, MinResets = 1
        };
        tiers[2] = new CustomRankTierConfig {
            Id = "achiever", Enabled = true, Priority = 30, TitleEn = "[Achiever]", TitleVi = "[Kỳ Tích]", ColorHex = "#c4b5fd",
            MinMissionsClaimed = 10
        };
        tiers[3] = new CustomRankTierConfig {
            Id = "vip", Enabled = true, Priority = 40, TitleEn = "[VIP]", TitleVi = "[VIP]", ColorHex = "#fcd34d",
            MinVipLevel = 1
        };
        tiers[4] = new CustomRankTierConfig {
            Id = "legend", Enabled = true, Priority = 50, TitleEn = "[Legend]", TitleVi = "[Huyền Thoại]", ColorHex = "#fb7185",
            MinResets = 10
        };
        // A minimum of 1 means a rating of 0 fails, because the engine checks 0 < 1. For example,
        // a rating of 1300 passes bronze (1), silver (1100) and gold (1250) but not platinum
        // (1400). The automatic pick is then gold, at priority 80.
        tiers[5] = new CustomRankTierConfig {
            Id = "arena-bronze", Enabled = true, Priority = 60, TitleEn = "[Arena Bronze]", TitleVi = "[Đấu trường Đồng]", ColorHex = "#cd7f32",
            MinArenaRating = 1
        };
        tiers[6] = new CustomRankTierConfig {
            Id = "arena-silver", Enabled = true, Priority = 70, TitleEn = "[Arena Silver]", TitleVi = "[Đấu trường Bạc]", ColorHex = "#c0c0c0",
            MinArenaRating = 1100
        };
        tiers[7] = new CustomRankTierConfig {
            Id = "arena-gold", Enabled = true, Priority = 80, TitleEn = "[Arena Gold]", TitleVi = "[Đấu trường Vàng]", ColorHex = "#ffd700",
            MinArenaRating = 1250
        };
        tiers[8] = new CustomRankTierConfig {
            Id = "arena-platinum", Enabled = true, Priority = 90, TitleEn = "[Arena Platinum]", TitleVi = "[Đấu trường Bạch kim]", ColorHex = "#9fe2e8",
            MinArenaRating = 1400
        };
        tiers[9] = new CustomRankTierConfig {
            Id = "arena-diamond", Enabled = true, Priority = 100, TitleEn = "[Arena Diamond]", TitleVi = "[Đấu trường Kim cương]", ColorHex = "#7dd3fc",
            MinArenaRating = 1600
        };
        return list;
    }
}
