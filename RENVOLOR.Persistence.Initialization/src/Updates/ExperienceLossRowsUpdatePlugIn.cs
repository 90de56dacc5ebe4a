/*
 * Reads the saved configuration of the experience loss plug-in and compares it with the table from
 * CreateOldDefaults. Only on a match is it overwritten with the plug-in's current default
 * configuration. For the read, the JSON is stripped of reference metadata so it deserializes as
 * plain objects, and the stored text is restored before anything is compared. A missing, blank or
 * unparsable configuration ends the update with no change.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Replaces the experience loss on death of the <see cref="PlayerLosesExperienceAfterDeathPlugIn"/> by its current default configuration,
/// but only if the saved configuration still equals the defaults the plug-in originally shipped with.
/// Configurations the host changed remain untouched.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("A84E1D3B-56C2-4F7A-9B0E-2C7D51E6F948")]
public class ExperienceLossRowsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Experience loss on death like the Season 6/9 server suites";
    internal const string PlugInDescription =
        "Sets the experience loss on death to 3/2/1 % by level, Warning 5 %, PK level 2 10 % and murderer 20 %, unless the host changed it.";

    public override string Name => PlugInName;
    public override string Description => PlugInDescription;
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new(2026, 11, 21, 11, 0, 0, DateTimeKind.Utc);

    /// <summary>The default loss table the plug-in originally shipped with.</summary>
    internal static PlayerLosesExperienceAfterDeathPlugInConfiguration CreateOldDefaults()
    {
        // Builds the seven stage entries of one row, where Normal, Ghost, Hero and Ambitious all
        // share the normal percentage.
        static List<PlayerLosesExperienceAfterDeathPlugInConfiguration.LossPerStage> Row(double normal, double warning, double pk1, double pk2) =>
        [
            new(HeroState.Normal, normal),
            new(HeroState.Ghost, normal),
            new(HeroState.Hero, normal),
            new(HeroState.Ambitious, normal),
            new(HeroState.Warning, warning),
            new(HeroState.PlayerKiller1stStage, pk1),
            new(HeroState.PlayerKiller2ndStage, pk2)
        ];

        // Rows are keyed by minimum level and master flag. The three non-master rows start at 10,
        // 150 and 220, and the single master row uses 0.
        return new PlayerLosesExperienceAfterDeathPlugInConfiguration
        {
            LossesPerLevel =
            [
                new(10,  false, Row(normal: 1, warning: 5, pk1: 6, pk2: 7)),
                new(150, false, Row(normal: 1, warning: 4, pk1: 5, pk2: 6)),
                new(220, false, Row(normal: 1, warning: 3, pk1: 4, pk2: 5)),
                new(0,   true,  Row(normal: 0.7, warning: 2, pk1: 3, pk2: 4))
            ]
        };
    }

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The configuration is matched by the GUID of the plug-in type, not by its name.
        var plugIn = gameConfiguration.PlugInConfigurations.FirstOrDefault(c => c.TypeId == typeof(PlayerLosesExperienceAfterDeathPlugIn).GUID);

        // With no configuration there is nothing to compare, so the defaults the plug-in builds on
        // its own stay in effect.
        if (plugIn is null || string.IsNullOrWhiteSpace(plugIn.CustomConfiguration))
        {
            return ValueTask.CompletedTask;
        }

        PlayerLosesExperienceAfterDeathPlugInConfiguration? saved;

        try
        {
            // The reference metadata ($id, $ref, $values) is dropped for the purpose of this read only,
            // and the original text is put back right away.
            var original = plugIn.CustomConfiguration;
            // The stripped text is stored in the property so that the following GetConfiguration
            // call reads it in place of the original.
            plugIn.CustomConfiguration = WithoutReferences(JsonNode.Parse(original))?.ToJsonString();

            try
            {
                // The finally block puts the original text back even if this read throws. A failed
                // parse therefore never leaves the stripped text stored.
                saved = plugIn.GetConfiguration<PlayerLosesExperienceAfterDeathPlugInConfiguration>();
            }
            finally
            {
                plugIn.CustomConfiguration = original;
            }
        }
        catch (JsonException)
        {
            // Invalid JSON, whether from parsing or from deserializing, leaves the configuration
            // as it is.
            return ValueTask.CompletedTask;
        }

        // Any difference in a level, a master flag, a state or a percentage counts as a host
        // change and keeps the saved table.
        if (saved is null || !AreEqual(saved, CreateOldDefaults()))
        {
            return ValueTask.CompletedTask;
        }

        // A new plug-in instance supplies the current defaults. They are cast to the configuration
        // type that SetConfiguration is given.
        plugIn.SetConfiguration((PlayerLosesExperienceAfterDeathPlugInConfiguration)new PlayerLosesExperienceAfterDeathPlugIn().CreateDefaultConfig());
        return ValueTask.CompletedTask;
    }

    private static bool AreEqual(PlayerLosesExperienceAfterDeathPlugInConfiguration saved, PlayerLosesExperienceAfterDeathPlugInConfiguration old)
    {
        // Builds an order-independent text key. Non-master rows come first, sorted by minimum
        // level, and each row's stages are sorted by state. The first old row starts as
        // "10/False:" followed by comma-separated state=percentage pairs, and the rows are joined
        // with ";".
        static string Key(PlayerLosesExperienceAfterDeathPlugInConfiguration configuration) =>
            string.Join(";", configuration.LossesPerLevel.OrderBy(l => l.IsMaster).ThenBy(l => l.MinimumLevel).Select(l =>
                $"{l.MinimumLevel}/{l.IsMaster}:" + string.Join(",", l.Losses.OrderBy(s => s.State).Select(s => $"{s.State}={s.ExperienceLossPercentage}"))));

        return Key(saved) == Key(old);
    }

    /// <summary>
    /// An object holding "$values" is replaced by that array, and "$id" and "$ref" properties are
    /// dropped. Leaf values are deep-cloned because a JsonNode that already has a parent cannot be
    /// added to a new object or array.
    /// </summary>
    private static JsonNode? WithoutReferences(JsonNode? node) => node switch
    {
        JsonObject { } obj when obj["$values"] is JsonArray values => WithoutReferences(values),
        JsonObject obj => new JsonObject(obj.Where(p => p.Key is not "$id" and not "$ref").Select(p => KeyValuePair.Create(p.Key, WithoutReferences(p.Value)))),
        JsonArray array => new JsonArray(array.Select(WithoutReferences).ToArray()),
        _ => node?.DeepClone()
    };
}
