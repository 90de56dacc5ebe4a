using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Replaces the one 0.1 % jewel group of the base server suite by the per-monster-level jewel drops which the
/// live Season 6/9 server suites use: from monster level 10 to 149 one of the five jewels (Bless, Soul, Life,
/// Creation, Guardian) drops by a small chance which grows with the monster level, and from level 150 upwards
/// each jewel drops by 0.01 %.
/// </summary>
/// <remarks>
/// The one group keeps its other possible items and drops them at a remaining chance of 0.05 %.
/// The bands are groups with the base group number 74 and up, keyed <c>JewelByMonsterLevel</c>
/// in the group description resource.
/// </remarks>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("E2B7C914-5A3F-4D68-8B01-C6F49D2E7A53")]
public class JewelDropsByMonsterLevelUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// Shown as the plug-in's name. It also appears in the Display attribute.
    /// </summary>
    internal const string PlugInName = "Jewel drops by monster level (Season 6/9 server suites)";
    internal const string PlugInDescription =
        "The five jewels drop by monster level band as in the Season 6/9 server suites instead of one 0.1 % group.";

    /// <summary>The base group number which the jewel bands are built on.</summary>
    internal const short GroupNumber = 74;

    /// <summary>The monster level from which each jewel drops by the fixed high level chance.</summary>
    internal const byte HighLevel = 150;

    /// <summary>The drop chance per jewel from <see cref="HighLevel"/> upwards (0.01 %).</summary>
    internal const double HighLevelChancePerJewel = 0.0001;

    /// <summary>The drop chance the one 0.1 % group keeps for its other items.</summary>
    internal const double RemainingOldGroupChance = 0.0005;

    /// <summary>The jewel bands from the Season 6/9 server suites.</summary>
    internal static IReadOnlyList<(byte From, byte To, byte Group, short Number, double Chance)> Bands { get; } =
    [
        (10, 19, 14, 16, 0.001963), // Jewel of Life
        (20, 29, 14, 13, 0.000089), (20, 29, 14, 16, 0.001681), // Bless, Life
        (30, 39, 14, 13, 0.000371), (30, 39, 14, 14, 0.000333), (30, 39, 14, 16, 0.001952), // Bless, Soul, Life
        (40, 49, 14, 13, 0.000792), (40, 49, 14, 14, 0.000797), (40, 49, 14, 16, 0.003985), // Bless, Soul, Life
        (50, 59, 14, 13, 0.000728), (50, 59, 14, 14, 0.000708), (50, 59, 14, 16, 0.003602), // Bless, Soul, Life
        (60, 69, 14, 13, 0.000954), (60, 69, 14, 14, 0.000964), (60, 69, 14, 16, 0.003274), // Bless, Soul, Life
        (70, 79, 14, 13, 0.000748), (70, 79, 14, 14, 0.000781), // Bless, Soul
        (70, 79, 14, 22, 0.000562), (70, 79, 12, 15, 0.000093), // Creation, Guardian
        (80, 89, 14, 13, 0.001098), (80, 89, 14, 14, 0.001084), // Bless, Soul
        (80, 89, 14, 22, 0.001100), (80, 89, 12, 15, 0.001086), // Creation, Guardian
        (90, 99, 14, 13, 0.000893), (90, 99, 14, 14, 0.000892), // Bless, Soul
        (90, 99, 14, 22, 0.000885), (90, 99, 12, 15, 0.000879), // Creation, Guardian
        (100, 109, 14, 13, 0.000633), (100, 109, 14, 14, 0.000635), // Bless, Soul
        (100, 109, 14, 22, 0.000644), (100, 109, 12, 15, 0.000626), // Creation, Guardian
        (110, 119, 14, 13, 0.000845), (110, 119, 14, 14, 0.000853), // Bless, Soul
        (110, 119, 14, 22, 0.000846), (110, 119, 12, 15, 0.000872), // Creation, Guardian
        (120, 129, 14, 13, 0.001708), (120, 129, 14, 14, 0.001718), // Bless, Soul
        (120, 129, 14, 22, 0.001722), (120, 129, 12, 15, 0.001708), // Creation, Guardian
        (130, 139, 14, 13, 0.001452), (130, 139, 14, 14, 0.001473), // Bless, Soul
        (130, 139, 14, 22, 0.001462), (130, 139, 12, 15, 0.001476), // Creation, Guardian
        (140, 149, 14, 13, 0.001526), (140, 149, 14, 14, 0.001536), // Bless, Soul
        (140, 149, 14, 22, 0.001547), (140, 149, 12, 15, 0.001541) // Creation, Guardian
    ];

    /// <summary>The jewels the bands drop: Bless, Soul, Life, Creation, Guardian.</summary>
    internal static IReadOnlyList<(byte Group, short Number)> Jewels { get; } =
    [
        (14, 13), // Jewel of Bless
        (14, 14), // Jewel of Soul
        (14, 16), // Jewel of Life
        (14, 22), // Jewel of Creation
        (12, 15) // Jewel of Guardian
    ];

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 21, 17, 30, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // The work is done synchronously in Apply, which is internal so that it can be called
        // without the async wrapper.
        Apply(context, gameConfiguration);

        return ValueTask.CompletedTask;
    }

    internal static void Apply(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Looks up the single shared jewel group by its stable id, derived from group number 4.
        Guid oldGroupId = GuidHelper.CreateGuid<DropItemGroup>(4);
        DropItemGroup? oldGroup = gameConfiguration.DropItemGroups.FirstOrDefault(g => g.GetId() == oldGroupId);

        // Skips the update if the shared group is missing or its chance no longer equals 0.001,
        // which means the host changed it. A 1E-7 tolerance absorbs floating point noise. It also
        // skips if the first band group (74, 0) already exists, so running the update twice adds
        // nothing.
        if (oldGroup is null || Math.Abs(oldGroup.Chance - 0.001) > 1E-7 ||
            gameConfiguration.DropItemGroups.Any(
                g => g.GetId() == GuidHelper.CreateGuid<DropItemGroup>(GroupNumber, 0)))
        {
            return;
        }

        // The order of Jewels is kept. Jewels that are not defined in the item list are dropped
        // here and get no groups at all.
        List<ItemDefinition> jewels = Jewels
            .Select(j => gameConfiguration.Items.FirstOrDefault(i => i.Group == j.Group && i.Number == j.Number))
            .OfType<ItemDefinition>()
            .ToList();

        foreach (ItemDefinition jewel in jewels)
        {
            // Removed so that the jewels stop dropping from the shared group and drop only from
            // their band groups.
            oldGroup.PossibleItems.Remove(jewel);
        }

        // the jewels drop by their bands, the other possible items keep dropping at the remaining chance
        oldGroup.Chance = RemainingOldGroupChance;

        // Collected before any band group exists. The new groups go only onto the maps that used
        // the shared group.
        List<GameMapDefinition> maps = gameConfiguration.Maps
            .Where(m => m.DropItemGroups.Contains(oldGroup))
            .ToList();

        // Each band entry gets one sub number, from 0 to 46 for the 47 entries. The sub numbers of
        // the level 150 groups start at 47.
        short subNumber = 0;

        // Each entry is its own group, so the jewels of one band roll independently. At monster
        // level 45, for example, Bless drops at 0.0792 %, Soul at 0.0797 % and Life at 0.3985 %.
        foreach ((byte from, byte to, byte group, short number, double chance) in Bands)
        {
            ItemDefinition? jewel = jewels.FirstOrDefault(j => j.Group == group && j.Number == number);

            if (jewel is not null)
            {
                // The key looks like "JewelByMonsterLevelJewelOfBless20To29".
                CreateGroup(
                    subNumber,
                    $"JewelByMonsterLevel{ResourceKeyOf(jewel)}{from}To{to}",
                    from,
                    to,
                    chance,
                    jewel);
            }

            // Counted even when the jewel is missing, so every band keeps the same group id
            // whichever jewels exist.
            subNumber++;
        }

        // One group per existing jewel from level 150 up. With all five jewels that adds up to 5 ×
        // 0.01 % = 0.05 % combined.
        foreach (ItemDefinition jewel in jewels)
        {
            // A null maximum level leaves these groups without an upper monster level. Their sub
            // numbers depend on how many jewels were found.
            CreateGroup(
                subNumber++,
                $"JewelByMonsterLevel{ResourceKeyOf(jewel)}From{HighLevel}",
                HighLevel,
                null,
                HighLevelChancePerJewel,
                jewel);
        }

        // Captures context, gameConfiguration and the maps collected above.
        void CreateGroup(
            short subNumber,
            string descriptionKey,
            byte minimumLevel,
            byte? maximumLevel,
            double chance,
            ItemDefinition jewel)
        {
            DropItemGroup group = context.CreateNew<DropItemGroup>();

            // Ids are built from (74, sub number). The (74, 0) id is what the guard above checks
            // to detect a previous run.
            GuidHelper.SetGuid(group, GroupNumber, subNumber);
            group.Description = DropGroupDescriptions.ResourceManager.GetLocalizedString(descriptionKey);
            group.Chance = chance;
            group.MinimumMonsterLevel = minimumLevel;
            group.MaximumMonsterLevel = maximumLevel;
            group.ItemType = SpecialItemType.Jewel;
            group.PossibleItems.Add(jewel);

            gameConfiguration.DropItemGroups.Add(group);

            // The same group instance is added to every map that held the shared group.
            foreach (GameMapDefinition map in maps)
            {
                map.DropItemGroups.Add(group);
            }
        }
    }

    /// <summary>
    /// The resource key of a jewel's name within the item names resource, without localization.
    /// </summary>
    private static string ResourceKeyOf(
        ItemDefinition jewel) => (jewel.Group, jewel.Number) switch
        {
            (14, 13) => "JewelOfBless",
            (14, 14) => "JewelOfSoul",
            (14, 16) => "JewelOfLife",
            (14, 22) => "JewelOfCreation",
            _ => "JewelOfChaos"
        };
}
