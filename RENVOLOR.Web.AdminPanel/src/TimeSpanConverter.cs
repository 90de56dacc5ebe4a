using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// Writes a <see cref="TimeSpan"/> in the constant format ("c", e.g. "1.02:03:04") and reads it
/// back, for the messages of the panel's circuits.
/// </summary>
public sealed class TimeSpanConverter : JsonConverter<TimeSpan>
{
    /// <inheritdoc />
    public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => TimeSpan.ParseExact(reader.GetString() ?? string.Empty, "c", CultureInfo.InvariantCulture);

    /// <inheritdoc />
    public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString("c", CultureInfo.InvariantCulture));
}
