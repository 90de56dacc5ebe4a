using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>The configuration of <see cref="OfflineWhisperPlugIn"/>.</summary>
public class OfflineWhisperConfiguration
{
    /// <summary>Maximum number of stored messages per recipient.</summary>
    [Display(ResourceType = typeof(PlugInResources),
        Name = nameof(PlugInResources.OfflineWhisperConfiguration_MaximumPerReceiver_Name),
        Description = nameof(PlugInResources.OfflineWhisperConfiguration_MaximumPerReceiver_Description))]
    [Range(1, 200)]
    public int MaximumPerReceiver { get; set; } = 20;

    /// <summary>Maximum message lifetime in days.</summary>
    [Display(ResourceType = typeof(PlugInResources),
        Name = nameof(PlugInResources.OfflineWhisperConfiguration_MaximumAgeDays_Name),
        Description = nameof(PlugInResources.OfflineWhisperConfiguration_MaximumAgeDays_Description))]
    [Range(1, 90)]
    public int MaximumAgeDays { get; set; } = 7;

    /// <summary>File used to persist messages.</summary>
    [Display(ResourceType = typeof(PlugInResources),
        Name = nameof(PlugInResources.OfflineWhisperConfiguration_FileName_Name),
        Description = nameof(PlugInResources.OfflineWhisperConfiguration_FileName_Description))]
    [StringLength(260)]
    public string? FileName { get; set; } = "../save/offline-whispers.json";
}
