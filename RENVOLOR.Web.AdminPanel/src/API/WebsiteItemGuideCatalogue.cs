/*
 * Builds a read-only cross-reference of active items, spawned NPCs, their crafting recipes and box
 * contents from one game configuration, then serves paged views of it with English and Vietnamese
 * names. The constructor computes every index once: sorted items grouped by group number, one row
 * per map and monster pair, recipes taken from those spawned NPCs, and a lookup from a contained
 * item to the boxes holding it. Read picks a group, an item page and a recipe page, then hands the
 * chosen item and recipe to Item and Mix for detail views. Nested lists are capped by the size
 * constants.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Items = RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Publishes a closed snapshot of item sources and crafting recipes from the live configuration.
/// </summary>
public sealed class WebsiteItemGuideCatalogue
{
    /// <summary>
    /// Shared by item pages and recipe pages; page numbers are 1-based.
    /// </summary>
    private const int PageSize = 24;
    /// <summary>
    /// Item fetches one row more than this so it can report that sources were cut off.
    /// </summary>
    private const int MaximumSources = 24;
    private const int MaximumDetails = 16;
    /// <summary>
    /// Both the cap and the fallback for a recipe's maximum success percent.
    /// </summary>
    private const int FullPercentage = 100;
    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
    private static readonly CultureInfo Vietnamese = CultureInfo.GetCultureInfo("vi");

    private readonly GameConfiguration _configuration;
    private readonly bool _boxesEnabled;
    /// <summary>
    /// Active items with non-negative numbers, sorted by group then number; DistinctBy keeps the
    /// first definition for each group and number pair.
    /// </summary>
    private readonly Items.ItemDefinition[] _items;
    /// <summary>
    /// Keys keep first-seen order, so they come out ascending because _items is already sorted.
    /// </summary>
    private readonly ILookup<int, Items.ItemDefinition> _groups;
    /// <summary>
    /// One row per map and monster number pair, in map number order, holding only spawns with a
    /// positive quantity and an active monster.
    /// </summary>
    private readonly (GameMapDefinition map, MonsterDefinition monster, int? level)[] _spawned;
    /// <summary>
    /// The position in this array is the public recipe index that Read accepts and returns.
    /// </summary>
    private readonly Recipe[] _mixes;
    /// <summary>
    /// Keyed by the contained item's group and number; empty when boxes are disabled.
    /// </summary>
    private readonly ILookup<(byte Group, short Number), BoxInput> _boxInputs;

    /// <summary>
    /// Creates the immutable cross-reference index for one published configuration.
    /// </summary>
    public WebsiteItemGuideCatalogue(GameConfiguration configuration, IEnumerable<GameMapDefinition> maps, bool boxesEnabled)
    {
        _configuration = configuration;
        _boxesEnabled = boxesEnabled;
        _items = configuration.Items
            .Where(item => item.IsActive && item.Number >= 0)
            .OrderBy(item => item.Group)
            .ThenBy(item => item.Number)
            .DistinctBy(item => (item.Group, item.Number))
            .ToArray();
        // The int key matches the int? group that Read receives.
        _groups = _items.ToLookup(item => (int)item.Group);
        _spawned = maps
            .Where(map => map.IsActive)
            .OrderBy(map => map.Number)
            .SelectMany(map => map.MonsterSpawns
                .Where(spawn => spawn.Quantity > 0 && spawn.MonsterDefinition?.IsActive == true)
                .Select(spawn => (map, spawn.MonsterDefinition!, MonsterLevel(spawn.MonsterDefinition))))
            .DistinctBy(row => (row.map.Number, row.Item2.Number))
            .ToArray();
        _mixes = _spawned
            .GroupBy(row => row.Item2.Number)
            .OrderBy(group => group.Key)
            .SelectMany(group =>
            {
                // Every row in the group has the same monster number, so the first map's
                // definition stands in for the NPC.
                var npc = group.First().Item2;
                // PublicName is a record, so Distinct drops maps whose English and Vietnamese
                // names are both equal.
                var locations = group.Select(row => Name(row.map.Name)).Distinct().Take(MaximumDetails).ToArray();
                return npc.ItemCraftings
                    .OrderBy(mix => mix.Number)
                    .Select(mix => new Recipe(npc, locations, mix));
            })
            .ToArray();
        // Every pool with a positive chance yields one row per active item it can give, tagged
        // with the box and the pool's source item level.
        IEnumerable<BoxInput> boxInputs = boxesEnabled
            ? _items.SelectMany(box => box.DropItems.Where(HasConfiguredChance).SelectMany(pool =>
                pool.PossibleItems.Where(item => item.IsActive)
                    .Select(item => new BoxInput((item.Group, item.Number), box, pool.SourceItemLevel))))
            : Array.Empty<BoxInput>();
        // An item listed in several pools of one box at the same level shows up only once under
        // that box.
        _boxInputs = boxInputs.DistinctBy(row => (row.Target, row.Box.Group, row.Box.Number, row.Level)).ToLookup(row => row.Target);
    }

    /// <summary>
    /// Reads one page of the item and recipe catalogues, optionally focused on a requested item or recipe.
    /// </summary>
    public object? Read(int? group, int page, int? number, int mixPage, int? mixIndex)
    {
        // Ascending group numbers, because of the ordering in the constructor.
        var groups = _groups.Select(rows => rows.Key).ToArray();
        if (group is not null && !_groups.Contains(group.Value)) return null;

        // With no group requested the lowest group is used; with no items at all this is null and
        // the item list is empty.
        var selectedGroup = group ?? (groups.Length == 0 ? null : groups[0]);
        var selected = selectedGroup is { } groupNumber
            ? _groups[groupNumber].ToArray()
            : Array.Empty<Items.ItemDefinition>();
        int? requestedNumber = number;
        // The item's index inside its sorted group, or -1 when no number was asked for or none
        // matches.
        var selectedItem = requestedNumber is { } data
            ? Array.FindIndex(selected, item => item.Number == data)
            : -1;
        // A requested item that is missing from the group, or a recipe index outside _mixes,
        // yields null instead of a fallback page.
        if ((number is not null && selectedItem < 0) || (mixIndex is { } requestedMix && (requestedMix < 0 || requestedMix >= _mixes.Length))) return null;

        // A found item forces the page that holds it: index 30 gives (30 / 24) + 1 = page 2;
        // otherwise the requested page is clamped.
        var itemPage = selectedItem < 0 ? ClampPage(page, selected.Length) : (selectedItem / PageSize) + 1;
        var mixPageNumber = mixIndex is null ? ClampPage(mixPage, _mixes.Length) : (mixIndex.Value / PageSize) + 1;
        var itemOffset = (itemPage - 1) * PageSize;
        var mixOffset = (mixPageNumber - 1) * PageSize;
        // The detail item is the requested one, or else the first item on the page; it is null for
        // an empty group.
        var item = selected.ElementAtOrDefault(selectedItem < 0 ? itemOffset : selectedItem);
        // The detail recipe is the requested one, or else the first recipe on the page; it is null
        // when there are no recipes.
        var mix = _mixes.ElementAtOrDefault(mixIndex ?? mixOffset);
        return new
        {
            groups,
            group = selectedGroup,
            page = itemPage,
            pages = PageCount(selected.Length),
            items = selected.Skip(itemOffset).Take(PageSize).Select(CatalogueItem).ToArray(),
            item = item is null ? null : Item(item),
            boxesEnabled = _boxesEnabled,
            mixPage = mixPageNumber,
            mixPages = PageCount(_mixes.Length),
            recipes = _mixes.Skip(mixOffset).Take(PageSize).Select((row, offset) => new { index = mixOffset + offset, name = Name(row.Definition.Name), npc = Name(row.Npc.Designation) }).ToArray(),
            mix = mix is null ? null : Mix(mix, mixIndex ?? mixOffset)
        };
    }

    /// <summary>
    /// Trims the value and gives null for null or blank input; a 150-character value is cut to its
    /// first 120 characters.
    /// </summary>
    internal static string? Text(string? value)
    {
        var text = value?.Trim();
        return text is { Length: > 0 } ? text[..Math.Min(120, text.Length)] : null;
    }

    /// <summary>
    /// Ceiling division with a floor of one page: 0 items give 1 page, 25 give 2 and 48 give 2.
    /// </summary>
    private static int PageCount(int total) => Math.Max(1, (total + PageSize - 1) / PageSize);
    private static int ClampPage(int page, int total) => Math.Clamp(page, 1, PageCount(total));

    private sealed record Recipe(MonsterDefinition Npc, PublicName[] Maps, RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting Definition);
    private sealed record PublicName(string? En, string? Vi);

    /// <summary>
    /// Holds a public box reference with its source pool without exposing loot-only settings.
    /// </summary>
    private sealed record BoxInput((byte Group, short Number) Target, Items.ItemDefinition Box, byte Level);

    // A drop pool with no positive weight can never be selected or cause containing boxes to drop.
    private static bool HasConfiguredChance(DropItemGroup group) =>
        double.IsFinite(group.Chance) && group.Chance > 0;

    /// <summary>
    /// Matches by group and number, not by reference; a pool without a positive chance never
    /// matches.
    /// </summary>
    private static bool IsItemInPool(DropItemGroup group, Items.ItemDefinition item) =>
        HasConfiguredChance(group)
        && group.PossibleItems.Any(candidate => candidate.Group == item.Group && candidate.Number == item.Number);

    /// <summary>
    /// Reads the first Level attribute; a NaN or infinite value gives null, and 45.9 truncates to
    /// 45.
    /// </summary>
    private static int? MonsterLevel(MonsterDefinition monster)
    {
        var level = monster.Attributes?.FirstOrDefault(attribute => attribute.AttributeDefinition == Stats.Level)?.Value;
        return level is { } number && float.IsFinite(number) ? (int)number : null;
    }

    private static object CatalogueItem(Items.ItemDefinition item) => new
    {
        item.Number,
        name = Name(item.Name)
    };

    private object Item(Items.ItemDefinition item)
    {
        // Only NPCs that can drop items and are monsters or destructibles count. Taking
        // MaximumSources + 1 rows lets 25 matches report truncation while 24 are shown.
        var matchingSpawns = _spawned
            .Where(source => source.Item2.NumberOfMaximumItemDrops > 0 && source.Item2.ObjectKind is NpcObjectKind.Monster or NpcObjectKind.Destructible)
            .Select(source =>
            {
                var map = Name(source.map.Name);
                var monster = Name(source.Item2.Designation);
                var monsterLevel = source.Item3;
                var monsterPool = source.Item2.DropItemGroups.Any(group => IsItemInPool(group, item));
                // A map pool counts only for a non-destructible with a known level, when the drop
                // generator allows the item at that level and a relevant map pool contains it.
                return new
                {
                    map,
                    monster,
                    monsterLevel,
                    monsterPool,
                    mapPool = source.Item2.ObjectKind != NpcObjectKind.Destructible
                        && monsterLevel is { } level
                        && DefaultDropGenerator.CanDropAtMonsterLevel(item, level)
                        && source.map.DropItemGroups.Any(group => IsItemInPool(group, item) && DefaultDropGenerator.IsGroupRelevant(source.Item2, group))
                };
            })
            .Where(source => source.monsterPool || source.mapPool)
            .Take(MaximumSources + 1)
            .ToArray();
        // Global drop groups holding the item, shown with the monster level range each group
        // applies to.
        var pools = _configuration.DropItemGroups.Where(group => IsItemInPool(group, item))
            .Take(MaximumDetails)
            .Select(group => new { name = Name(group.Description), group.MinimumMonsterLevel, group.MaximumMonsterLevel })
            .ToArray();
        // An ILookup returns an empty sequence for a missing key, so items found in no box get an
        // empty containedIn.
        return new
        {
            item.Number,
            name = Name(item.Name),
            slot = item.ItemSlot is { } slot ? Name(slot.Description) : null,
            item.MaximumItemLevel,
            item.DropsFromMonsters,
            item.DropLevel,
            item.MaximumDropLevel,
            classes = item.QualifiedCharacters.Where(character => character.IsActive).Take(MaximumDetails).Select(character => Name(character.Name)).ToArray(),
            requirements = item.Requirements.Where(requirement => Text(requirement.Attribute?.Designation) is not null).Take(MaximumDetails)
                .Select(requirement => new { attribute = Text(requirement.Attribute!.Designation), requirement.MinimumValue, requirement.MinimumItemLevel }).ToArray(),
            sources = matchingSpawns.Take(MaximumSources).ToArray(),
            sourcesTruncated = matchingSpawns.Length > MaximumSources,
            boxOptions = pools,
            contains = _boxesEnabled ? Contents(item) : Array.Empty<object>(),
            containedIn = _boxInputs[(item.Group, item.Number)].Take(MaximumDetails)
                .Select(source => new { name = Name(source.Box.Name), level = source.Level }).ToArray()
        };
    }

    /// <summary>
    /// Groups a box's pools by source item level in ascending order. Each group holds at least one
    /// pool, so Max is safe, and the largest required character level is shown. Only pools with a
    /// positive chance are listed, and an amount appears only for money.
    /// </summary>
    private static object[] Contents(Items.ItemDefinition item) =>
        item.DropItems.GroupBy(pool => pool.SourceItemLevel).OrderBy(group => group.Key).Take(MaximumDetails)
            .Select(group => new
            {
                level = group.Key,
                requiredLevel = group.Max(pool => pool.RequiredCharacterLevel),
                possibilities = group.Where(HasConfiguredChance).Take(MaximumDetails).Select(pool => new
                {
                    type = pool.ItemType.ToString(),
                    amount = pool.ItemType == SpecialItemType.Money ? pool.MoneyAmount : (int?)null,
                    pool.MinimumLevel,
                    pool.MaximumLevel,
                    items = pool.PossibleItems.Where(definition => definition.IsActive).Take(MaximumDetails).Select(definition => Name(definition.Name)).ToArray()
                }).ToArray()
            }).ToArray();

    /// <summary>
    /// Mechanics are filled only when WebsiteCraftingQuote.UsesSettings accepts the definition. The
    /// base percent shows only without an NPC price divisor. The maximum falls back to 100 when not
    /// positive and is capped at 100: 120 gives 100, 0 gives 100 and 75 stays 75. A material with
    /// no possible items is flagged as accepting any item.
    /// </summary>
    private static object Mix(Recipe recipe, int index)
    {
        var simple = WebsiteCraftingQuote.UsesSettings(recipe.Definition) ? recipe.Definition.SimpleCraftingSettings! : null;
        return new
        {
            index,
            name = Name(recipe.Definition.Name),
            npc = Name(recipe.Npc.Designation),
            maps = recipe.Maps,
            mechanics = simple is null ? null : new
            {
                basePercent = simple!.NpcPriceDivisor <= 0 ? simple.SuccessPercent : (int?)null,
                maximumPercent = simple.MaximumSuccessPercent > 0 ? Math.Min((int)simple.MaximumSuccessPercent, FullPercentage) : FullPercentage,
                npcPrice = simple.NpcPriceDivisor > 0 ? simple.NpcPriceDivisor : (int?)null,
                betaPrice = simple.Money,
                betaPricePerPercent = simple.MoneyPerFinalSuccessPercentage,
                recipeMaterials = simple!.RequiredItems.Take(MaximumDetails).Select(material => new
                {
                    items = material.PossibleItems.Where(item => item.IsActive).Take(MaximumDetails).Select(item => Name(item.Name)).ToArray(),
                    any = material.PossibleItems.Count == 0,
                    material.MinimumAmount,
                    material.MaximumAmount,
                    material.MinimumItemLevel,
                    material.MaximumItemLevel,
                    material.NpcPriceDivisor,
                    material.AddPercentage,
                    material.Reference,
                    options = material.RequiredItemOptions.Take(MaximumDetails).Select(option => Name(option.Name)).ToArray()
                }).ToArray(),
                outputs = simple.ResultItems.Where(result => result.ItemDefinition is { IsActive: true } || result.Reference > 0).Take(MaximumDetails)
                    .Select(result =>
                    {
                        // Results kept only for a positive Reference have an inactive or missing
                        // item, so their name is null.
                        var item = result.ItemDefinition;
                        return new
                        {
                            item = item is { IsActive: true } ? Name(item.Name) : null,
                            result.RandomMinimumLevel,
                            result.RandomMaximumLevel,
                            result.Reference,
                            result.AddLevel
                        };
                    }).ToArray()
            }
        };
    }
    /// <summary>
    /// Each translation passes through Text, so a blank one becomes null and a long one is cut to
    /// 120 characters.
    /// </summary>
    private static PublicName Name(RENVOLOR.Interfaces.LocalizedString name) =>
        new(Text(name.GetTranslation(English, true)), Text(name.GetTranslation(Vietnamese, true)));
}
