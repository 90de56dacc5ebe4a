/*
 * Gives stored guild limits plug-in settings a member cap where none is set. Each entry's JSON is
 * read without its top-level "$id"/"$ref" keys. If MaximumMembers is zero, it takes the value a
 * new GuildLimitsConfiguration starts with and is passed back to SetConfiguration.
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
/// Season 6 guild size: a guild is capped at 80 members unless the host chose another cap.
/// </summary>
[PlugIn]
[Display( Name = PlugInName, Description = PlugInDescription )]
[Guid( "E83C5F17-2B94-4A6D-8C70-49D1B6A3E205" )]
public class GuildMembersCapUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Guild: at most 80 members";
    internal const string PlugInDescription = "Caps a guild at 80 members, unless the host chose another cap.";

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new( 2026, 11, 20, 15, 0, 0, DateTimeKind.Utc );

    /// <inheritdoc />
    protected override ValueTask ApplyAsync( IContext context, GameConfiguration gameConfiguration )
    {
        // Entries of other plug-ins and entries with empty or whitespace JSON are passed over, so
        // they keep what they hold.
        foreach ( var plugInConfiguration in gameConfiguration.PlugInConfigurations
                    .Where( c => c.TypeId == typeof( GuildLimitsPlugIn ).GUID
                                && !string.IsNullOrWhiteSpace( c.CustomConfiguration ) ) )
        {
            GuildLimitsConfiguration? configuration;

            // Both parse errors and JSON that does not fit GuildLimitsConfiguration raise
            // JsonException; such an entry stays as stored and the loop goes on.
            try
            {
                var node = WithoutReferences( JsonNode.Parse( plugInConfiguration.CustomConfiguration! ) );
                configuration = node?.Deserialize<GuildLimitsConfiguration>();
            }
            catch ( JsonException )
            {
                continue;
            }

            // A cap of zero is read as unset: a stored 0 takes the default, and a host's 50 is
            // kept. A null node or null result skips the entry.
            if ( configuration is { } && configuration.MaximumMembers == 0 )
            {
                configuration.MaximumMembers = new GuildLimitsConfiguration().MaximumMembers;
                plugInConfiguration.SetConfiguration( configuration );
            }
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Removes "$id" and "$ref" only from a top-level object; keys with those names deeper in the
    /// tree remain.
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
                // A node already owned by jsonObject cannot be added to another parent, hence the
                // deep clone.
                result[key] = value?.DeepClone();
            }
        }

        return result;
    }
}
