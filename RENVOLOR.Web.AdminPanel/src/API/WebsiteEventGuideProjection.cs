/*
 * Builds an anonymous object for a public event guide from the timetable, the active server maps
 * and the game configuration: scheduled events with their mini-games, invasions, world bosses and
 * music-box outcomes, plus the quests offered by NPCs spawned on active maps. Build matches each
 * timetable entry to its source item by id and to mini-games by an id of the form "event-" plus
 * the lowercased mini-game type. It then passes each part to private helpers. All localized text
 * goes through Name and Text, which trim it, turn blanks into null and cap it at 140 characters.
 * Inactive maps, monsters, items and mini-games are filtered out.
 */
using System.Globalization;
using System.Net.Mime;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.GameLogic.PlugIns.InvasionEvents;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

public static class WebsiteEventGuideProjection
{
    /// <summary>
    /// Caps on output size: events and quests are cut at their limits and flagged as truncated,
    /// while MaximumDetails caps the nested lists such as mini-games, rewards, spawns, maps and
    /// item pools.
    /// </summary>
    private const int MaximumEvents = 32;
    private const int MaximumQuests = 48;
    private const int MaximumTiers = 12;
    private const int MaximumDetails = 12;

    /// <summary>
    /// Keeps the order of schedule.Entries and of the quest sort. The result has events,
    /// eventsTruncated, quests and questsTruncated.
    /// </summary>
    public static object Build(
        GameConfiguration configuration,
        IEnumerable<GameMapDefinition> serverMaps,
        TimetableSnapshot schedule,
        IReadOnlyList<TimetableSourceItem> sources)
    {
        GameMapDefinition[] maps = serverMaps.Where(map => map.IsActive).ToArray();
        // Ids match case-insensitively. A missing id yields an empty group, so FirstOrDefault
        // later gives null, and when ids repeat only the first source item is used.
        ILookup<string,TimetableSourceItem> eventSources =
            sources.ToLookup(item => item.Id, StringComparer.OrdinalIgnoreCase);
        // The key is built from the type name, so a type value "Xyz" gives "event-xyz". Matching
        // is ordinal, so timetable ids must use exactly that lowercase form to get mini-games.
        ILookup<string,MiniGameDefinition> miniGames = configuration.MiniGameDefinitions
            .Where(game => game.IsActive)
            .ToLookup(game => "event-" + game.Type.ToString().ToLowerInvariant(), StringComparer.Ordinal);
        // Makes one row per map, NPC and quest for spawns with a positive quantity and an active
        // monster. Rows are grouped by NPC number, quest group and quest number, so a quest from
        // the same NPC on several maps becomes one entry with its distinct maps. Taking
        // MaximumQuests + 1 lets questsTruncated detect overflow: 49 results mean more than 48
        // quests exist.
        var quests = maps.SelectMany(map => map.MonsterSpawns
            .Where(spawn => spawn.Quantity > 0 && spawn.MonsterDefinition is { IsActive: true })
            .SelectMany(spawn => spawn.MonsterDefinition!.Quests.Select(quest => (map, npc: spawn.MonsterDefinition!, quest))))
            .GroupBy(row => (row.npc.Number, row.quest.Group, row.quest.Number))
            .OrderBy(group => group.First().quest.MinimumCharacterLevel)
            .ThenBy(group => group.Key.Group)
            .ThenBy(group => group.Key.Item3)
            .Take(MaximumQuests + 1)
            .Select(group => Quest(group.First().quest, group.First().npc, group.Select(row => row.map).Distinct()))
            .ToArray();
        return new
        {
            events = schedule.Entries.Take(MaximumEvents).Select(row =>
            {
                // Null when the timetable entry has no matching source item, which makes every
                // source-based field below null or false.
                TimetableSourceItem? source = eventSources[row.Id].FirstOrDefault();
                WorldBossDefinition? boss = source?.BossConfiguration;
                return new
                {
                    id = Text(row.Id),
                    category = row.Category is "event" or "invasion" or "boss" ? row.Category : "custom",
                    name = new PublicName(Text(row.NameEn), Text(row.NameVi)),
                    nextStartUtc = row.NextStartUtc is { } next && next >= schedule.NowUtc ? UtcInstant(next) : default(DateTime?),
                    currentEndUtc = source?.IsLiveNow == true ? UtcInstant(row.EndsAtUtc) : default(DateTime?),
                    isLiveNow = source?.IsLiveNow ?? false,
                    castleSiegeEntryEndsUtc = source?.Id == "event-castle-siege" && !source.IsLiveNow
                        ? UtcInstant(source.ExplicitEndsAtUtc) : default(DateTime?),
                    minigames = miniGames[row.Id].OrderBy(game => game.GameLevel).Take(MaximumDetails).Select(MiniGame).ToArray(),
                    invasion = source?.InvasionConfiguration is { } invasion ? Invasion(invasion, source.ActiveInvasionSpawns, maps, configuration) : null,
                    boss = boss is null ? null : Boss(boss, configuration),
                    musicBoxOutcome = source?.WinnerReward is { } winner ? new
                    {
                        zen = winner.Zen,
                        coinType = winner.CoinType.ToString(),
                        amount = winner.Coins
                    } : null
                };
            }).ToArray(),
            eventsTruncated = schedule.Entries.Count > MaximumEvents,
            quests = quests.Take(MaximumQuests).ToArray(),
            questsTruncated = quests.Length > MaximumQuests
        };
    }

    /// <summary>
    /// Null or whitespace gives null. Longer text is cut, so a 200-character value keeps its first
    /// 140 characters.
    /// </summary>
    internal static string? Text(string? value)
    {
        string cleaned = value?.Trim() ?? "";
        return cleaned.Length == 0 ? null : cleaned[..Math.Min(cleaned.Length, 140)];
    }

    /// <summary>
    /// The ticket name and ticket level are both null unless the ticket item is active. Rewards of
    /// type None are skipped.
    /// </summary>
    private static object MiniGame(MiniGameDefinition game) => new
    {
        level = game.GameLevel,
        name = Name(game.Name),
        entranceMap = game.Entrance?.Map is { IsActive: true } entrance ? Name(entrance.Name) : null,
        minimumLevel = game.MinimumCharacterLevel,
        maximumLevel = game.MaximumCharacterLevel,
        minimumMasterLevel = game.MinimumSpecialCharacterLevel,
        maximumMasterLevel = game.MaximumSpecialCharacterLevel,
        requiresMasterClass = game.RequiresMasterClass,
        entrance = game.EntranceFee,
        durationSeconds = game.GameDuration.TotalSeconds,
        ticket = game.TicketItem is { IsActive: true } ticket ? Name(ticket.Name) : null,
        ticketLevel = game.TicketItem is { IsActive: true } ? game.TicketItemLevel : default(int?),
        successRewards = game.Rewards.Where(reward => reward.RewardType != MiniGameRewardType.None).Take(MaximumDetails).Select(reward => new
        {
            type = reward.RewardType.ToString(),
            amount = reward.RewardAmount,
            rank = reward.Rank,
            requiredAchievements = Enum.GetValues<MiniGameSuccessFlags>().Where(flag => flag != MiniGameSuccessFlags.None && reward.RequiredSuccess.HasFlag(flag)).Select(flag => flag.ToString()).ToArray(),
            requiredKill = reward.RequiredKill is { } requiredKill ? Name(requiredKill.Designation) : null,
            itemPool = LimitItemPool(reward.ItemReward?.PossibleItems)
        }).ToArray()
    };

    /// <summary>
    /// Prefers the currently active spawns. Without them, a forced single-map invasion shows no
    /// spawns, and otherwise all configured mobs are shown.
    /// </summary>
    private static object Invasion(PeriodicInvasionConfiguration invasion, IReadOnlyList<InvasionSpawnConfiguration>? activeSpawns, IReadOnlyList<GameMapDefinition> maps, GameConfiguration configuration)
    {
        IReadOnlyList<InvasionSpawnConfiguration> spawns = activeSpawns
            ?? (invasion.ForceSingleMap ? Array.Empty<InvasionSpawnConfiguration>() : [.. invasion.Mobs]);
        return new
        {
            forceSingleMap = invasion.ForceSingleMap,
            spawns = spawns.Where(spawn => spawn.Count > 0).Take(MaximumDetails).Select(spawn =>
            {
                // Linear search over all monsters for each spawn. An inactive or unknown monster
                // yields null, and the spawn is removed below.
                MonsterDefinition? monster = configuration.Monsters.FirstOrDefault(item => item.IsActive && item.Number == spawn.MonsterId);
                return new
                {
                    monster = monster is null ? null : Name(monster.Designation),
                    count = spawn.Count,
                    spawnOnAllMaps = spawn.IsSpawnOnAllMaps,
                    maps = maps.Where(map => spawn.MapIds.Contains((ushort)map.Number)).Take(MaximumDetails).Select(map => Name(map.Name)).ToArray(),
                    itemPool = LimitItemPool(monster?.DropItemGroups.Where(group => group.Chance > 0).SelectMany(group => group.PossibleItems))
                };
            }).Where(spawn => spawn.monster is not null && spawn.maps.Length > 0).ToArray()
        };
    }

    /// <summary>
    /// Tiers keep this fixed order. A tier appears only when its reward exists and grants zen,
    /// coins or at least one item.
    /// </summary>
    private static object? Boss(WorldBossDefinition boss, GameConfiguration configuration)
    {
        (string tier, MissionReward? reward)[] rewards =
        [
            ("top1", boss.Top1), ("top2", boss.Top2), ("top3", boss.Top3), ("top10", boss.Top10),
            ("participation", boss.Participation), ("lastHit", boss.LastHit)
        ];
        // Looks the map up in configuration.Maps rather than in the server maps given to Build, so
        // only its active flag is checked.
        GameMapDefinition? bossMap = configuration.Maps.FirstOrDefault(map => map.IsActive && map.Number == boss.MapNumber);
        return new
        {
            map = bossMap is null ? null : Name(bossMap.Name),
            participationMinimumDamage = boss.ParticipationMinimumDamage,
            participationMinimumPercent = double.IsFinite(boss.ParticipationMinimumPercent) ? boss.ParticipationMinimumPercent : default(double?),
            topAlsoGetParticipation = boss.TopAlsoGetParticipation,
            rewardTiers = rewards.Where(tier => tier.reward is not null && (tier.reward.Zen > 0 || tier.reward.Coins > 0 || tier.reward.Items.Count > 0))
                .Select(tier => new
                {
                    tier = tier.tier,
                    zen = tier.reward!.Zen,
                    coins = tier.reward.Coins,
                    coinType = tier.reward.CoinType.ToString(),
                    items = tier.reward.Items.Take(MaximumDetails).Select(reward =>
                    {
                        // Reward items are matched on group and number against active definitions.
                        // Unmatched ones are removed after Take, so a tier may list fewer items.
                        ItemDefinition? definition = configuration.Items.FirstOrDefault(definition => definition.IsActive
                            && definition.Group == reward.Group && definition.Number == reward.Number);
                        return new { item = definition is null ? null : Name(definition.Name), level = reward.Level, count = reward.Count };
                    }).Where(reward => reward.item is not null).ToArray()
                }).ToArray()
        };
    }

    /// <summary>
    /// Takes the first grouped quest and NPC together with the distinct maps where that NPC spawns.
    /// </summary>
    private static object Quest(QuestDefinition quest, MonsterDefinition npc, IEnumerable<GameMapDefinition> maps) => new
    {
        name = Name(quest.Name),
        group = quest.Group,
        number = quest.Number,
        npc = Name(npc.Designation),
        maps = maps.Take(MaximumDetails).Select(map => Name(map.Name)).ToArray(),
        minimumCharacterLevel = quest.MinimumCharacterLevel,
        maximumCharacterLevel = quest.MaximumCharacterLevel,
        requiredStartMoney = quest.RequiredStartMoney,
        repeatable = quest.Repeatable,
        qualifiedCharacter = quest.QualifiedCharacter is { } characterClass ? Name(characterClass.Name) : null,
        monsterKills = quest.RequiredMonsterKills.Where(requirement => requirement.Monster is { IsActive: true })
            .Take(MaximumDetails).Select(requirement => new
            {
                monster = Name(requirement.Monster!.Designation),
                amount = requirement.MinimumNumber
            }).ToArray(),
        itemRequirements = quest.RequiredItems.Where(requirement => requirement.Item is { IsActive: true })
            .Take(MaximumDetails).Select(requirement => new
            {
                item = Name(requirement.Item!.Name),
                amount = requirement.MinimumNumber,
                sourceMonster = requirement.DropItemGroup is { } requiredGroup
                    ? new
                    {
                        chance = double.IsFinite(requiredGroup.Chance) && requiredGroup.Chance is >= 0 and <= 1 ? requiredGroup.Chance : default(double?),
                        monster = requiredGroup.Monster is { IsActive: true } monster ? Name(monster.Designation) : null,
                        minimumLevel = requiredGroup.MinimumMonsterLevel,
                        maximumLevel = requiredGroup.MaximumMonsterLevel
                    }
                    : null
            }).ToArray(),
        rewards = quest.Rewards.Where(reward => reward.RewardType != QuestRewardType.None)
            .Take(MaximumDetails).Select(reward =>
            {
                ItemDefinition? item = reward.ItemReward?.Definition;
                Skill? skill = reward.SkillReward;
                return new
                {
                    type = reward.RewardType.ToString(),
                    amount = reward.RewardType is QuestRewardType.Item or QuestRewardType.Skill or QuestRewardType.Attribute ? default(int?) : reward.Value,
                    entity = item is { IsActive: true } ? Name(item.Name) : skill is not null ? Name(skill.Name) : null,
                    level = reward.ItemReward?.Level,
                    attribute = Text(reward.AttributeReward?.Designation)
                };
            }).ToArray()
    };

    /// <summary>
    /// Null input gives an empty array, not null. Duplicate items are removed before the cap.
    /// </summary>
    private static PublicName[]? LimitItemPool(IEnumerable<ItemDefinition>? items) =>
        items?.Where(item => item.IsActive).Distinct().Take(MaximumDetails).Select(item => Name(item.Name)).ToArray()
        ?? Array.Empty<PublicName>();

    /// <summary>
    /// Each language uses the translation with fallback enabled, then goes through Text.
    /// </summary>
    private static PublicName Name(LocalizedString value) => new(
        Text(value.GetTranslation(English, fallback: true)),
        Text(value.GetTranslation(Vietnamese, fallback: true)));

    /// <summary>
    /// Only relabels the kind as UTC without converting the clock value. Null stays null.
    /// </summary>
    private static DateTime? UtcInstant(DateTime? time) => time is { } value
        ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : null;

    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
    private static readonly CultureInfo Vietnamese = CultureInfo.GetCultureInfo("vi");
    /// <summary>
    /// Pair of English and Vietnamese texts, each null when blank.
    /// </summary>
    private sealed record PublicName(string? En, string? Vi);
}
