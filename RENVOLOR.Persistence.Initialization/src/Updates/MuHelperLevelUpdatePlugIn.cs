using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MuHelper;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Raises the MU helper's default minimum character level from level 1 to level 80.
/// </summary>
/// <remarks>
/// The mandatory update changes a value only if it is still the low default of 1. Hosts can thereby
/// increase it again after initialization (for example, to 99) without the change being undone.
/// </remarks>
[PlugIn]
[Display(
    Name = MuHelperLevelUpdatePlugIn.PlugInName,
    Description = MuHelperLevelUpdatePlugIn.PlugInDescription
)]
[System.Runtime.InteropServices.GuidAttribute("7A3F0C58-E19B-4D26-A845-3B9E6F1D2C70")]
public class MuHelperLevelUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "MU helper from level 80, VIP from level 1";
    internal const string PlugInDescription =
        "The MU helper needs level 80 (VIP accounts level 1), unless the host changed the minimum level.";

    /// <summary>
    /// Only exactly this stored value is replaced. Any other level, lower or higher, is kept.
    /// </summary>
    private const int OldMinimumLevel = 1;
    private const int NewMinimumLevel = 80;

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override System.DateTime CreatedAt => new(2026, 11, 20, 17, 0, 0, System.DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var plugInConfiguration = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(c => c.TypeId == typeof(MuHelperFeaturePlugIn).GUID);
        // Without a stored configuration for the helper feature there is nothing to raise. The
        // update ends without creating one.
        if (plugInConfiguration is null || string.IsNullOrWhiteSpace(plugInConfiguration.CustomConfiguration))
            return ValueTask.CompletedTask;

        MuHelperConfiguration? configuration;
        try
        {
            var node = JsonNode.Parse(plugInConfiguration.CustomConfiguration)!;
            // The stored text may carry reference metadata. It is stripped first so the
            // configuration type can be read without reference handling.
            configuration = JsonSerializer.Deserialize<MuHelperConfiguration>(WithoutReferences(node));
        }
        catch (JsonException)
        {
            // Unreadable configuration text is left as it is rather than failing the update.
            return ValueTask.CompletedTask;
        }

        // Change only the provided low default; a host-selected value stays untouched.
        if (configuration?.MinLevel == OldMinimumLevel)
        {
            configuration.MinLevel = NewMinimumLevel;
            // The configuration is written back only when it changed, so any other stored text
            // stays untouched.
            plugInConfiguration.SetConfiguration(configuration);
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// This drops $id and $ref keys and replaces an object holding $values by that array, so
    /// {"$id":"1","MinLevel":1} becomes {"MinLevel":1}. Leaves are cloned because a JsonNode that
    /// already has a parent cannot be added to a new one.
    /// </summary>
    private static JsonNode? WithoutReferences(JsonNode? node) => node switch
    {
        JsonObject obj when obj["$values"] is JsonArray values => WithoutReferences(values),
        JsonObject obj => new JsonObject(obj
            .Where(p => p.Key is not ("$id" or "$ref"))
            .Select(p => new System.Collections.Generic.KeyValuePair<string, JsonNode?>(p.Key, WithoutReferences(p.Value)))),
        JsonArray array => new JsonArray(array.Select(WithoutReferences).ToArray()),
        _ => node?.DeepClone(),
    };
}
