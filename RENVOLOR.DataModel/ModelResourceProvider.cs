using System.Globalization;
using System.Text;

namespace RENVOLOR.DataModel;

/// <summary>
/// Provides the captions and descriptions of the data model types, their properties and enum values.
/// The data model carries no resources, so captions are the names made readable
/// (e.g. "LoginName" becomes "Login Name") and descriptions are not available.
/// </summary>
public static class ModelResourceProvider
{
    /// <summary>Gets the caption of a type.</summary>
    public static string GetTypeCaption(Type type, CultureInfo? culture = null) => MakeReadable(type.Name);

    /// <summary>Gets the plural caption of a type, e.g. "Accounts" for <c>Account</c>.</summary>
    public static string GetPluralizedTypeCaption(Type type, CultureInfo? culture = null) => Pluralize(GetTypeCaption(type, culture));

    /// <summary>Gets the description of a type, or <c>null</c> if there is none.</summary>
    public static string? GetTypeDescription(Type type, CultureInfo? culture = null) => null;

    /// <summary>Gets the caption of a property of a type.</summary>
    public static string GetPropertyCaption(Type type, string propertyName, CultureInfo? culture = null) => MakeReadable(propertyName);

    /// <summary>Gets the description of a property of a type, or <c>null</c> if there is none.</summary>
    public static string? GetPropertyDescription(Type type, string propertyName, CultureInfo? culture = null) => null;

    /// <summary>Gets the caption of an enum value.</summary>
    public static string GetEnumCaption<TEnum>(TEnum value, CultureInfo? culture = null)
        where TEnum : struct, Enum
        => MakeReadable(value.ToString());

    private static string MakeReadable(string name)
    {
        var tick = name.IndexOf('`');
        if (tick > 0)
        {
            name = name[..tick];
        }

        var builder = new StringBuilder(name.Length + 8);
        for (var i = 0; i < name.Length; i++)
        {
            var c = name[i];
            if (c == '_')
            {
                builder.Append(' ');
                continue;
            }

            // A word starts at an upper case letter after a lower case letter or digit,
            // or before a lower case letter at the end of an upper case run ("EMail" stays, "HTTPServer" → "HTTP Server").
            if (i > 0 && char.IsUpper(c) && builder.Length > 0 && builder[^1] != ' '
                && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1]) && i > 1)))
            {
                builder.Append(' ');
            }

            builder.Append(c);
        }

        return builder.ToString();
    }

    private static string Pluralize(string caption)
    {
        if (caption.Length == 0)
        {
            return caption;
        }

        if (caption.EndsWith('y') && caption.Length > 1 && !"aeiou".Contains(char.ToLowerInvariant(caption[^2])))
        {
            return caption[..^1] + "ies";
        }

        return caption.EndsWith('s') || caption.EndsWith('x') || caption.EndsWith("ch") || caption.EndsWith("sh")
            ? caption + "es"
            : caption + "s";
    }
}
