using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Extends the Jewel of Life option of the increasable items to option level 7 (+28): adds the option levels 5 to 7
/// (+20, +24, +28) to the increasable additional options which end at option level 4, and raises the rate tuning's
/// Jewel of Life cap accordingly.
/// </summary>
/// <remarks>Items whose highest option level is not 4 keep their own scaling.</remarks>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("3F7C1A92-5D2E-4B86-9A41-C0E8D6B27F15")]
public class JewelOfLifeOption28UpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Jewel of Life up to +28";
    internal const string PlugInDescription =
        "Adds the option levels 5 to 7 (+20, +24, +28) to the additional options which end at level 4, " +
        "and raises the rate tuning's Jewel of Life cap from +16 to +28.";

    /// <summary>The highest option level of the additional options before the update.</summary>
    private const int PreviousMaximumLevel = 4;

    /// <summary>The highest option level of the additional options after the update.</summary>
    private const int NewMaximumLevel = 7;

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 20, 20, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Options come from both the global option list and each item's own definitions. Both
        // Distinct calls make sure an option reachable through several definitions gains levels 5
        // to 7 only once, not repeatedly.
        var increasableOptions = gameConfiguration.ItemOptions
            .Concat(gameConfiguration.Items.SelectMany(item => item.PossibleItemOptions))
            .Distinct()
            .SelectMany(definition => definition.PossibleOptions)
            .Where(option => option.OptionType == ItemOptionTypes.Option && option.LevelType == LevelType.ItemLevel)
            .Distinct();

        foreach (var option in increasableOptions)
        {
            AddHigherLevels(context, option);
        }

        // Runs after the options are extended. It touches only the rate tuning's saved
        // configuration.
        RaiseRateTuningCap(gameConfiguration);

        return ValueTask.CompletedTask;
    }

    private static void AddHigherLevels(
        IContext context,
        IncreasableItemOption option)
    {
        var levelDependentOptions = option.LevelDependentOptions;

        // An empty list is skipped because Max would throw on it. Only options that end at exactly
        // level 4 are extended. After the update they end at 7, so running the update again skips
        // them.
        if (levelDependentOptions.Count == 0 || levelDependentOptions.Max(level => level.Level) != PreviousMaximumLevel)
        {
            return;
        }

        var thirdLevel = levelDependentOptions.FirstOrDefault(level => level.Level == 3);
        // First cannot fail here, since the check above proves that level 4 exists.
        var lastLevel = levelDependentOptions.First(level => level.Level == PreviousMaximumLevel);

        // The step is extrapolated only from plain constant boosts. Options with related values,
        // or without a boost or target attribute on level 3 or 4, are left alone.
        if (thirdLevel?.PowerUpDefinition?.Boost is not { } previousBoost
            || lastLevel.PowerUpDefinition?.Boost is not { } lastBoost
            || lastLevel.PowerUpDefinition.TargetAttribute is not { } targetAttribute
            || previousBoost.RelatedValues.Count > 0
            || lastBoost.RelatedValues.Count > 0)
        {
            return;
        }

        // the per level step of the option, identified by its constant boost difference between the two last levels
        double step = (double)lastBoost.ConstantValue.Value - (double)previousBoost.ConstantValue.Value;

        // Levels 4 + n continue the step linearly. With 12 at level 3 and 16 at level 4 the step
        // is 4, which gives 20, 24 and 28.
        for (int i = PreviousMaximumLevel + 1; i <= NewMaximumLevel; i++)
        {
            var newLevel = context.CreateNew<ItemOptionOfLevel>();

            newLevel.Level = i;
            // The new levels copy the item level requirement, aggregate type and maximum value of
            // level 4.
            newLevel.RequiredItemLevel = lastLevel.RequiredItemLevel;
            newLevel.PowerUpDefinition = context.CreateNew<RENVOLOR.DataModel.Attributes.PowerUpDefinition>();
            newLevel.PowerUpDefinition.TargetAttribute = targetAttribute;
            newLevel.PowerUpDefinition.Boost = context.CreateNew<RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>();
            // Rounded to 4 decimals so that float to double widening does not leave noise such as
            // 20.0000003 in the stored values.
            newLevel.PowerUpDefinition.Boost.ConstantValue.Value =
                (float)Math.Round(
                    (double)lastBoost.ConstantValue.Value + (step * (i - PreviousMaximumLevel)),
                    4);
            newLevel.PowerUpDefinition.Boost.ConstantValue.AggregateType = lastBoost.ConstantValue.AggregateType;
            newLevel.PowerUpDefinition.Boost.MaximumValue = lastBoost.MaximumValue;

            levelDependentOptions.Add(newLevel);
        }
    }

    /// <summary>
    /// Raises the rate tuning's Jewel of Life cap from level 4 to level 7 in the saved configuration.
    /// </summary>
    private static void RaiseRateTuningCap(
        GameConfiguration gameConfiguration)
    {
        // The rate tuning configuration is found by the GUID of its plug-in type.
        var plugInConfiguration = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(
                configuration => configuration.TypeId == typeof(RateTuningPlugIn).GUID);

        if (plugInConfiguration is null || string.IsNullOrWhiteSpace(plugInConfiguration.CustomConfiguration))
        {
            return;
        }

        // Kept so the saved text can be restored unchanged whenever the cap is not raised.
        string originalConfiguration = plugInConfiguration.CustomConfiguration;

        // text serialized before the references were ignored may carry object reference constructs, they are removed
        // before the configuration is parsed
        try
        {
            // If the JSON is the literal null, Parse returns null and the original text stays.
            plugInConfiguration.CustomConfiguration =
                WithoutReferences(JsonNode.Parse(originalConfiguration))?.ToJsonString()
                ?? originalConfiguration;
        }
        catch (JsonException)
        {
            // the cap was not raised, so the saved configuration has to keep its original text unnormalized
            plugInConfiguration.CustomConfiguration = originalConfiguration;

            return;
        }

        RateTuningConfiguration? rateTuning;

        try
        {
            // A configuration that cannot be read as RateTuningConfiguration is treated as
            // missing.
            rateTuning = plugInConfiguration.GetConfiguration<RateTuningConfiguration>();
        }
        catch (JsonException)
        {
            rateTuning = null;
        }

        // Only the stock cap of 4 is raised, so a second run finds 7 and leaves the text as it
        // was.
        if (rateTuning?.MaxLifeOptionLevel != PreviousMaximumLevel)
        {
            // the configuration cannot be parsed or keeps a custom cap, the saved text keeps untouched
            plugInConfiguration.CustomConfiguration = originalConfiguration;

            return;
        }

        rateTuning.MaxLifeOptionLevel = NewMaximumLevel;
        // The saved text is re-serialized from the object, so it may differ in form from both the
        // original text and the normalized text.
        plugInConfiguration.SetConfiguration(rateTuning);
    }

    /// <summary>
    /// Removes the preserve object reference constructs from a serialized configuration value.
    /// </summary>
    /// <remarks>
    /// An object which wraps a collection in <c>$values</c> is replaced by the collection, and the <c>$id</c> and
    /// <c>$ref</c> properties are dropped.
    /// </remarks>
    private static JsonNode? WithoutReferences(
        JsonNode? node) => node switch
        {
            JsonObject obj when obj["$values"] is JsonArray values => WithoutReferences(values),
            JsonObject obj => new JsonObject(
                obj
                    .Where(property => property.Key != "$id" && property.Key != "$ref")
                    .Select(property => KeyValuePair.Create(
                        property.Key,
                        WithoutReferences(property.Value)))),
            JsonArray array => new JsonArray(array.Select(WithoutReferences).ToArray()),
            _ => node?.DeepClone()
        };
}
