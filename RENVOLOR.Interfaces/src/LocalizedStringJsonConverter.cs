namespace RENVOLOR.Interfaces;

using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Reads and writes a <see cref="LocalizedString"/> as one JSON string holding its <see cref="LocalizedString.Value"/>;
/// JSON null stands for the default value.
/// </summary>
public class LocalizedStringJsonConverter : JsonConverter<LocalizedString>
{
    /// <inheritdoc />
    public override LocalizedString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return reader.TokenType switch
        {
            JsonTokenType.Null => default,
            JsonTokenType.String => new LocalizedString(reader.GetString()),
            _ => throw new JsonException($"A {nameof(LocalizedString)} must be a JSON string, not {reader.TokenType}."),
        };
    }

    /// <inheritdoc />
    public override void Write(Utf8JsonWriter writer, LocalizedString value, JsonSerializerOptions options)
    {
        if (value.Value is null)
        {
            writer.WriteNullValue();
        }
        else
        {
            writer.WriteStringValue(value.Value);
        }
    }
}
