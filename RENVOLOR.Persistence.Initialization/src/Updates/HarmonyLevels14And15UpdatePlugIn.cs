/*
 * Extends the jewel of harmony item options with entries for the item levels 14 and 15, using each
 * option's existing level-13 entry as the template. ApplyAsync only calls AddLevels. AddLevels
 * walks the static Values table, which CreateValues builds once. For each row it finds the
 * matching option by an id derived from the option number and option level. It then adds a
 * level-14 entry carrying SourcePercentage and a level-15 entry carrying HarmonyPercentage. Levels
 * that already exist are left alone, so running the update again adds no duplicates.
 */
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Update adding the bonus values of the upgrade levels 14 and 15 for the jewel of harmony options,
/// based on the existing options of level 13.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("F48B2E06-91D7-4A3C-B5E8-2D6C0F7A1934")]
public class HarmonyLevels14And15UpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Jewel of harmony values for items +14 and +15 (Season 6/9 server suites)";
    internal const string PlugInDescription = "Adds the harmony option values of the levels 14 and 15 which the Season 6/9 server suites have.";

    /// <summary>
    /// For every option number and option level the values of the item levels 14 and 15.
    /// </summary>
    internal static IReadOnlyList<(short OptionNumber, int Level, float SourcePercentage, float HarmonyPercentage)> Values { get; } = CreateValues();

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 21, 16, 40, 0, DateTimeKind.Utc);

    internal static void AddLevels(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        foreach (var (itemOptionNumber, level, sourcePercentage, harmonyPercentage) in Values)
        {
            // The id is built from the option number and the option level of the row, which runs
            // from 1 to 10 in the table, so the unchecked cast to short keeps the value.
            var optionId = GuidHelper.CreateGuid<IncreasableItemOption>(itemOptionNumber, unchecked((short)level));
            var option = gameConfiguration.ItemOptions
                .SelectMany(d => d.PossibleOptions)
                .FirstOrDefault(o => o.GetId() == optionId);
            // The level-13 entry supplies the target attribute and the aggregate type for the new
            // levels; only the numeric values come from the table.
            var sourceOption = option?.LevelDependentOptions.FirstOrDefault(l => l.Level == 13);
            var powerUp = sourceOption?.PowerUpDefinition?.Boost;

            // A row whose option or level-13 boost can't be found is skipped entirely, so neither
            // level 14 nor level 15 is added for it.
            if (option is null || powerUp is null)
            {
                continue;
            }

            var newLevels = new (int Level, float Percentage)[]
            {
                (14, sourcePercentage),
                (15, harmonyPercentage)
            };

            foreach (var (newLevel, percentage) in newLevels)
            {
                // Checked per level, so an option that already has level 14 but not 15 still gets
                // its level-15 entry.
                if (option.LevelDependentOptions.Any(l => l.Level == newLevel))
                {
                    continue;
                }

                var levelDependentOption = context.CreateNew<ItemOptionOfLevel>();

                levelDependentOption.Level = newLevel;
                // The new option level also becomes the minimum item level, so the level-15 value
                // applies only to items of level 15.
                levelDependentOption.RequiredItemLevel = newLevel;

                var powerUpDefinition = context.CreateNew<PowerUpDefinition>();

                // Both are non-null here because powerUp was read through them and the null case
                // returned above.
                powerUpDefinition.TargetAttribute = sourceOption!.PowerUpDefinition!.TargetAttribute;
                powerUpDefinition.Boost = context.CreateNew<PowerUpDefinitionValue>();
                powerUpDefinition.Boost.ConstantValue!.Value = percentage;
                // Copying the aggregate type makes levels 14 and 15 combine with other bonuses the
                // same way level 13 does.
                powerUpDefinition.Boost.ConstantValue!.AggregateType = powerUp.ConstantValue!.AggregateType;

                levelDependentOption.PowerUpDefinition = powerUpDefinition;

                option.LevelDependentOptions.Add(levelDependentOption);
            }
        }
    }

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Runs synchronously, so the completed task is returned right after.
        AddLevels(context, gameConfiguration);

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Yields 34 rows: 10 physical, 8 defense, and 8 each for wizardry and curse.
    /// </summary>
    private static List<(short OptionNumber, int Level, float SourcePercentage, float HarmonyPercentage)> CreateValues()
    {
        var values = new List<(short OptionNumber, int Level, float SourcePercentage, float HarmonyPercentage)>()
        {
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 1, 23, 26),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 2, 32, 35),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 3, 43, 46),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 4, 43, 46),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 5, 22, 25),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 6, 33, 36),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 7, 24, 26),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 8, 16, 18),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 9, 11, 12),
            (ItemOptionDefinitionNumbers.HarmonyPhysical, 10, 0.12f, 0.14f),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 1, 28, 31),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 2, 28, 31),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 3, 32, 34),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 4, 9, 10),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 5, 6, 7),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 6, 10, 12),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 7, 0.08f, 0.09f),
            (ItemOptionDefinitionNumbers.HarmonyDefense, 8, 0.06f, 0.07f)
        };

        // Wizardry and curse options have the same values.
        foreach (var itemOptionNumber in new[] { ItemOptionDefinitionNumbers.HarmonyWizardry, ItemOptionDefinitionNumbers.HarmonyCurse })
        {
            // Example: for option level 2 of the wizardry option, level 14 gets 43 and level 15
            // gets 46; the curse option receives the same pair.
            values.AddRange(
            [
                (itemOptionNumber, 1, 33f, 35f),
                (itemOptionNumber, 2, 43f, 46f),
                (itemOptionNumber, 3, 43f, 46f),
                (itemOptionNumber, 4, 33f, 36f),
                (itemOptionNumber, 5, 30f, 32f),
                (itemOptionNumber, 6, 15f, 17f),
                (itemOptionNumber, 7, 15f, 16f),
                (itemOptionNumber, 8, 0.17f, 0.19f)
            ]);
        }

        // Stored once in the static Values property and shared by every run of AddLevels.
        return values;
    }
}
