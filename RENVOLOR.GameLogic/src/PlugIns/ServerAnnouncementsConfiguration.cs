using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The configuration of the <see cref="ServerAnnouncementsPlugIn"/>.
/// </summary>
public class ServerAnnouncementsConfiguration
{
    /// <summary>
    /// The shortest interval between two messages.
    /// </summary>
    public static readonly TimeSpan MinimumInterval = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Gets or sets the time between two messages; anything below <see cref="MinimumInterval"/> counts as it.
    /// </summary>
    [Display(Name = "Interval", Description = "The time between two messages, at least 10 seconds.")]
    public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Gets or sets the messages, shown in this order and then from the first again.
    /// </summary>
    [Display(Name = "Messages")]
    public List<ServerAnnouncement> Messages { get; set; } = [];
}
