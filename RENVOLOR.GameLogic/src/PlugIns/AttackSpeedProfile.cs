/*
 * Holds one per-skill override for attack timing: the skill number it matches, which player speed
 * stat to read, and the base delay, per-point reduction and floor used by the interval formula.
 * The numeric properties' initializers match their DefaultValue attributes, so a fresh instance
 * and an editor reset agree.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns;

public class AttackSpeedProfile
{
    /// <summary>
    /// This choice replaces the damage-type rule, so a physical skill can be timed by MagicSpeed or
    /// the reverse.
    /// </summary>
    [DefaultValue(AttackSpeedSource.AttackSpeed)]
    [Display(Name = nameof(PlugInResources.AttackSpeedProfile_SpeedSource_Caption), Description = nameof(PlugInResources.AttackSpeedProfile_SpeedSource_Description), ResourceType = typeof(PlugInResources))]
    public AttackSpeedSource SpeedSource { get; set; }

    public override string ToString()
    {
        // At the default id of -1 the profile names no skill, so the display falls back to the
        // type name from object.ToString.
        if (SkillId < 0) return base.ToString();
        return $"Skill {SkillId} ({SpeedSource})";
    }

    /// <summary>The skill id profiles are declared against.</summary>
    [DefaultValue((short)-1)]
    [Display(Name = nameof(PlugInResources.AttackSpeedProfile_SkillId_Caption), ResourceType = typeof(PlugInResources))]
    public short SkillId { get; set; } = -1;

    /// <summary>The base delay at speed 0 before speed reduction.</summary>
    [DefaultValue(450d)]
    [Display(Name = nameof(PlugInResources.AttackSpeedProfile_BaseDelayMs_Caption), ResourceType = typeof(PlugInResources))]
    public double BaseDelayMs { get; set; } = 450d;

    /// <summary>The milliseconds subtracted from the base delay per point of speed.</summary>
    [DefaultValue(1.2d)]
    [Display(Name = nameof(PlugInResources.AttackSpeedProfile_ScalingFactor_Caption), ResourceType = typeof(PlugInResources))]
    public double ScalingFactor { get; set; } = 1.2d;

    /// <summary>The lowest acceptable interval.</summary>
    [DefaultValue(60d)]
    [Display(Name = nameof(PlugInResources.AttackSpeedProfile_MinimumIntervalMs_Caption), ResourceType = typeof(PlugInResources))]
    public double MinimumIntervalMs { get; set; } = 60d;
}
