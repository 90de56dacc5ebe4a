using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;

/// <summary>
/// Which auto-play extras the client may use, and for whom. Disabled by default; each feature
/// is off until given a mode.
/// </summary>
public sealed class UltimateAutoPlayConfiguration
{
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; }

    [Display(Name = "Sparkle guide")]
    public UltimateFeatureMode SparkleGuide { get; set; }

    [Display(Name = "Town extras")]
    public UltimateFeatureMode ExtrasTown { get; set; }

    [Display(Name = "Mana and SD potions")]
    public UltimateFeatureMode ManaSdPotions { get; set; }

    [Display(Name = "Jewel deposit")]
    public UltimateFeatureMode JewelDeposit { get; set; }

    [Display(Name = "Target priority")]
    public UltimateFeatureMode TargetPriority { get; set; }

    [Display(Name = "Patrol")]
    public UltimateFeatureMode Patrol { get; set; }

    [Display(Name = "Survival")]
    public UltimateFeatureMode Survival { get; set; }

    [Display(Name = "Boss focus")]
    public UltimateFeatureMode BossFocus { get; set; }

    [Display(Name = "Presets and stats")]
    public UltimateFeatureMode PresetsAndStats { get; set; }
}

/// <summary>
/// Who may use an auto-play feature. The numbers are sent to the client, so add new modes at the
/// end.
/// </summary>
public enum UltimateFeatureMode
{
    /// <summary>Nobody.</summary>
    Off,

    /// <summary>Everyone.</summary>
    Free,

    /// <summary>VIP level 1 and up.</summary>
    VipOnly,

    /// <summary>VIP level 2 and up.</summary>
    HigherVipOnly,
}
