using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The logic behind one <see cref="WebsiteTheme"/>: its colours, its corner radius and the CSS variables they become.
/// The portal's pages only use the variables, so adding a theme means adding one record here.
/// </summary>
public sealed record WebsiteThemePalette(
    WebsiteTheme Theme,
    string Background,
    string Panel,
    string Accent,
    string Text,
    string Muted,
    string Line,
    string Radius,
    string DescriptionEn,
    string DescriptionVi)
{
    /// <summary>Every theme, in the order of the <see cref="WebsiteTheme"/> values.</summary>
    public static IReadOnlyList<WebsiteThemePalette> All { get; } =
        [
            new(WebsiteTheme.Classic, "#10120f", "#191c17", "#d9b773", "#ece9dd", "#9b9f92", "#35392d", "4px",
                "Dark, with gold titles. The original look.", "Tối, tiêu đề vàng. Giao diện gốc."),
            new(WebsiteTheme.Azure, "#091626", "#10253b", "#7bd8fa", "#edf6ff", "#afc5db", "#345570", "18px 4px",
                "Deep blue with ice-blue accents and rounded panels.", "Xanh đậm, điểm xanh băng và khung bo tròn."),
            new(WebsiteTheme.Ember, "#21100d", "#321b16", "#ffb17a", "#fff0e6", "#d4b0a2", "#754439", "3px",
                "Dark red with warm orange accents and big titles.", "Đỏ sẫm, điểm cam ấm và tiêu đề lớn."),
            new(WebsiteTheme.Jade, "#081d18", "#103329", "#d6c48b", "#e9fff2", "#a9ccbb", "#356650", "30px 4px",
                "Dark green with soft gold, centred and very rounded.", "Xanh lục đậm, vàng nhạt, căn giữa và bo tròn nhiều."),
            new(WebsiteTheme.Violet, "#170f27", "#291c40", "#d8b0ff", "#f7efff", "#c8b5de", "#644880", "3px 22px",
                "Night purple with lilac accents.", "Tím đêm với điểm tím nhạt."),
            new(WebsiteTheme.Parchment, "#f3ebd8", "#fff8e9", "#795015", "#302819", "#655844", "#b8a782", "2px",
                "Light, like old paper, with brown ink. The only light theme.", "Sáng như giấy cổ, chữ nâu. Giao diện sáng duy nhất.")
        ];

    /// <summary>Lower-case name of the theme.</summary>
    public string Id => Theme.ToString().ToLowerInvariant();

    /// <summary>Display name of the theme.</summary>
    public string Name => Theme switch
    {
        WebsiteTheme.Azure => WebsiteThemeLabels.Azure,
        WebsiteTheme.Ember => WebsiteThemeLabels.Ember,
        WebsiteTheme.Jade => WebsiteThemeLabels.Jade,
        WebsiteTheme.Violet => WebsiteThemeLabels.Violet,
        WebsiteTheme.Parchment => WebsiteThemeLabels.Parchment,
        _ => WebsiteThemeLabels.Classic
    };
    /// <summary>Description of the theme in the language of the site's UI.</summary>
    public string Description =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? DescriptionVi
            : DescriptionEn;

    /// <summary>The CSS variables for the theme, ready for a <c>style</c> attribute.</summary>
    public string Style => $"--wa-bg:{Background};--wa-panel:{Panel};--wa-accent:{Accent};--wa-text:{Text};--wa-muted:{Muted};--wa-line:{Line};--wa-radius:{Radius}";
}
