/*
 * Makes sure a game configuration holds the built-in item stat profiles, gives a profile to every
 * item that has none, and then fits level bonus tables to the items. Apply runs three steps in a
 * fixed order. First it adds the missing built-in profiles. Next it sorts each unprofiled item
 * into a profile by its traits. Last, for each table term of a newly added profile, it picks the
 * table that most items already use, and moves assigned items whose own tables differ onto
 * numbered variant profiles. Items with the same original profile and the same differing tables
 * share one variant.
 */
using System.Globalization;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Items;

/// <summary>Builds and assigns item stat profiles.</summary>
internal static class ItemStatProfiles
{
    /// <summary>Stat requirement attributes that mark an orb or a scroll.</summary>
    private static readonly HashSet<AttributeDefinition> StatRequirements =
    [
        Stats.TotalStrength,
        Stats.TotalAgility,
        Stats.TotalEnergy,
        Stats.TotalVitality,
        Stats.TotalLeadership,
        Stats.TotalStrengthRequirementValue,
        Stats.TotalAgilityRequirementValue,
        Stats.TotalEnergyRequirementValue,
        Stats.TotalVitalityRequirementValue,
        Stats.TotalLeadershipRequirementValue
    ];

    /// <summary>Creates missing profiles and assigns every plain item.</summary>
    public static void Apply(IContext context, GameConfiguration gameConfiguration)
    {
        // Profiles must exist before assignment, or the name lookup in AssignProfiles would fall
        // back to the default for every built-in name.
        List<ItemStatProfile> addedProfiles = AddMissingProfiles(context, gameConfiguration);
        // Only items that had no profile are returned, so items with an existing profile never get
        // moved to a variant later.
        HashSet<ItemDefinition> assignedItems = AssignProfiles(gameConfiguration);
        TakeTheTablesOfTheItems(context, gameConfiguration, addedProfiles, assignedItems);
    }

    /// <summary>Names the first profile that matches an item.</summary>
    internal static string GetProfileName(ItemDefinition item)
    {
        // A missing item slot gives an empty list, so every slot-based check below simply fails
        // for such items.
        ICollection<int> slots = item.ItemSlot?.ItemSlots ?? [];
        // The checks run in order and the first match wins, so ammunition keeps the default
        // profile whatever its group or slots.
        if (item.IsAmmunition)
        {
            return ItemStatProfile.DefaultName;
        }

        // Power-up checks come before the group checks, so an item with a sceptre or book power-up
        // gets that profile even when it sits in a weapon group.
        if (HasPowerUp(item, Stats.ScepterRise))
        {
            return BuiltInItemStatProfiles.Sceptre;
        }

        if (HasPowerUp(item, Stats.BookRise))
        {
            return BuiltInItemStatProfiles.Book;
        }

        // Group 6 gets the shield profile whatever slots it has, and it is tested before the armor
        // slot range.
        if (item.Group == 6)
        {
            return BuiltInItemStatProfiles.Shield;
        }

        // Groups 0 to 5 count as weapons only when they have at least one slot; without slots they
        // fall through to the later checks.
        if (item.Group <= 5 && slots.Count > 0)
        {
            return BuiltInItemStatProfiles.Weapon;
        }

        // Any slot in the inclusive range from helm to boots is enough to make the item armor.
        if (slots.Any(slot => slot >= InventoryConstants.HelmSlot && slot <= InventoryConstants.BootsSlot))
        {
            return BuiltInItemStatProfiles.Armor;
        }

        if (slots.Contains(InventoryConstants.WingsSlot))
        {
            // The wing profile depends only on group and number; a wing-slot item that matches no
            // listed pair gets the default profile.
            return GetWingProfileName(item);
        }

        // A requirement counts only if its minimum is above zero, it has no minimum item level,
        // and no level-dependent requirement exists for the same attribute.
        if (item.Group == 12 && HasBaseRequirement(item, StatRequirements.Contains))
        {
            return BuiltInItemStatProfiles.Orb;
        }

        // Scrolls, unlike orbs, also qualify through a plain level requirement.
        if (item.Group == 15 && HasBaseRequirement(item,
                attribute => attribute == Stats.Level || StatRequirements.Contains(attribute)))
        {
            return BuiltInItemStatProfiles.Scroll;
        }

        // This keeps the Fenrir item on the default profile before the helper check below could
        // claim it.
        if (item.Group == ItemConstants.Fenrir.Group && item.Number == ItemConstants.Fenrir.Number)
        {
            return ItemStatProfile.DefaultName;
        }

        if (item.Group is 13 or 14 && HasBaseRequirement(item, attribute => attribute == Stats.Level))
        {
            return BuiltInItemStatProfiles.Helper;
        }

        return ItemStatProfile.DefaultName;
    }

    /// <summary>Adds the built-in profiles that the configuration misses.</summary>
    private static List<ItemStatProfile> AddMissingProfiles(
        IContext context, GameConfiguration gameConfiguration)
    {
        // Only profiles created in this run are collected, so built-in profiles that already
        // existed never have their tables retuned.
        List<ItemStatProfile> added = [];
        foreach (string name in BuiltInItemStatProfiles.Names)
        {
            // Matching is by name alone, so an existing profile with a built-in name is kept as it
            // is, even if its content differs.
            if (gameConfiguration.ItemStatProfiles.Any(profile => profile.Name == name))
            {
                continue;
            }

            ItemStatProfile profile = context.CreateNew<ItemStatProfile>();
            profile.Name = name;
            // The table lookup passed here throws for an unknown resource key and yields null when
            // no table has the resolved name.
            BuiltInItemStatProfiles.Fill(profile,
                () => context.CreateNew<ItemStatTerms>(),
                () => context.CreateNew<ItemRequirementFormula>(),
                table => FindTable(gameConfiguration, table),
                attribute => attribute.GetPersistent(gameConfiguration));
            gameConfiguration.ItemStatProfiles.Add(profile);
            added.Add(profile);
        }

        return added;
    }

    /// <summary>Gives the items without a profile one that matches them.</summary>
    private static HashSet<ItemDefinition> AssignProfiles(GameConfiguration gameConfiguration)
    {
        // A profile with the default name must exist, otherwise First throws.
        ItemStatProfile defaultProfile = gameConfiguration.ItemStatProfiles.First(profile =>
            profile.Name == ItemStatProfile.DefaultName);
        // The set is taken before the loop, so it records exactly which items were unprofiled,
        // independent of the assignments made next.
        HashSet<ItemDefinition> assignedItems = gameConfiguration.Items.Where(item => item.StatProfile is null)
            .ToHashSet();
        foreach (ItemDefinition item in assignedItems)
        {
            string name = GetProfileName(item);
            // A name that matches no profile falls back to the default profile.
            item.StatProfile = gameConfiguration.ItemStatProfiles.FirstOrDefault(profile =>
                profile.Name == name) ?? defaultProfile;
        }

        return assignedItems;
    }

    /// <summary>Takes the most common item tables into the added profiles and gives items with other tables a variant profile.</summary>
    private static void TakeTheTablesOfTheItems(
        IContext context,
        GameConfiguration gameConfiguration,
        List<ItemStatProfile> addedProfiles,
        HashSet<ItemDefinition> assignedItems)
    {
        ItemStatProfile defaultProfile = gameConfiguration.ItemStatProfiles.First(profile =>
            profile.Name == ItemStatProfile.DefaultName);
        // The result pairs each table-state term that has an attribute with its own profile, drawn
        // only from the added profiles.
        List<(ItemStatProfile Profile, ItemStatTerms Terms)> topLevelTables = addedProfiles.SelectMany(profile =>
                profile.StatTerms.Where(terms => terms.TableState == ItemStatTermState.Table && terms.Attribute is not null)
                    .Select(terms => (profile, terms)))
            .ToList();
        foreach ((ItemStatProfile profile, ItemStatTerms terms) in topLevelTables)
        {
            // All items count here, not just the assigned ones. An item whose profile has no
            // active term for the attribute counts toward the default profile. Nulls from
            // GetTableOfItem, meaning no table or an ambiguous one, are dropped.
            List<ItemLevelBonusTable> itemTables = gameConfiguration.Items
                .Where(item => GetProfileOfTable(item.StatProfile!, terms.Attribute!, defaultProfile) == profile)
                .Select(item => GetTableOfItem(item, terms.Attribute!))
                .OfType<ItemLevelBonusTable>()
                .ToList();
            if (itemTables.Count > 0)
            {
                // The most frequent table wins. For example, tables A, A, B give A. On a tie the
                // current table is preferred, then the name that sorts first ordinally.
                terms.Table = itemTables.GroupBy(table => table)
                    .OrderByDescending(group => group.Count())
                    .ThenByDescending(group => group.Key == terms.Table)
                    .ThenBy(group => group.Key.Name.ValueInNeutralLanguage, StringComparer.Ordinal)
                    .First().Key;
            }
        }

        // Each attribute appears once even if several added profiles have a table term for it.
        List<AttributeDefinition> tableAttributes = topLevelTables.Select(tableTerm => tableTerm.Terms.Attribute!)
            .Distinct()
            .ToList();
        List<(ItemStatProfile Original,
            List<(AttributeDefinition Attribute, ItemLevelBonusTable? Table)> Tables,
            ItemStatProfile Variant)> variants = [];
        // Sorting by group and number makes variant numbering repeatable between runs.
        foreach (ItemDefinition item in assignedItems.OrderBy(item => item.Group).ThenBy(item => item.Number))
        {
            ItemStatProfile? profile = item.StatProfile;
            // Only tables that exist on the item and differ from what its profile or the default
            // profile supplies are kept. A profile without a table differs from any item table.
            var ownTables = tableAttributes.Select(attribute =>
                    (Attribute: attribute, Table: GetTableOfItem(item, attribute)))
                .Where(own => own.Table is not null &&
                              own.Table != GetTableOfProfile(profile!, own.Attribute, defaultProfile))
                .Select(own => (own.Attribute, own.Table))
                .ToList();
            if (ownTables.Count == 0)
            {
                continue;
            }

            // FirstOrDefault on the tuple list yields a default tuple whose Variant is null, which
            // triggers creation. SequenceEqual works because every list follows the order of
            // tableAttributes.
            ItemStatProfile? variant = variants.FirstOrDefault(v =>
                    v.Original == profile && v.Tables.SequenceEqual(ownTables))
                .Variant
                ?? CreateVariant(context, gameConfiguration, profile!, ownTables);
            // Only a newly created variant is recorded, so later items with the same profile and
            // tables reuse it.
            if (!variants.Any(v => v.Original == profile && v.Tables.SequenceEqual(ownTables)))
            {
                variants.Add((profile!, ownTables, variant));
            }

            item.StatProfile = variant;
        }
    }

    /// <summary>Returns the table of an item for an attribute.</summary>
    private static ItemLevelBonusTable? GetTableOfItem(ItemDefinition item, AttributeDefinition attribute)
    {
        // Two distinct tables are enough to show ambiguity, so Take(2) stops early.
        List<ItemLevelBonusTable> tables = item.BasePowerUpAttributes
            .Where(powerUp => powerUp.TargetAttribute == attribute && powerUp.BonusPerLevelTable is not null)
            .Select(powerUp => powerUp.BonusPerLevelTable!)
            .Distinct()
            .Take(2)
            .ToList();
        // Zero tables or more than one distinct table both give null.
        return tables.Count == 1 ? tables[0] : null;
    }

    /// <summary>Returns the table of a profile for an attribute.</summary>
    private static ItemLevelBonusTable? GetTableOfProfile(
        ItemStatProfile profile, AttributeDefinition attribute, ItemStatProfile defaultProfile)
    {
        // The terms come from whichever profile owns the attribute, the item's own or the default,
        // matching how tables were counted above.
        ItemStatTerms? terms = GetProfileOfTable(profile, attribute, defaultProfile).StatTerms
            .FirstOrDefault(t => t.Attribute == attribute);
        // Terms in any state other than Table give no table.
        return terms is { TableState: ItemStatTermState.Table } ? terms.Table : null;
    }

    /// <summary>Creates a profile for an item with tables that differ from their type.</summary>
    private static ItemStatProfile CreateVariant(
        IContext context,
        GameConfiguration gameConfiguration,
        ItemStatProfile profile,
        List<(AttributeDefinition Attribute, ItemLevelBonusTable? Table)> tables)
    {
        // Trailing digits are stripped so variants of variants share one base. For example,
        // "Armor2" becomes "Armor"; if "Armor2" exists, the new name is "Armor3".
        string baseName = profile.Name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        int number = 2;
        while (gameConfiguration.ItemStatProfiles.Any(p => p.Name == baseName + number.ToString()))
        {
            number++;
        }

        ItemStatProfile variant = context.CreateNew<ItemStatProfile>();
        variant.Name = baseName + number.ToString();
        variant.LevelPerItemLevel = profile.LevelPerItemLevel;
        variant.ExcellentLevelAdd = profile.ExcellentLevelAdd;
        variant.StrengthPerOptionLevel = profile.StrengthPerOptionLevel;
        foreach (ItemStatTerms terms in profile.StatTerms)
        {
            ItemStatTerms copy = context.CreateNew<ItemStatTerms>();
            // Each term and formula gets a new object, so setting tables below changes only the
            // variant's copies.
            copy.AssignValuesOf(terms, gameConfiguration);
            variant.StatTerms.Add(copy);
        }

        foreach (ItemRequirementFormula formula in profile.RequirementFormulas)
        {
            ItemRequirementFormula copy = context.CreateNew<ItemRequirementFormula>();
            copy.AssignValuesOf(formula, gameConfiguration);
            variant.RequirementFormulas.Add(copy);
        }

        foreach ((AttributeDefinition attribute, ItemLevelBonusTable? table) in tables)
        {
            // An attribute without a term in the copied profile gets a new term.
            ItemStatTerms? terms = variant.StatTerms.FirstOrDefault(t => t.Attribute == attribute);
            if (terms is null)
            {
                terms = context.CreateNew<ItemStatTerms>();
                terms.Attribute = attribute;
                variant.StatTerms.Add(terms);
            }

            terms.TableState = ItemStatTermState.Table;
            terms.Table = table;
        }

        // Adding the variant to the configuration lets the next name search skip its number.
        gameConfiguration.ItemStatProfiles.Add(variant);
        return variant;
    }

    /// <summary>Returns the profile whose table an attribute belongs to.</summary>
    private static ItemStatProfile GetProfileOfTable(
        ItemStatProfile profile, AttributeDefinition attribute, ItemStatProfile defaultProfile) =>
        profile.StatTerms.Any(t => t.Attribute == attribute && t.TableState != ItemStatTermState.None)
            ? profile
            : defaultProfile;

    /// <summary>Finds a level bonus table by its resource key.</summary>
    private static ItemLevelBonusTable FindTable(GameConfiguration gameConfiguration, string tableKey)
    {
        // The key is resolved in the invariant culture; a key missing from the resources throws.
        string neutralName = LevelBonusNames.ResourceManager.GetString(tableKey, CultureInfo.InvariantCulture)
                             ?? throw new ArgumentOutOfRangeException(nameof(tableKey), tableKey,
                                 "The level bonus names have no such key.");
        // When no table has that neutral name, the result is null despite the non-nullable return
        // type.
        return gameConfiguration.ItemLevelBonusTables.FirstOrDefault(t =>
                   t.Name.ValueInNeutralLanguage == neutralName)!;
    }

    /// <summary>Returns the built-in wing profile of a wing item.</summary>
    private static string GetWingProfileName(ItemDefinition item) => (item.Group, item.Number) switch
    {
        (12, >= 0 and <= 2) or (12, 41) => BuiltInItemStatProfiles.FirstTierWing,
        (12, >= 3 and <= 6) or (12, 42) => BuiltInItemStatProfiles.SecondTierWing,
        (12, >= 36 and <= 40) or (12, 43) or (12, 50) => BuiltInItemStatProfiles.ThirdTierWing,
        (12, 49) or (13, 30) => BuiltInItemStatProfiles.SecondTierCape,
        (12, >= 130 and <= 135) => BuiltInItemStatProfiles.SmallWing,
        _ => ItemStatProfile.DefaultName
    };

    /// <summary>Checks whether an item has a certain power-up.</summary>
    private static bool HasPowerUp(ItemDefinition item, AttributeDefinition attribute) =>
        item.BasePowerUpAttributes.Any(powerUp => powerUp.TargetAttribute == attribute);

    /// <summary>Checks whether an item has a base requirement with a wanted attribute.</summary>
    private static bool HasBaseRequirement(
        ItemDefinition item, Func<AttributeDefinition, bool> isWanted) =>
        item.Requirements.Any(requirement =>
            requirement.Attribute is { } attribute && isWanted(attribute) &&
            requirement.MinimumValue > 0 &&
            requirement.MinimumItemLevel is null &&
            !item.Requirements.Any(t => t.Attribute == attribute && t.MinimumItemLevel is not null));
}
