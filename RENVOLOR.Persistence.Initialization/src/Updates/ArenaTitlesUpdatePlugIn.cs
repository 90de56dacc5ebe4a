using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.CustomRanks;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that adds the Arena titles of the <see cref="CustomRanksPlugIn"/> to a custom ranks configuration that was
/// already saved in the database without them.
/// </summary>
/// <remarks>
/// Do not modify the file contents! Instead extend this class or
/// create a new <see cref="UpdatePlugInBase"/> for more changes and additions and activate
/// them in the update PlugIn configuration.
/// </remarks>
    [PlugIn]
    [Display(Name = PlugInName,
             Description = PlugInDescription)]
    [System.Runtime.InteropServices.Guid("9D3A6F28-4B71-4C0E-8E52-A7F1C3D90B64")]
    public class ArenaTitlesUpdatePlugIn : UpdatePlugInBase
    {
        internal const string PlugInName = "Arena titles";
        internal const string PlugInDescription = "Adds the Arena titles (Bronze to Diamond, by the ranked rating) to the custom ranks.";

        /// <inheritdoc />
        public override string Name => PlugInName;

        /// <inheritdoc />
        public override string Description => PlugInDescription;

        /// <inheritdoc />
        public override string DataInitializationKey => DataInitialization.Id;

        /// <inheritdoc />
        public override bool IsMandatory => true;

        /// <inheritdoc />
        public override DateTime CreatedAt => new DateTime(2026, 11, 20, 12, 0, 0, DateTimeKind.Utc);

        /// <inheritdoc />
        protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
        {
            // The saved plug-in configuration is found by the type id, which is the Guid attribute
            // of CustomRanksPlugIn.
            var customRanksPlugInTypeId = typeof(CustomRanksPlugIn).GUID;
            // Without a saved configuration for that plug-in, or with a blank one, there is
            // nothing to extend.
            if (gameConfiguration.PlugInConfigurations.FirstOrDefault(config => config.TypeId == customRanksPlugInTypeId) is not { } customRanksConfig
                || string.IsNullOrWhiteSpace(customRanksConfig.CustomConfiguration))
            {
                return ValueTask.CompletedTask;
            }

            CustomRankConfiguration? configuration;
            // Malformed text makes JsonNode.Parse or the deserializer throw a JsonException; the
            // update then leaves the stored text as it is instead of failing.
            try
            {
                // The saved configuration may contain "$id"/"$ref" metadata, which is stripped before deserializing.
                configuration = JsonSerializer.Deserialize<CustomRankConfiguration>(WithoutReferences(JsonNode.Parse(customRanksConfig.CustomConfiguration)!));
            }
            catch (JsonException)
            {
                // Another format this plug-in cannot interpret
                return ValueTask.CompletedTask;
            }

            if (configuration is null)
            {
                return ValueTask.CompletedTask;
            }

            // Tiers may be absent from the saved JSON; an empty list keeps the Any lookup and
            // AddRange below from running on null.
            configuration.Tiers ??= [];

            // Adds the default Arena tiers which are not saved yet
            var missingArenaTiers = CustomRankConfiguration.CreateDefaultTiers()
                .Where(tier => tier.MinArenaRating > 0
                               && !configuration.Tiers.Any(saved => string.Equals(saved.Id, tier.Id, StringComparison.OrdinalIgnoreCase))).ToList();
            // Written back only when a tier was added, so a configuration that already has all
            // Arena tiers keeps its stored text, reference metadata included.
            if (missingArenaTiers.Count > 0)
            {
                // Tiers are matched by Id ignoring case, so a saved Arena tier the host edited is
                // neither replaced nor added twice, and a second run adds nothing.
                configuration.Tiers.AddRange(missingArenaTiers);
                customRanksConfig.SetConfiguration(configuration);
            }

            return ValueTask.CompletedTask;
        }

        /// <summary>
        /// Removes the "$id"/"$ref" metadata of a reference-preserving serialized graph, keeping the actual values.
        /// </summary>
        private static JsonNode? WithoutReferences(JsonNode? node) => node switch
        {
            JsonObject obj when obj["$values"] is JsonArray values => WithoutReferences(values),
            JsonObject obj => new JsonObject(obj.Where(entry => entry.Key is not "$id" and not "$ref")
                                                .Select(entry => new KeyValuePair<string, JsonNode?>(entry.Key, WithoutReferences(entry.Value)))),
            JsonArray array => new JsonArray(array.Select(WithoutReferences)
                                                  .ToArray()),
            _ => node?.DeepClone()
        };
    }
