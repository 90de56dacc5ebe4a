/*
 * Update plug-in that finds the stored configuration of the PK clear chat command by that plug-in
 * type's GUID and parses its JSON. It strips reference-handling metadata, deserializes the result
 * into PKClearConfiguration and, if the cost per kill is still exactly 10,000,000, sets it to
 * 1,000,000 and writes it back with SetConfiguration. A missing entry, blank or malformed JSON, or
 * any other cost leaves the entry untouched.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>Changes the zen cost of the player kill clearing chat command, when the host left the original cost in place.</summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("E2C85B17-4D96-4A3F-B07E-9F1A6C2D8E35")]
public class PkClearCostUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "PK clear: 1,000,000 zen per kill";
    internal const string PlugInDescription = "Lowers the zen cost of /pkclear from 10,000,000 to 1,000,000 per kill, unless the host changed it.";

    /// <summary>
    /// Matched exactly: a host value such as 5,000,000 or 0 is kept as it is.
    /// </summary>
    private const int OldCost = 10_000_000;
    private const int NewCost = 1_000_000;

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 20, 16, 00, 00, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var plugInConfiguration = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(configuration => configuration.TypeId == typeof(PkClearChatCommandPlugIn).GUID);
        // With no entry or only whitespace stored, there is no saved cost to compare, so nothing
        // is written.
        if (plugInConfiguration is null || string.IsNullOrWhiteSpace(plugInConfiguration.CustomConfiguration))
            return ValueTask.CompletedTask;

        // Declared outside the try block so the value stays usable after the catch.
        PkClearChatCommandPlugIn.PKClearConfiguration? configuration;
        try
        {
            // WithoutReferences unwraps objects holding a "$values" array into that array and
            // drops "$id" and "$ref" recursively. For example,
            // {"$id":"1","ZenCostPerKill":10000000} becomes {"ZenCostPerKill":10000000}, so plain
            // deserialization can read it. A JSON literal null leaves the node null, and then
            // nothing is changed.
            var node = WithoutReferences(JsonNode.Parse(plugInConfiguration.CustomConfiguration));
            configuration = node is null
                ? null
                : JsonSerializer.Deserialize<PkClearChatCommandPlugIn.PKClearConfiguration>(node);
        }
        catch (JsonException)
        {
            // Invalid JSON, or JSON that doesn't fit the configuration type, throws JsonException;
            // the stored text is then left exactly as it was.
            return ValueTask.CompletedTask;
        }

        if (configuration is not null && configuration.ZenCostPerKill == OldCost)
        {
            configuration.ZenCostPerKill = NewCost;
            // Written back only when the cost changed, so a configuration that is already
            // customized is not rewritten.
            plugInConfiguration.SetConfiguration(configuration);
        }

        return ValueTask.CompletedTask;
    }

    /// <remarks>
    /// The configuration may be serialized with reference handling, so its values can be wrapped in
    /// "$id" and "$values" objects.
    /// </remarks>
    private static JsonNode? WithoutReferences(JsonNode? node) => node switch
    {
        JsonObject obj when obj["$values"] is JsonArray values => WithoutReferences(values),
        JsonObject obj =>
            new JsonObject(obj.Where(property => property.Key is not ("$id" or "$ref"))
                .Select(property => new KeyValuePair<string, JsonNode?>(property.Key, WithoutReferences(property.Value)))),
        JsonArray array => new JsonArray(array.Select(WithoutReferences).ToArray()),
        _ => node?.DeepClone()
    };
}
