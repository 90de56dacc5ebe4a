namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The captions of the website themes and of the theme setting, read through
/// <c>[Display(ResourceType = typeof(WebsiteThemeLabels))]</c>.
/// </summary>
public static class WebsiteThemeLabels
{
    public static string Caption => "Website theme";
    public static string GlobalDescription => "The color theme of the public website, for every page.";
    public static string Classic => "Classic";
    public static string Azure => "Azure";
    public static string Ember => "Ember";
    public static string Jade => "Jade";
    public static string Violet => "Violet";
    public static string Parchment => "Parchment";
}
