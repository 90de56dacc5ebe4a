/*
 * Fills in the guild creation level in stored settings of the guild limits plug-in. Each matching
 * entry's JSON is parsed and stripped of its top-level "$id"/"$ref" keys. It is then deserialized,
 * and if its MinimumCreateLevel is zero it takes the default of a new GuildLimitsConfiguration and
 * is stored again. Entries that fail to parse are left untouched.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

using System;
using System.Linq;
using System.Text.Json.Serialization;
using RENVOLOR.PlugIns;

/// <summary>
/// Season 6 guild creation level: a guild is created from level 150 unless the host chose another level.
/// </summary>
[PlugIn]
[Display( Name = PlugInName, Description = PlugInDescription )]
[Guid( "7C2A9E41-6B3D-4F85-A1E0-93D5C8B4F716" )]
public class GuildCreateLevelUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Guild: created from level 150";
    internal const string PlugInDescription = "A guild is created from level 150, unless the host chose another level.";

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new( 2026, 11, 21, 16, 0, 0, DateTimeKind.Utc );
    /// <inheritdoc />
    protected override ValueTask ApplyAsync( IContext context, GameConfiguration gameConfiguration )
    {
        // Visits only entries whose TypeId is the guild limits plug-in's GUID and whose JSON is
        // not blank.
        foreach ( var plugInConfiguration in gameConfiguration.PlugInConfigurations
           .Where( c => c.TypeId == typeof( GuildLimitsPlugIn ).GUID
                        && !string.IsNullOrWhiteSpace( c.CustomConfiguration ) ) )
        {
            GuildLimitsConfiguration? configuration;

            // Malformed text from Parse and type mismatches from Deserialize both raise
            // JsonException; the entry is then skipped instead of aborting the update.
            try
            {
                var node = WithoutReferences( JsonNode.Parse( plugInConfiguration.CustomConfiguration! ) );
                configuration = node?.Deserialize<GuildLimitsConfiguration>();
            }
            catch ( JsonException )
            {
                continue;
            }

            // Zero counts as unset: a stored 0 becomes the default, while a chosen value such as
            // 200 stays 200. A JSON null gives a null configuration and is skipped.
            if ( configuration is { } && configuration.MinimumCreateLevel == 0 )
            {
                configuration.MinimumCreateLevel = new GuildLimitsConfiguration().MinimumCreateLevel;
                plugInConfiguration.SetConfiguration( configuration );
            }
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Removes "$id" and "$ref" only at the top level of an object; nested objects and non-object
    /// nodes come back as unchanged clones.
    /// </summary>
    private static JsonNode? WithoutReferences( JsonNode? node )
    {
        if ( node is not JsonObject jsonObject )
        {
            return node?.DeepClone();
        }

        var result = new JsonObject();
        foreach ( var (key, value) in jsonObject )
        {
            if ( key != "$id" && key != "$ref" )
            {
                // Cloning is required because a JsonNode can have only one parent; adding the
                // original to result would throw.
                result[key] = value?.DeepClone();
            }
        }

        return result;
    }
}
