/*
 * Lists the color schemes a player can pick. Each member's Display attribute looks up its label by
 * name on WebsiteThemeLabels, so the shown text comes from that resource type, not from the member
 * name.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>Player's chosen color scheme (independent of the light/dark mode).</summary>
public enum WebsiteTheme
{
    [Display(Name = nameof(WebsiteThemeLabels.Classic), ResourceType = typeof(WebsiteThemeLabels))]
    Classic,
    [Display(Name = nameof(WebsiteThemeLabels.Azure), ResourceType = typeof(WebsiteThemeLabels))]
    Azure,
    [Display(Name = nameof(WebsiteThemeLabels.Ember), ResourceType = typeof(WebsiteThemeLabels))]
    Ember,
    [Display(Name = nameof(WebsiteThemeLabels.Jade), ResourceType = typeof(WebsiteThemeLabels))]
    Jade,
    [Display(Name = nameof(WebsiteThemeLabels.Violet), ResourceType = typeof(WebsiteThemeLabels))]
    Violet,
    /// <summary>
    /// The members have no explicit numbers, so inserting one before the end shifts the value of
    /// every theme after it.
    /// </summary>
    [Display(Name = nameof(WebsiteThemeLabels.Parchment), ResourceType = typeof(WebsiteThemeLabels))]
    Parchment
}
