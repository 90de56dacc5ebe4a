/*
 * Reads localized label text from an embedded resource set and builds a WebsiteBrand record from a
 * GameNameConfiguration. The record is filtered field by field: the logo URL, the four colours,
 * the short description and the two links each pass through one private filter. A filter returns
 * null instead of throwing when its input fails a check. Callers therefore get either a checked
 * value or null for each field. The record's positional constructor stays public, so these filters
 * apply only to records built through FromConfiguration.
 */
namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Returns display names in the current UI culture's language.
/// </summary>
public static class WebsiteBrandLabels
{
    /// <summary>
    /// Created once and shared by every label property. Each property calls GetString again with
    /// the current UI culture, so a culture change between two reads is picked up.
    /// </summary>
    private static readonly global::System.Resources.ResourceManager Resources =
        new("RENVOLOR.GameLogic.Properties.WebsiteBrand", typeof(WebsiteBrandLabels).Assembly);

    /// <summary>
    /// When GetString yields null for a key, the property falls back to the key name itself:
    /// Caption returns "Caption". This fallback applies to every property below.
    /// </summary>
    public static string Caption => Resources.GetString(nameof(Caption), System.Globalization.CultureInfo.CurrentUICulture) ?? "Caption";
    public static string Description => Resources.GetString(nameof(Description), System.Globalization.CultureInfo.CurrentUICulture) ?? "Description";
    public static string LogoCaption => Resources.GetString(nameof(LogoCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "LogoCaption";
    public static string LogoDescription => Resources.GetString(nameof(LogoDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "LogoDescription";
    public static string AccentCaption => Resources.GetString(nameof(AccentCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "AccentCaption";
    public static string AccentDescription => Resources.GetString(nameof(AccentDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "AccentDescription";
    public static string BackgroundCaption => Resources.GetString(nameof(BackgroundCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "BackgroundCaption";
    public static string BackgroundDescription => Resources.GetString(nameof(BackgroundDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "BackgroundDescription";
    public static string PanelCaption => Resources.GetString(nameof(PanelCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "PanelCaption";
    public static string PanelDescription => Resources.GetString(nameof(PanelDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "PanelDescription";
    public static string TextCaption => Resources.GetString(nameof(TextCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "TextCaption";
    public static string TextDescription => Resources.GetString(nameof(TextDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "TextDescription";
    public static string ColorValidation => Resources.GetString(nameof(ColorValidation), System.Globalization.CultureInfo.CurrentUICulture) ?? "ColorValidation";
    public static string LogoLengthValidation => Resources.GetString(nameof(LogoLengthValidation), System.Globalization.CultureInfo.CurrentUICulture) ?? "LogoLengthValidation";
    public static string LogoFormatValidation => Resources.GetString(nameof(LogoFormatValidation), System.Globalization.CultureInfo.CurrentUICulture) ?? "LogoFormatValidation";
    public static string ShortDescriptionCaption => Resources.GetString(nameof(ShortDescriptionCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "ShortDescriptionCaption";
    public static string ShortDescriptionDescription => Resources.GetString(nameof(ShortDescriptionDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "ShortDescriptionDescription";
    public static string WebsiteLinkCaption => Resources.GetString(nameof(WebsiteLinkCaption), System.Globalization.CultureInfo.CurrentUICulture) ?? "WebsiteLinkCaption";
    public static string WebsiteLinkDescription => Resources.GetString(nameof(WebsiteLinkDescription), System.Globalization.CultureInfo.CurrentUICulture) ?? "WebsiteLinkDescription";
    public static string ShortDescriptionLengthValidation => Resources.GetString(nameof(ShortDescriptionLengthValidation), System.Globalization.CultureInfo.CurrentUICulture) ?? "ShortDescriptionLengthValidation";
    public static string WebsiteLinkFormatValidation => Resources.GetString(nameof(WebsiteLinkFormatValidation), System.Globalization.CultureInfo.CurrentUICulture) ?? "WebsiteLinkFormatValidation";
}

/// <summary>
/// Safe public branding sent with the already-public transport configuration.
/// This record deliberately contains no database settings, passwords, API keys,
/// owner data, or other private configuration.
/// </summary>
public sealed record WebsiteBrand(
    string LogoUrl,
    string AccentColor,
    string BackgroundColor,
    string PanelColor,
    string TextColor,
    string? ShortDescription = null,
    string? WebsiteLink = null,
    string? DiscordLink = null)
{
    /// <summary>
    /// Throws ArgumentNullException on a null configuration. The arguments are positional and must
    /// match the record's parameter order. All four colours are strings, so swapping two of them
    /// would still compile.
    /// </summary>
    public static WebsiteBrand FromConfiguration(GameNameConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration);
        return new WebsiteBrand(
            SafeLogo(configuration.LogoUrl),
            SafeColor(configuration.AccentColor),
            SafeColor(configuration.BackgroundColor),
            SafeColor(configuration.PanelColor),
            SafeColor(configuration.TextColor),
            SafeText(configuration.ShortDescription),
            SafeHttps(configuration.WebsiteLink),
            SafeHttps(configuration.DiscordLink));
    }

    private static string? SafeText(string? value)
    {
        // Null becomes empty. Every control character anywhere in the text is removed, not only at
        // the ends, and the result is then trimmed. For example, "  Hello\nWorld  " becomes
        // "HelloWorld".
        var text = new string((value ?? string.Empty).Where(c => !char.IsControl(c)).ToArray()).Trim();
        // Text that is empty after cleaning becomes null. Longer text is cut to its first 200
        // characters, and that cut happens after trimming.
        return text.Length == 0 ? null : text[..Math.Min(text.Length, 200)];
    }

    private static string? SafeHttps(string? value)
    {
        // Some browsers normalize backslash variants while others reject them.
        // These public links are simple https:// destinations, so reject the
        // entire backslash family before relying on Uri parsing guesses.
        if (string.IsNullOrWhiteSpace(value) || value.Length > 200 ||
            value.Any(char.IsWhiteSpace) || value.Contains('\\') ||
            !Uri.TryCreate(value, UriKind.Absolute, out var uri) ||
            uri.Scheme != Uri.UriSchemeHttps || !string.IsNullOrEmpty(uri.UserInfo))
        {
            // Every failed check collapses to the same null, so a caller cannot tell which rule
            // rejected the value.
            return null;
        }
        return uri.AbsoluteUri;
    }

    /// <summary>
    /// Requires exactly seven characters: '#' followed by six hex digits of either case. The value
    /// is returned unchanged, with its case kept. Short forms like "#abc" and eight-digit forms
    /// like "#aabbccdd" yield null.
    /// </summary>
    private static string? SafeColor(string? value) =>
        value is { Length: 7 } && value[0] == '#' && value.Skip(1).All(Uri.IsHexDigit)
            ? value
            : null;

    private static string? SafeLogo(string? value)
    {
        // Same blank, whitespace and backslash checks as for links, but a logo value may be up to
        // 500 characters long.
        if (string.IsNullOrWhiteSpace(value) || value.Length > 500 ||
            value.Any(char.IsWhiteSpace) || value.Contains('\\'))
            return null;
        // A value with a single leading slash, such as "/img/logo.png", is taken as a
        // site-relative path and returned as written, without URI parsing. A value starting with
        // "//" falls through instead, because browsers read it as a link to another host.
        if (value.StartsWith('/') && !value.StartsWith("//", StringComparison.Ordinal))
            return value;
        // Anything else must pass the same absolute https and no-user-info rules as the links.
        if (!Uri.TryCreate(value, UriKind.Absolute, out var uri) ||
            uri.Scheme != Uri.UriSchemeHttps || !string.IsNullOrEmpty(uri.UserInfo))
            return null;
        return uri.AbsoluteUri;
    }
}
