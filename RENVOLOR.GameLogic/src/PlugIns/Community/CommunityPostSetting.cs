/*
 * Per-post settings for community posts, with English and Vietnamese text.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Community;

public class CommunityPostSetting
{
    public bool Enabled { get; set; } = true;

    public bool ToDiscord { get; set; } = true;

    public bool ToWebsite { get; set; } = true;
    
    /// <summary>
    /// Validation limits each text to 300 characters.
    /// </summary>
    [StringLength(300)]
    public string TextEn { get; set; } = string.Empty;
    
    [StringLength(300)]
    public string TextVi { get; set; } = string.Empty;
}
