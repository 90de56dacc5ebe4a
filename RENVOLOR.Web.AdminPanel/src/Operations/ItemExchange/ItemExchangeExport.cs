/*
 * Serializes the configuration's item definitions into one indented UTF-8 JSON document for the
 * client loader. The header holds the format version, the source, the caller's game version and
 * the list of field keys. Items follow, sorted by group, number and id, and each one carries its
 * group, its number and its nonzero field values. The same `Fields` list drives both the header
 * keys and the per-item properties. Items outside the group and number limits are left out, and
 * `GetLeftOutItems` returns exactly those.
 */
namespace RENVOLOR.Web.AdminPanel.Operations.ItemExchange;

using System.Text.Encodings.Web;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence;

/// <summary>Writes item definition exchanges for the client loader.</summary>
public static class ItemExchangeExport
{
    public static int FormatVersion
    {
        get;
    } = 2;

    public static string Source
    {
        get;
    } = "RENVOLOR";

    public static string ClientGameVersion
    {
        get;
    } = "season6";

    public static int MaximumGroup
    {
        get;
    } = 15;

    public static int MaximumNumber
    {
        get;
    } = 511;

    /// <summary>
    /// Each entry writes one property per item, and its key is also listed in the header's "fields"
    /// array in this order.
    /// </summary>
    internal static IReadOnlyList<ItemExchangeField> Fields
    {
        get;
    } =
    [
        NumberField("width", item => item.Width),
        NumberField("height", item => item.Height),
    ];

    public static byte[] Write(GameConfiguration configuration, string gameVersion)
    {
        using var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(
            stream,
            new JsonWriterOptions
            {
                Indented = true,
                NewLine = "\n",
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            }))
        {
            writer.WriteStartObject();
            writer.WriteNumber("formatVersion", FormatVersion);
            writer.WriteString("source", Source);
            // The header takes its game version from the argument, not from `ClientGameVersion`.
            writer.WriteString("gameVersion", gameVersion);
            writer.WriteStartArray("fields");
            foreach (var field in Fields)
            {
                writer.WriteStringValue(field.Key);
            }

            writer.WriteEndArray();
            writer.WriteStartArray("items");
            foreach (var item in GetExportedItems(configuration))
            {
                writer.WriteStartObject();
                writer.WriteNumber("group", item.Group);
                writer.WriteNumber("number", item.Number);
                foreach (var field in Fields)
                {
                    field.Write(writer, item);
                }

                writer.WriteEndObject();
            }

            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        // The writer flushes its buffered JSON when it is disposed at the end of the using block,
        // so this trailing newline lands after the closing brace.
        stream.WriteByte((byte)'\n');
        return stream.ToArray();
    }

    internal static IEnumerable<ItemDefinition> GetExportedItems(GameConfiguration configuration)
        => configuration.Items
        .Where(IsKnownToTheClient)
        .OrderBy(item => item.Group)
        .ThenBy(item => item.Number)
        .ThenBy(item => item.GetId());

    internal static IReadOnlyList<ItemDefinition> GetLeftOutItems(GameConfiguration configuration)
        => configuration.Items
        .Where(item => !IsKnownToTheClient(item))
        .OrderBy(item => item.Group)
        .ThenBy(item => item.Number)
        .ToList();

    /// <summary>
    /// For example, group 3 number 600 is left out because 600 is above 511, and group 16 is left
    /// out because 16 is above 15.
    /// </summary>
    private static bool IsKnownToTheClient(ItemDefinition item)
        => item.Group <= MaximumGroup &&
           item.Number >= 0 &&
           item.Number <= MaximumNumber;

    private static ItemExchangeField NumberField(string key, Func<ItemDefinition, int> value)
        => new(
            key,
            (writer, item) =>
            {
                var fieldValue = value(item);
                // A zero value leaves the key out of that item's object entirely.
                if (fieldValue != 0)
                {
                    writer.WriteNumber(key, fieldValue);
                }
            });
}

/// <summary>
/// Pairs a JSON property key with the delegate that writes that property for one item.
/// </summary>
internal sealed record ItemExchangeField(string Key, Action<Utf8JsonWriter, ItemDefinition> Write);
