using System.ComponentModel.DataAnnotations;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// One message of the <see cref="ServerAnnouncementsPlugIn"/>, in English and Vietnamese.
/// </summary>
public class ServerAnnouncement
{
    /// <summary>
    /// Gets or sets the English text.
    /// </summary>
    [Display(Name = "English text")]
    public string TextEn { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Vietnamese text, shown to players whose language is Vietnamese.
    /// </summary>
    [Display(Name = "Vietnamese text")]
    public string TextVi { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets how the message is shown.
    /// </summary>
    [Display(Name = "Shown as")]
    public MessageType Type { get; set; } = MessageType.GoldenCenter;
}
