using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// One custom-title level with its display settings and unlock requirements.
/// </summary>
public sealed class CustomRankTierConfig
{
    /// <summary>
    /// Unique tier identifier (e.g. "hero-slayer").
    /// </summary>
    [Display(Name = "Tier Id")]
    public string Id { get; set; } = string.Empty;

    /// <summary>Whether this tier participates in resolution.</summary>
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; } = true;

    /// <summary>Higher value wins when several tiers are unlocked at once. Defaults to 10.</summary>
    [Display(Name = "Priority")]
    public int Priority { get; set; } = 10;

    /// <summary>Title shown to the player in English (e.g. "Survived").</summary>
    [Display(Name = "Title (EN)")]
    public string TitleEn { get; set; } = string.Empty;

    /// <summary>Title shown to the player in Vietnamese (e.g. "Sinh Tồn").</summary>
    [Display(Name = "Title (VI)")]
    public string TitleVi { get; set; } = string.Empty;

    /// <summary>Display color as #RRGGBB.</summary>
    [Display(Name = "Color (Hex)")]
    public string ColorHex { get; set; } = "#ffd166";

    /// <summary>Minimum character level.</summary>
    [Display(Name = "Min Level")]
    public int MinLevel { get; set; }

    /// <summary>Minimum Master Level.</summary>
    [Display(Name = "Min Master Level")]
    public int MinMasterLevel { get; set; }

    /// <summary>Minimum reset count.</summary>
    [Display(Name = "Min Resets")]
    public int MinResets { get; set; }

    /// <summary>Minimum VIP level.</summary>
    [Display(Name = "Min VIP Level")]
    public int MinVipLevel { get; set; }

    /// <summary>Minimum number of Mission Achievements.</summary>
    [Display(Name = "Min Achievements")]
    public int MinMissionsClaimed { get; set; }

    /// <summary>Minimum arena rating.</summary>
    [Display(Name = "Min Arena Rating")]
    public int MinArenaRating { get; set; }

    /// <summary>
    /// Optional Mission Achievement key that must also be granted.
    /// </summary>
    [Display(Name = "Required Achievement Key")]
    public string RequiredAchievementKey { get; set; } = string.Empty;
}
