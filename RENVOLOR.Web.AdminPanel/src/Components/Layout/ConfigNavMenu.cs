using System.Collections.Concurrent;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Components.Routing;

namespace RENVOLOR.Web.AdminPanel.Components.Layout;

/// <summary>
/// Declarative configuration navigation. The menu groups entries under a fixed set of top-level sections,
/// each entry linking to an editor grid or page.
/// </summary>
public static class ConfigNavMenu
{
    // One canonical Grid<T> builder so every per-entity grid row links to the same page.
    internal static string Grid<T>() => $"edit-config-grid/{typeof(T).FullName}/";

    // Grid row for a config entity, captioned with its model's pluralized metadata caption.
    internal static NavEntry GridEntry<T>(string icon) => new(ModelResourceProvider.GetPluralizedTypeCaption(typeof(T)), Grid<T>(), icon, NavLinkMatch.Prefix);

    // Entries below each top-level group.
    internal static IReadOnlyList<NavEntry> EntriesFor(string groupId, Guid gameConfigurationId) => groupId switch
    {
        // Grid rows for each player-data model, captioned by model.
        "players" => PlayerDataEntries,

        // Shops: in-game cash-shop catalog.
        "shops" => [GridEntry<CashShopConfiguration>("oi-dollar")],

        // Events and Competitions: schedulable mini-games, plus the Castle Siege configuration.
        "events" => [
            new NavEntry(Resources.MiniGames, Grid<MiniGameDefinition>(), "oi-timer", NavLinkMatch.Prefix),
            GridEntry<CastleSiegeConfiguration>("oi-shield"),
        ],

        // Rules: the General editor of the game configuration and the Duels grid.
        "rules" => [new NavEntry(Resources.General, $"edit-config/{typeof(GameConfiguration).FullName}/{gameConfigurationId}/hide-collections", "oi-dial", NavLinkMatch.Prefix), GridEntry<DuelConfiguration>("oi-target")],

        // Items: the grids over item definitions and their option/set/bonus tables, with jewel mix/crafting/drop entries after.
        "items" => [
            new NavEntry(Resources.Items, Grid<ItemDefinition>(), "oi-box", NavLinkMatch.Prefix),
            GridEntry<ItemOptionDefinition>("oi-tag"),
            GridEntry<ItemOptionType>("oi-tags"),
            GridEntry<ItemSetGroup>("oi-layers"),
            GridEntry<ItemOptionCombinationBonus>("oi-plus"),
            GridEntry<ItemLevelBonusTable>("oi-graph"),
            GridEntry<ItemStatProfile>("oi-spreadsheet"),
            GridEntry<ItemPriceDefinition>("oi-dollar"),
            GridEntry<ItemSlotType>("oi-grid-three-up"),
            new NavEntry(Resources.JewelMixes, Grid<JewelMix>(), "oi-beaker", NavLinkMatch.Prefix),
            GridEntry<ItemCrafting>("oi-wrench"),
            new NavEntry(Resources.DropItemGroups, Grid<DropItemGroup>(), "oi-random", NavLinkMatch.Prefix)
        ],

        // Skills and Classes: Skills, Skill Tree roots, Effects and Classes grids.
        "skills" => SkillAndClassEntries,

        // World Map: Maps, Monsters, Warp List and Quests grids.
        "world" => [
            new NavEntry(Resources.GameMaps, Grid<GameMapDefinition>(), "oi-map", NavLinkMatch.Prefix),
            new NavEntry(Resources.Monsters, Grid<MonsterDefinition>(), "oi-bug", NavLinkMatch.Prefix),
            new NavEntry(Resources.WarpList, Grid<WarpInfo>(), "oi-transfer", NavLinkMatch.Prefix),
            GridEntry<QuestDefinition>("oi-book")
        ],

        // System: the general system editor, attributes, game clients, servers, relationships, constants and the full configuration.
        "system" => [
            new NavEntry(Resources.System, $"edit-config/{typeof(SystemConfiguration).FullName}/", "oi-cog", NavLinkMatch.Prefix),
            GridEntry<RENVOLOR.AttributeSystem.AttributeDefinition>("oi-list-rich"),
            new NavEntry(Resources.GameClients, Grid<GameClientDefinition>(), "oi-monitor", NavLinkMatch.Prefix),
            GridEntry<GameServerConfiguration>("oi-hard-drive"),
            GridEntry<RENVOLOR.AttributeSystem.AttributeRelationship>("oi-link-intact"),
            GridEntry<RENVOLOR.AttributeSystem.ConstValueAttribute>("oi-pin"),
            new NavEntry(Resources.FullConfiguration, $"edit-config/{typeof(GameConfiguration).FullName}/", "oi-document", NavLinkMatch.All)
        ],

        _ => Array.Empty<NavEntry>()
    };

    /// <summary>
    /// Built once on first use, so these captions are read a single time, unlike the groups built
    /// on every EntriesFor call.
    /// </summary>
    internal static IReadOnlyList<NavEntry> SkillAndClassEntries { get; } = [
        new NavEntry(Resources.Skills, Grid<Skill>(), "oi-bolt", NavLinkMatch.Prefix),
        GridEntry<MasterSkillRoot>("oi-fork"),
        GridEntry<MagicEffectDefinition>("oi-aperture"),
        new NavEntry(Resources.CharacterClasses, Grid<CharacterClass>(), "oi-people", NavLinkMatch.Prefix)];

    /// <summary>
    /// Player-data grids are shared in the same way and returned as the same list instance each
    /// time.
    /// </summary>
    internal static IReadOnlyList<NavEntry> PlayerDataEntries { get; } = [
        GridEntry<Character>("oi-person"),
        GridEntry<LetterBody>("oi-envelope-closed"),
        GridEntry<GensMember>("oi-badge"),
        GridEntry<CashShopStorageItem>("oi-basket"),
        GridEntry<CastleSiegeData>("oi-shield"),
        GridEntry<CrywolfData>("oi-moon"),
    ];

    // Active nav group for an edit-* location, mapped from its matching entry (case-insensitive so URL casing never matters).
    internal static string GroupOf(string path, IEnumerable<string> groupIds, Guid gameConfigurationId)
    {
        // Paths must start with "edit-" with no leading slash, so any other location, including
        // one starting with "/", belongs to no group. A null path throws here.
        if (!path.StartsWith("edit-", StringComparison.OrdinalIgnoreCase))
            return null;

        // Empty entries are dropped, so a doubled or trailing slash does not shift which segment
        // becomes the fallback token.
        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        // Second path segment (e.g. the type name in edit-config-grid/{Type}), used as a fallback token.
        var kind = segments.Length > 1 ? "/" + segments[1] + "/" : null;

        // The ids are copied once because both passes walk them, and the source might not be
        // re-enumerable.
        var groups = groupIds.ToList();

        // First pass matches the entry's href as a prefix of the path, second pass falls back to the token.
        foreach (var exact in new[] { true, false })
        {
            foreach (var groupId in groups)
            {
                // Unknown group ids yield no entries and are passed over.
                foreach (var entry in EntriesFor(groupId, gameConfigurationId))
                {
                    // The trailing slash is trimmed so "edit-config-grid/{Type}" still matches
                    // when the path ends without one.
                    var href = entry.Href.TrimEnd('/');

                    // The fallback keeps the slashes around the token so it matches a whole
                    // segment. For example, "edit-config/{Character}/abc" prefixes no href, but
                    // "/{Character}/" is inside the Character grid's href, so the result is
                    // "players".
                    if (exact
                        ? path.StartsWith(href, StringComparison.OrdinalIgnoreCase)
                        : kind is not null && entry.Href.Contains(kind, StringComparison.OrdinalIgnoreCase))
                    {
                        // The first match wins, so the order of groupIds decides ties. Both the
                        // rules General entry and the system full-configuration entry begin with
                        // "edit-config/{GameConfiguration}".
                        return groupId;
                    }
                }
            }
        }

        return null;
    }
}
