using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Items;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

using Microsoft.Extensions.Logging.Abstractions;

using System.ComponentModel.DataAnnotations;
using AttributeDefinition = RENVOLOR.AttributeSystem.AttributeDefinition;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that applies the server-side data corrections to the <see cref="VersionSeasonSix"/> data: the ones of
/// <see cref="AuditDataFixesUpdatePlugInBase"/>, plus the normal item drops of the blue boxes and corrected values of some item options.
/// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Name),
             Description = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    [System.Runtime.InteropServices.Guid("3E5B6C41-8A0D-4B7E-9C2F-6D1A4E8B7F21")]
    public class AuditDataFixesUpdatePlugInSeason6 : AuditDataFixesUpdatePlugInBase
    {
        /// <summary>
        /// Numbers of the armor sets whose parts the blue boxes can drop.
        /// </summary>
        private static readonly short[] BlueBoxArmorSets =
        [
            17, 24, 37, 38
        ];

        /// <summary>
        /// Items (group and number) the blue boxes can drop.
        /// </summary>
        private static readonly (byte ItemGroup, short Number)[] BlueBoxItems =
        [
            (0, 20),
            (0, 25),
            (0, 31),
            (2, 11),
            (2, 15),
            (4, 17),
            (4, 22),
            (5, 9),
            (5, 13),
            (10, 21),
            (11, 21),
            (10, 22),
            (11, 22),
            (12, 15),
            (14, 13),
            (14, 14),
            (14, 16),
            (14, 22),
            (14, 42)
        ];
    /// <inheritdoc />
        public override string Name => PlugInResources.AuditDataFixesUpdatePlugIn_Name;

    /// <inheritdoc />
        public override string Description => PlugInResources.AuditDataFixesUpdatePlugIn_Description;

    /// <inheritdoc />
        public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

        /// <summary>
        /// The minimum maximum shield value of the guardian option number 11.
        /// </summary>
        private const float GuardianBootsShield = 700f;

        /// <inheritdoc />
        protected override void ApplyVersionFixes(IContext context, GameConfiguration gameConfiguration)
        {
            // The blue box drops are added before the option values are corrected.
            AttachBlueBoxNormalItems(context, gameConfiguration);

            // Excellent damage chance values of the item set options which were stored as percents are converted into fractions
            foreach (var option in gameConfiguration.ItemSetGroups.Select(set => set.Options)
                                                    .OfType<ItemOptionDefinition>()
                                                    .SelectMany(options => options.PossibleOptions))
            {
                // Only values of 1 or more count as percents, so a fraction already stored is not
                // divided again: 10 becomes 0.1, while 0.1 stays.
                if (option.PowerUpDefinition is { TargetAttribute: { } targetAttribute, Boost.ConstantValue: { } value }
                    && targetAttribute == Stats.ExcellentDamageChance
                    && value.Value >= 1f)
                {
                    value.Value /= 100f;
                }
            }

            // The guardian option number 11 gets at least the maximum shield value of GuardianBootsShield
            foreach (var option in gameConfiguration.ItemOptions.SelectMany(option => option.PossibleOptions))
            {
                // The value is only raised, never lowered: 500 becomes 700, while a configured 900
                // stays.
                if (option.OptionType == ItemOptionTypes.GuardianOption && option.Number == 11
                    && option.PowerUpDefinition is { TargetAttribute: { } targetAttribute, Boost.ConstantValue: { } value }
                    && targetAttribute == Stats.MaximumShield
                    && value.Value < GuardianBootsShield)
                {
                    value.Value = GuardianBootsShield;
                }
            }
        }

        /// <summary>
        /// Adds a normal item drop group to the blue boxes (item levels 0 and 1) which don't have one yet. The group drops the
        /// <see cref="BlueBoxItems"/> and the parts of the <see cref="BlueBoxArmorSets"/> which are defined in the configuration.
        /// </summary>
        private static void AttachBlueBoxNormalItems(IContext context, GameConfiguration gameConfiguration)
        {
            // The item group 14 number 34 holds the box drops; without it nothing is added.
            if (gameConfiguration.Items.FirstOrDefault(i => i is { Group: 14, Number: 34 })
                is not { } chocolateBox)
            {
                return;
            }

            // Each item level of that item is its own box, with its own normal item group and
            // description.
            var boxLevels = new[]
            {
                (Level: 0, Description: LocalizedStringResourceExtensions.FromResource(() => ItemDropDescriptions.BlueChocolateBoxNormalItems)),
                (Level: 1, Description: LocalizedStringResourceExtensions.FromResource(() => ItemDropDescriptions.DeepBlueCandyBoxNormalItems))
            };

            foreach (var (level, descriptionValue) in boxLevels)
            {
                // A level which already has a normal item group is skipped, so no second group is
                // added on a later run or when the data already had one.
                if (chocolateBox.DropItems.OfType<ItemDropItemGroup>()
                                .Any(group => group.ItemType == SpecialItemType.NormalItem && group.SourceItemLevel == level))
                {
                    continue;
                }

                var normalItemsGroup = context.CreateNew<ItemDropItemGroup>();
                normalItemsGroup.ItemType = SpecialItemType.NormalItem;
                normalItemsGroup.SourceItemLevel = (byte)level;
                normalItemsGroup.Chance = 0.4;
                normalItemsGroup.Description = descriptionValue;
                normalItemsGroup.MinimumLevel = 6;
                normalItemsGroup.MaximumLevel = 9;
                normalItemsGroup.DropEffect = ItemDropEffect.RandomItemDrop;

                // Each armor set number gives five parts, one per armor group, all sharing that
                // number: the 4 sets give 20 entries, which with the 19 BlueBoxItems makes 39
                // candidates.
                var possibleItems = BlueBoxItems.Concat(BlueBoxArmorSets
                    .SelectMany(set => new[]
                    {
                        ItemGroups.Helm, ItemGroups.Armor, ItemGroups.Pants, ItemGroups.Gloves, ItemGroups.Boots
                    }.Select(part => ((byte)part, set))));

                foreach (var (itemGroup, number) in possibleItems)
                {
                    // Candidates not defined in the configuration are skipped, and Contains keeps
                    // a definition from being added twice.
                    if (gameConfiguration.Items.FirstOrDefault(i => i.Group == itemGroup && i.Number == number) is { } itemDefinition
                        && !normalItemsGroup.PossibleItems.Contains(itemDefinition))
                    {
                        normalItemsGroup.PossibleItems.Add(itemDefinition);
                    }
                }

                chocolateBox.DropItems.Add(normalItemsGroup);
            }
        }
    }
