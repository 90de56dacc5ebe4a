namespace RENVOLOR.Interfaces;

using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Converts a <see cref="LocalizedString"/> from and to its text, so that forms can edit it in a text input.
/// </summary>
public sealed class LocalizedStringTypeConverter : TypeConverter
{
    /// <inheritdoc />
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
        sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    /// <inheritdoc />
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        value is string text ? new LocalizedString(text) : base.ConvertFrom(context, culture, value);
}
