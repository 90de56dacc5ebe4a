using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>An event declared in the data folder. The admin page writes these — the plug-in only reads.</summary>
public class CommunityEventDefinition
{
    /// <summary>Stable key.</summary>
    [Required, StringLength(40, MinimumLength = 1), RegularExpression("^[A-Za-z0-9_-]+$")]
    public string Id { get; set; } = string.Empty;

    /// <summary>False keeps the definition on disk but off the page — how an event is retired without deleting its history.</summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Each text has an En and a Vi copy, up to 120 characters for titles and 600 for descriptions.
    /// None is Required, so any can be empty.
    /// </summary>
    [StringLength(120)] public string TitleEn { get; set; } = string.Empty;
    [StringLength(120)] public string TitleVi { get; set; } = string.Empty;
    [StringLength(600)] public string DescriptionEn { get; set; } = string.Empty;
    [StringLength(600)] public string DescriptionVi { get; set; } = string.Empty;

    /// <summary><c>yyyy-MM-dd HH:mm</c> in UTC; empty means no start.</summary>
    [StringLength(20)] public string Start { get; set; } = string.Empty;
    /// <summary>
    /// Same yyyy-MM-dd HH:mm UTC text as Start. The attribute checks only the length of 20
    /// characters, so a badly formed date is not rejected here.
    /// </summary>
    [StringLength(20)] public string End { get; set; } = string.Empty;

    /// <summary>The shared code players type; empty means the event takes none.</summary>
    [StringLength(40)] public string Code { get; set; } = string.Empty;

    /// <summary>Logins of winners the admin records by hand; the plug-in never guesses them.</summary>
    public ICollection<string> Winners { get; set; } = new List<string>();

    /// <summary>The flat coin grant.</summary>
    public MissionReward Reward { get; set; } = new() { Coins = 20 };

    /// <summary>Whether the event is shown on the website; on by default.</summary>
    public bool ShowOnWebsite { get; set; } = true;
}
