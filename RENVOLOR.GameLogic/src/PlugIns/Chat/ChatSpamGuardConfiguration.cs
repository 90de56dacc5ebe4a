/*
 * Spam-guard settings kept in whole seconds and defaulting to ChatSpamLimits.Default. ToLimits
 * turns them into the ChatSpamLimits value the guard consumes.
 */
using RENVOLOR.GameLogic.Properties;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

public class ChatSpamGuardConfiguration
{
    /// <summary>
    /// 0 turns off the repeat check; the default allows 3 identical lines.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.ChatSpamGuardConfiguration_MaximumRepeats_Name), Description = nameof(PlugInResources.ChatSpamGuardConfiguration_MaximumRepeats_Description))]
    [Range(0, 100)]
    public int MaximumRepeats { get; set; } = ChatSpamLimits.Default.MaximumRepeats;

    /// <summary>
    /// Seconds over which identical lines are counted; the 10-second default window gives 10.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.ChatSpamGuardConfiguration_RepeatSeconds_Name))]
    [Range(1, 3600)]
    public int RepeatSeconds { get; set; } = (int)ChatSpamLimits.Default.RepeatWindow.TotalSeconds;

    /// <summary>
    /// 0 turns off the line-rate check; otherwise it sets how many lines are allowed per
    /// LineSeconds, by default 8 in 5 seconds.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.ChatSpamGuardConfiguration_MaximumLines_Name), Description = nameof(PlugInResources.ChatSpamGuardConfiguration_MaximumLines_Description))]
    [Range(0, 100)]
    public int MaximumLines { get; set; } = ChatSpamLimits.Default.MaximumLines;

    /// <summary>
    /// Range is only validation metadata, so ToLimits still raises any value below 1 to one second.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.ChatSpamGuardConfiguration_LineSeconds_Name))]
    [Range(1, 3600)]
    public int LineSeconds { get; set; } = (int)ChatSpamLimits.Default.LineWindow.TotalSeconds;

    // Convert into the immutable limits the guard consumes. 0 counts disable a dimension; zero windows are
    // clamped to a second so the guard never sees an inverted range.
    public ChatSpamLimits ToLimits() => new(
        MaximumRepeats,
        TimeSpan.FromSeconds(Math.Max(1, RepeatSeconds)),
        MaximumLines,
        TimeSpan.FromSeconds(Math.Max(1, LineSeconds)));
}
