using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// Configuration of the <see cref="GoblinPointsForPlayTimePlugIn"/>.
/// </summary>
public class GoblinPointsForPlayTimeConfiguration
{
    /// <summary>Gets or sets the play time after which the points are given.</summary>
    [Display(Name = "Interval", Description = "The play time after which a character gets the points.")]
    public TimeSpan Interval { get; set; } = TimeSpan.FromHours(1);

    /// <summary>Gets or sets the points given per interval.</summary>
    [Display(Name = "Points", Description = "The Goblin Points given per interval.")]
    [Range(1, 100000)]
    public int Points { get; set; } = 1;

    /// <summary>Gets or sets the level a character needs at least.</summary>
    [Display(Name = "Minimum level", Description = "The level a character needs to get the points.")]
    [Range(1, 1000)]
    public int MinimumLevel { get; set; } = 1;
}
