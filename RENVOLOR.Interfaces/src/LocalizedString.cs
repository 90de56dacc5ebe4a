namespace RENVOLOR.Interfaces;

using System.Globalization;
using System.Text;
using System.Text.Json.Serialization;

/// <summary>
/// A text in the neutral language together with its translations, kept in one string
/// (<see cref="Value"/>), so that it is stored in one column and edited as one JSON string.
/// The first line holds the neutral text; each translation follows on its own line as
/// <c>culture=text</c>, e.g. <c>"Lorencia\nvi=Lorencia (VN)"</c>.
/// </summary>
[JsonConverter(typeof(LocalizedStringJsonConverter))]
[System.ComponentModel.TypeConverter(typeof(LocalizedStringTypeConverter))]
public readonly struct LocalizedString : IEquatable<LocalizedString>
{
    private const char LineSeparator = '\n';
    private const char CultureSeparator = '=';

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalizedString"/> struct.
    /// </summary>
    /// <param name="value">The neutral text, optionally followed by its translation lines.</param>
    public LocalizedString(string? value)
    {
        this.Value = value;
    }

    /// <summary>
    /// Gets the whole stored value: the neutral text and the translation lines.
    /// </summary>
    public string? Value { get; }

    /// <summary>
    /// Gets the text in the neutral language, without translations.
    /// </summary>
    public string? ValueInNeutralLanguage => this.Value is null ? null : Parse(this.Value).Neutral;

    /// <summary>
    /// Creates a <see cref="LocalizedString"/> holding only the neutral text.
    /// </summary>
    public static implicit operator LocalizedString(string? value) => new(value);

    /// <summary>
    /// Gives the text in the neutral language.
    /// </summary>
    public static implicit operator string?(LocalizedString value) => value.ValueInNeutralLanguage;

    public static bool operator ==(LocalizedString left, LocalizedString right) => left.Equals(right);

    public static bool operator !=(LocalizedString left, LocalizedString right) => !left.Equals(right);

    /// <summary>
    /// Gets the translation for the culture, or for its parent culture (e.g. "vi" for "vi-VN").
    /// The invariant culture gives the neutral text.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="fallback">If <c>true</c>, the neutral text is returned when no translation exists.</param>
    /// <returns>The translated text, or <c>null</c> when none exists and <paramref name="fallback"/> is <c>false</c>.</returns>
    public string? GetTranslation(CultureInfo culture, bool fallback = false)
    {
        if (this.Value is null)
        {
            return null;
        }

        var (neutral, translations) = Parse(this.Value);
        for (var current = culture; current is not null && !Equals(current, CultureInfo.InvariantCulture); current = current.Parent)
        {
            var match = translations.FirstOrDefault(t => string.Equals(t.Culture, current.Name, StringComparison.OrdinalIgnoreCase));
            if (match.Text is not null)
            {
                return match.Text;
            }
        }

        return fallback || Equals(culture, CultureInfo.InvariantCulture) ? neutral : null;
    }

    /// <summary>
    /// Returns a copy with the translation for the culture set, or removed if <paramref name="text"/> is <c>null</c>.
    /// For the invariant culture the neutral text is set instead.
    /// </summary>
    public LocalizedString WithTranslation(CultureInfo culture, string? text)
    {
        var (neutral, translations) = Parse(this.Value ?? string.Empty);
        if (Equals(culture, CultureInfo.InvariantCulture))
        {
            return Compose(text ?? string.Empty, translations);
        }

        translations.RemoveAll(t => string.Equals(t.Culture, culture.Name, StringComparison.OrdinalIgnoreCase));
        if (text is not null)
        {
            translations.Add((culture.Name, text));
        }

        return Compose(neutral, translations);
    }

    /// <summary>
    /// Creates a value from the neutral text and the translations by culture name.
    /// </summary>
    internal static LocalizedString Create(string neutral, IEnumerable<KeyValuePair<string, string>> translations)
        => Compose(neutral, translations.Select(t => (t.Key, t.Value)).ToList());

    /// <inheritdoc />
    public bool Equals(LocalizedString other) => string.Equals(this.Value, other.Value, StringComparison.Ordinal);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is LocalizedString other && this.Equals(other);

    /// <inheritdoc />
    public override int GetHashCode() => this.Value is null ? 0 : StringComparer.Ordinal.GetHashCode(this.Value);

    /// <summary>
    /// Returns the text in the neutral language.
    /// </summary>
    public override string ToString() => this.ValueInNeutralLanguage ?? string.Empty;

    private static LocalizedString Compose(string neutral, List<(string Culture, string Text)> translations)
    {
        var builder = new StringBuilder(neutral);
        foreach (var (culture, text) in translations)
        {
            builder.Append(LineSeparator).Append(culture).Append(CultureSeparator).Append(text);
        }

        return new LocalizedString(builder.ToString());
    }

    private static (string Neutral, List<(string Culture, string Text)> Translations) Parse(string value)
    {
        var lines = value.Split(LineSeparator);
        var neutral = new StringBuilder(lines[0]);
        var translations = new List<(string Culture, string Text)>();
        foreach (var line in lines.Skip(1))
        {
            var separator = line.IndexOf(CultureSeparator);
            if (separator > 0 && IsCultureName(line.AsSpan(0, separator)))
            {
                translations.Add((line[..separator], line[(separator + 1)..]));
            }
            else if (translations.Count == 0)
            {
                neutral.Append(LineSeparator).Append(line);
            }
            else
            {
                // A line break within a translation continues the last one.
                var last = translations[^1];
                translations[^1] = (last.Culture, last.Text + LineSeparator + line);
            }
        }

        return (neutral.ToString(), translations);
    }

    /// <summary>
    /// A culture name as written in the translation lines: a 2-3 letter language, optionally
    /// followed by subtags, e.g. "vi", "en-US", "zh-Hans".
    /// </summary>
    private static bool IsCultureName(ReadOnlySpan<char> name)
    {
        var language = name.IndexOf('-') is var dash and >= 0 ? name[..dash] : name;
        if (language.Length is < 2 or > 3)
        {
            return false;
        }

        foreach (var c in name)
        {
            if (!char.IsAsciiLetterOrDigit(c) && c != '-')
            {
                return false;
            }
        }

        foreach (var c in language)
        {
            if (!char.IsAsciiLetterLower(c))
            {
                return false;
            }
        }

        return true;
    }
}
