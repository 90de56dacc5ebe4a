/*
 * Applies a legacy-server import preview to the game configuration in one pass, and records in a
 * backup snapshot the values it will overwrite. ApplyImportAsync loads the existing accounts,
 * characters and guilds and builds the preview from the options and reader. It captures the
 * current configuration into the backup, then runs the import sections in order: rates and plug-in
 * settings, drop lists, box contents, event rewards, shops, crafting rates, event schedules,
 * spawns, monster stats and database entities. Each section runs only when its option flag is set
 * and the preview has data for it, and each adds to the shared result's applied count, skipped
 * count and summary lines. The backup file is written before the persistence context saves its
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.Persistence;
using Guild = RENVOLOR.DataModel.Entities.Guild;

namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// Imports an old server's tables into RENVOLOR's configuration, keeping a
/// backup next to every import so it can be taken back.
/// </summary>
public static partial class LegacyServerImportEngine
{
    /// <summary>
    /// Reads the old tables into RENVOLOR's configuration and saves a backup of the values it replaces.
    /// </summary>
    public static async Task<LegacyImportApplyResult> ApplyImportAsync(LegacyImportOptions options, IContext persistenceContext, GameConfiguration config, string backupDirectory, ILegacyDatabaseReader? dbReader = null, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(options);
        ArgumentNullException.ThrowIfNull(persistenceContext);
        ArgumentNullException.ThrowIfNull(config);
        // The existing accounts, characters and guilds feed the preview and the database import.
        var accounts = (await persistenceContext.GetAsync<Account>(cancellationToken).ConfigureAwait(false)).ToList();
        var characters = (await persistenceContext.GetAsync<Character>(cancellationToken).ConfigureAwait(false)).ToList();
        var guilds = (await persistenceContext.GetAsync<Guild>(cancellationToken).ConfigureAwait(false)).ToList();

        // The preview is built from the same options the caller passes, so each section below
        // applies what a dry run would show. The three name lists are passed as deferred LINQ
        // projections of the lists loaded above, and guilds with a null name are filtered out
        // first.
        var preview = await BuildDryRunPreviewAsync(
            options,
            config,
            dbReader,
            accounts.Select(account => account.LoginName),
            characters.Select(character => character.Name),
            guilds.Where(guild => guild.Name != null).Select(guild => guild.Name!),
            cancellationToken).ConfigureAwait(false);

        // One UTC timestamp is shared by the backup id and both creation times, so they agree. The
        // id is "import-", then the time as yyyyMMdd-HHmmss, then the first six hex characters of
        // a new GUID, which keeps two imports started in the same second apart. The id also
        // prefixes the description of every drop group and box group created below, which is how
        // the backup tags them.
        var utc = DateTime.UtcNow;
        var backupId = $"import-{utc:yyyyMMdd-HHmmss}-{Guid.NewGuid().ToString("N").Substring(0, 6)}";
        // ModifiedRates is true only when rates are both requested and found in the preview. That
        // is the same condition under which the rates section below runs.
        var backup = new LegacyImportBackupSnapshot
        {
            BackupId = backupId,
            CreatedAtUtc = utc,
            CreatedAtSydney = RenvolorStateStore.ToTimeZone(utc, RenvolorStateStore.ResolveTimeZone(null)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            SourceVersion = preview.DetectedVersion,
            SourceFolder = options.FolderPath,
            PreviousExperienceRate = config.ExperienceRate,
            PreviousMasterExperienceRate = config.MasterExperienceRate,
            PreviousShouldDropMoney = config.ShouldDropMoney,
            ModifiedRates = options.ImportRates && preview.Rates is not null
        };

        // These captures run before any section below writes to the configuration. Values that
        // depend on which rows are imported (map multipliers, crafting rates, event rewards,
        // monster stats) are instead captured inside their own sections, just before each write.
        // Moving a capture after the write would store the imported value instead of the original.
        CapturePlugInState(config, typeof(ChaosRatesPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(RateTuningPlugIn).GUID, backup);

        // What each drop chance was BEFORE, so the backup can bring it back.
        backup.PreviousCommonItemDropChance = FindDropItemGroup(config, SpecialItemType.RandomItem)?.Chance;
        backup.PreviousExcellentItemDropChance = FindDropItemGroup(config, SpecialItemType.Excellent)?.Chance;
        CapturePlugInState(config, typeof(TimetablePlugIn).GUID, backup);
        CapturePlugInState(config, typeof(BonusEventsPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(GuildLimitsPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(PkClearChatCommandPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(DevilSquareStartPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(ChaosCastleStartPlugIn).GUID, backup);
        CapturePlugInState(config, typeof(BloodCastleStartPlugIn).GUID, backup);
        backup.PreviousMaximumLevel = config.MaximumLevel;
        backup.PreviousMaximumMasterLevel = config.MaximumMasterLevel;
        // The luck add chance is null when no luck option definition is found, which leaves the
        // backup nothing to restore for it.
        backup.PreviousLuckAddChance = FindLuckOptionDefinition(config)?.AddChance;

        // Monsters and maps are grouped by number and only the first of each group is kept, so
        // duplicate numbers don't make ToDictionary throw; every later lookup then sees that first
        // entry. Item definitions are keyed by the text "group:number", so group 14 number 13
        // gives "14:13", and each lookup below builds the same text.
        var monsterByNumber = config.Monsters.GroupBy(monster => (int)monster.Number).ToDictionary(group => group.Key, group => group.First());
        var itemDefinitionByKey = config.Items.ToDictionary(definition => $"{definition.Group}:{definition.Number}", StringComparer.Ordinal);
        var mapByNumber = config.Maps.GroupBy(map => (int)map.Number).ToDictionary(group => group.Key, group => group.First());

        // Whatever merchant store each imported shop's NPC had before, so the backup can give it back.
        foreach (var shop in preview.Shops)
        {
            // Shops whose NPC number has no monster are left out of the backup, matching the shop
            // section below, which skips them too.
            if (!monsterByNumber.TryGetValue(shop.NpcNumber, out var merchant))
            {
                continue;
            }
            // HadMerchantStore tells a restore whether the NPC had a store at all, since the shop
            // section creates one when it is missing.
            var previousShop = new BackupMerchantShop
            {
                NpcNumber = shop.NpcNumber,
                HadMerchantStore = merchant.MerchantStore is not null
            };
            if (merchant.MerchantStore is not null)
            {
                foreach (var item in merchant.MerchantStore.Items)
                {
                    // Items without a definition can't be keyed by group and number, so they
                    // aren't backed up.
                    if (item.Definition is null)
                    {
                        continue;
                    }
                    // Options are folded back into the legacy form. Luck becomes a flag, and the
                    // option level comes from the first plain option link, or 0 when there is
                    // none. Each excellent option number n sets bit n-1, so options 1 and 3 give 1
                    // | 4 = 5.
                    previousShop.PreviousItems.Add(new BackupItemSlot
                    {
                        ItemSlot = item.ItemSlot,
                        Group = item.Definition.Group,
                        Number = item.Definition.Number,
                        Level = item.Level,
                        Durability = item.Durability,
                        HasSkill = item.HasSkill,
                        HasLuck = item.ItemOptions.Any(link => link.ItemOption?.OptionType == ItemOptionTypes.Luck),
                        OptionLevel = (byte)(item.ItemOptions.FirstOrDefault(link => link.ItemOption?.OptionType == ItemOptionTypes.Option)?.Level ?? 0),
                        ExcellentBits = (byte)item.ItemOptions
                            .Where(link => link.ItemOption?.OptionType == ItemOptionTypes.Excellent)
                            .Aggregate(0, (bits, link) => bits | (1 << (link.ItemOption!.Number - 1)))
                    });
                }
            }
            // One entry is recorded per preview shop, so a shop listed twice yields two entries
            // that both hold the pre-import store.
            backup.PreviousMerchantShops.Add(previousShop);
        }

        // SkippedCount starts with what the preview already skipped, and each section adds its own
        // skips. AppliedCount rises by one per applied setting, group, store, spawn area or
        // monster, not per item.
        var result = new LegacyImportApplyResult { BackupId = backupId, AppliedCount = 0, SkippedCount = preview.TotalSkipped };

        // -------- Rates <-> RateTuningPlugIn -----------------------------------
        if (options.ImportRates)
        {
            var rates = preview.Rates;
            if (rates is not null)
            {
                // Each rate is applied only when the preview parsed a value for it, so a missing
                // field leaves the current setting untouched.
                if (rates.ExperienceRate is float experienceRate)
                {
                    config.ExperienceRate = experienceRate;
                    result.AppliedCount++;
                }
                if (rates.MasterExperienceRate is float masterExperienceRate)
                {
                    config.MasterExperienceRate = masterExperienceRate;
                    result.AppliedCount++;
                }

                // Soul / life item rates, the Zen table and party bonuses are plugin settings.
                if (rates.SoulSuccessPercent is not null || rates.LifeSuccessPercent is not null || rates.ZenTableEnabled || rates.PartyExpBonusPercent.Count > 0)
                {
                    // Stored RateTuning settings are read and changed in place, so values the
                    // import doesn't provide keep what they were; a fresh configuration is used
                    // only when none is stored. The plug-in is enabled whenever any of the four
                    // inputs in the condition above is present.
                    var rateTuning = GetPlugInSettings<RateTuningConfiguration>(config, typeof(RateTuningPlugIn).GUID) ?? new RateTuningConfiguration();
                    rateTuning.Enabled = true;
                    if (rates.ZenTableEnabled)
                    {
                        rateTuning.ZenTableEnabled = true;
                        rateTuning.ZenTableMultiplyByMonsterLevel = rates.ZenTableMultiplyByMonsterLevel;
                        rateTuning.ZenTableMultiplyChancePerTenThousand = rates.ZenTableMultiplyChancePerTenThousand;
                        // The old table gives each map's minimum and maximum Zen.
                        rateTuning.ZenTable = rates.ZenTable.Select(entry => new ZenTableEntry { MapNumber = entry.MapNumber, MinimumZen = entry.MinimumZen, MaximumZen = entry.MaximumZen }).ToList();
                    }
                    if (rates.PartyExpBonusPercent.Count > 0)
                    {
                        // Bonuses are sorted by party size, so sizes 3, 2, 4 are stored as 2, 3,
                        // 4.
                        rateTuning.PartyExpBonuses = rates.PartyExpBonusPercent.OrderBy(pair => pair.Key).Select(pair => new PartyExpBonusEntry { PartySize = pair.Key, ExpPercent = pair.Value }).ToList();
                    }
                    if (rates.SoulSuccessPercent is int soulBase)
                    {
                        rateTuning.OverrideSoulRates = true;
                        rateTuning.SoulSuccessRatePercent = soulBase;
                        // The luck bonus is the extra percent that luck adds over the base. A base
                        // of 60 with a luck value of 75 gives 15; a missing luck value, or one
                        // below the base, gives 0.
                        rateTuning.SoulLuckBonusPercent = Math.Max(0, (rates.SoulWithLuckSuccessPercent ?? soulBase) - soulBase);
                    }
                    if (rates.LifeSuccessPercent is int lifeBase)
                    {
                        rateTuning.OverrideLifeRate = true;
                        rateTuning.LifeSuccessRatePercent = lifeBase;
                    }
                    ApplyPlugInSettings(persistenceContext, config, typeof(RateTuningPlugIn).GUID, rateTuning, true);
                    result.AppliedCount++;
                }

                // The old common drop percent becomes a fraction, so 25 gives 0.25. When the
                // configuration has no random-item drop group, the value is dropped silently and
                // not counted.
                if (rates.ItemDropPercent is int commonDropPercent)
                {
                    var chaosRates = FindDropItemGroup(config, SpecialItemType.RandomItem);
                    if (chaosRates is not null)
                    {
                        chaosRates.Chance = commonDropPercent / 100.0;
                        result.AppliedCount++;
                    }
                }
                // A value of 300 gives a chance of 0.03. As with the common drop, nothing is
                // counted when the configuration has no excellent drop group.
                if (rates.ExcellentItemDropPerTenThousand is int excellentDropPerTenThousand)
                {
                    var chaosRates = FindDropItemGroup(config, SpecialItemType.Excellent);
                    if (chaosRates is not null)
                    {
                        // The old server counts in 1/10000ths; RENVOLOR's chance is a 0..1 fraction.
                        chaosRates.Chance = excellentDropPerTenThousand / 10000.0;
                        result.AppliedCount++;
                    }
                }
                if (rates.ItemLuckDropPercent is int itemLuckPercent)
                {
                    var luckOption = FindLuckOptionDefinition(config);
                    if (luckOption is not null)
                    {
                        // The luck percent becomes a fraction the same way, so 10 gives 0.1.
                        luckOption.AddChance = itemLuckPercent / 100.0f;
                        result.AppliedCount++;
                    }
                }
                // A maximum level outside 1..32767 is ignored without a summary line, since it
                // would not fit the short field.
                if (rates.MaximumLevel is int maximumLevel && maximumLevel > 0 && maximumLevel <= short.MaxValue)
                {
                    config.MaximumLevel = (short)maximumLevel;
                    result.AppliedCount++;
                }
                // Master levels outside 1..400, including 0 and negatives, are not applied. Unlike
                // the normal level above, they are reported in a summary line; a missing value
                // reports nothing.
                if (rates.MaximumMasterLevel is int maximumMasterLevel && maximumMasterLevel > 0 && maximumMasterLevel <= 400)
                {
                    config.MaximumMasterLevel = (short)maximumMasterLevel;
                    result.AppliedCount++;
                }
                else if (rates.MaximumMasterLevel is int unsupportedMasterLevel)
                {
                    result.SummaryLines.Add($"MaxMasterLevel {unsupportedMasterLevel} not applied: RENVOLOR's master levels go to 400.");
                }

                // Per-map extra experience becomes a multiplier on the base rate.
                if (rates.ExperienceRate is float baseExperienceRate && baseExperienceRate > 0)
                {
                    // A map bonus is extra experience on top of the base rate, so it becomes the
                    // ratio (base + bonus) / base: base 10 with bonus 5 gives 1.5. The check that
                    // the base is above 0 avoids dividing by zero. TryAdd keeps the first recorded
                    // multiplier, so a map listed twice still restores to its pre-import value.
                    foreach (var (mapNumber, multiplier) in rates.MapExpBonuses)
                    {
                        foreach (var map in config.Maps.Where(map => map.Number == mapNumber))
                        {
                            backup.PreviousMapExpMultipliers.TryAdd(map.Number, map.ExpMultiplier);
                            map.ExpMultiplier = (baseExperienceRate + multiplier) / baseExperienceRate;
                        }
                    }
                }

                // -------- PK clear cost <-> PkClearChatCommandPlugIn ----------------
                if (rates.PkClearCost is int pkZenCost && pkZenCost > 0)
                {
                    // The cost is written only when positive, onto the stored settings when they
                    // exist. The last argument passed below is true only when no plug-in
                    // configuration with this type id exists yet.
                    var pkClearPlugInType = typeof(PkClearChatCommandPlugIn).GUID;
                    var pkClearConfiguration = GetPlugInSettings<PkClearChatCommandPlugIn.PKClearConfiguration>(config, pkClearPlugInType) ?? new PkClearChatCommandPlugIn.PKClearConfiguration();
                    pkClearConfiguration.ZenCostPerKill = pkZenCost;
                    ApplyPlugInSettings(persistenceContext, config, pkClearPlugInType, pkClearConfiguration, config.PlugInConfigurations.All(plugIn => plugIn.TypeId != pkClearPlugInType));
                    result.AppliedCount++;
                }

                // Either a positive create level or a positive member cap triggers this block. The
                // other value falls back to 0, and both are clamped at 0. A fresh
                // GuildLimitsConfiguration is built rather than merged with the stored one, so a
                // create level of 200 with no member cap stores MaximumMembers 0.
                if ((rates.GuildCreateLevel is int createLevel && createLevel > 0)
                    || (rates.MaximumGuildMembers is int maximumGuildMembers && maximumGuildMembers > 0))
                {
                    var guildLimits = new GuildLimitsConfiguration
                    {
                        MinimumCreateLevel = Math.Max(0, rates.GuildCreateLevel ?? 0),
                        MaximumMembers = Math.Max(0, rates.MaximumGuildMembers ?? 0)
                    };
                    ApplyPlugInSettings(persistenceContext, config, typeof(GuildLimitsPlugIn).GUID, guildLimits, true);
                    result.AppliedCount++;
                }
            }
        }

        // -------- Drop lists <-> DropItemGroups ---------------------------------
        // Each old drop list becomes a drop item group on its monster or on its maps.
        if (options.ImportDropLists && preview.DropRules.Count > 0)
        {
            // Pool totals add up only the plain (non-excellent, non-ancient) rules per list, map
            // and source. Each rule's chance is a fraction, so 0.025 adds 0.025.
            var listTotalsPerPool = preview.DropRules
                .Where(rule => !rule.IsExcellent && !rule.IsAncient)
                .GroupBy(rule => (ListNumber: rule.MonsterNumber, rule.MapNumber, EventName: rule.SourceName))
                .ToDictionary(group => group.Key, group => group.Sum(rule => rule.Chance));

            // Rules are grouped by list, map, source, and the excellent and ancient flags. One
            // legacy list can therefore yield separate drop groups for its plain, excellent and
            // ancient rules.
            foreach (var group in preview.DropRules.GroupBy(rule => (ListNumber: rule.MonsterNumber, rule.MapNumber, Excellent: rule.IsExcellent, Ancient: rule.IsAncient, EventName: rule.SourceName)))
            {
                var (listNumber, mapNumber, excellent, ancient, eventName) = group.Key;
                // A non-negative list number targets that monster only, with no maps. A negative
                // one targets the given map, or every map when the map number is also negative. A
                // list whose monster isn't configured, or a map number that matches no map, is
                // skipped and counted.
                var monster = listNumber >= 0 ? monsterByNumber.GetValueOrDefault(listNumber) : null;
                var maps = listNumber >= 0
                    ? new List<GameMapDefinition>()
                    : mapNumber >= 0 ? config.Maps.Where(map => map.Number == mapNumber).ToList() : config.Maps.ToList();
                if (monster is null && maps.Count == 0)
                {
                    result.SkippedCount++;
                    continue;
                }

                // The description starts with the backup id in brackets, and the same text is
                // stored in the backup, so an undo can find exactly the groups this import
                // created. For example, list 5 on map 2 with excellent rules reads "[id] Imported
                // Drops #5 map 2 exc".
                var description = $"[{backupId}] Imported Drops #{listNumber}{(mapNumber >= 0 ? $" map {mapNumber}" : string.Empty)}{(eventName is null ? string.Empty : " (" + eventName + ")")}{(excellent ? " exc" : string.Empty)}{(ancient ? " anc" : string.Empty)}";
                var dropItemGroup = persistenceContext.CreateNew<DropItemGroup>();
                dropItemGroup.Description = new LocalizedString(description);
                // A list weight, where given, scales the group's share of its pool's total drop rate.
                double? ownWeight = group.Select(rule => rule.GroupChance).FirstOrDefault(weight => weight > 0);
                // With a weight, the group gets that weight times its share of the pool's plain
                // total: weight 0.5, group sum 0.02 and pool total 0.08 give 0.125. Excellent and
                // ancient rules are not in the plain totals, so their pool total may be 0; the
                // 1e-12 floor avoids dividing by zero, and the clamp then caps the result at 1.
                // Without a weight, the chance is the group's sum. Every result is held within
                // 0.000001..1.
                dropItemGroup.Chance = Math.Clamp(ownWeight is double w
                    ? w * group.Sum(rule => rule.Chance) / Math.Max(1e-12, listTotalsPerPool.GetValueOrDefault((listNumber, mapNumber, eventName)))
                    : group.Sum(rule => rule.Chance), 0.000001, 1.0);
                dropItemGroup.ItemType = ancient ? SpecialItemType.Ancient : excellent ? SpecialItemType.Excellent : SpecialItemType.None;
                // Monster levels span the lowest minimum and the highest maximum across the
                // group's rules, clamped into a byte, so a rule level of 300 is stored as 255.
                dropItemGroup.MinimumMonsterLevel = (byte)Math.Clamp(group.Min(rule => rule.MonsterMinLevel), 0, 255);
                dropItemGroup.MaximumMonsterLevel = (byte)Math.Clamp(group.Max(rule => rule.MonsterMaxLevel), 0, 255);
                // A level shared by every item of the list becomes the drop's own level.
                var itemLevels = group.Select(rule => rule.MinItemLevel).Distinct().ToList();
                // The pattern matches only a list with exactly one distinct minimum item level
                // that is above 0. Levels {3} set ItemLevel to 3, while {0} or {3, 5} leave it
                // unset.
                if (itemLevels is [> 0 and var sharedItemLevel])
                {
                    dropItemGroup.ItemLevel = sharedItemLevel;
                }
                dropItemGroup.Monster = monster;
                foreach (var rule in group)
                {
                    // Rules whose item isn't configured are dropped silently. The Contains check
                    // keeps each item once even if several rules name it.
                    if (itemDefinitionByKey.TryGetValue($"{rule.ItemGroup}:{rule.ItemNumber}", out var itemDefinition) && !dropItemGroup.PossibleItems.Contains(itemDefinition))
                    {
                        dropItemGroup.PossibleItems.Add(itemDefinition);
                    }
                }
                // The group is added to the configuration's list and linked to its monster or to
                // each target map. Given the targeting above, exactly one of these two links is
                // made.
                config.DropItemGroups.Add(dropItemGroup);
                monster?.DropItemGroups.Add(dropItemGroup);
                foreach (var map in maps)
                {
                    map.DropItemGroups.Add(dropItemGroup);
                }
                backup.CreatedDropGroupTags.Add(description);
                result.AppliedCount++;
            }
        }

        // -------- Box contents <-> ItemDropItemGroup ----------------------------
        // Each box level gets a drop group with the items it holds, unless the box
        // already has contents for that level.
        if (options.ImportDropLists && preview.BoxContents.Count > 0)
        {
            var boxesLeftAlone = 0;
            // Box rules are grouped by box item and box level, so each level of a box gets its own
            // group, keyed by SourceItemLevel.
            foreach (var box in preview.BoxContents.GroupBy(rule => (BoxGroup: rule.BoxItem!.Value.Group, BoxNumber: rule.BoxItem.Value.Number, BoxLevel: rule.BoxItem.Value.Level)))
            {
                var boxDefinition = itemDefinitionByKey[$"{box.Key.BoxGroup}:{box.Key.BoxNumber}"];
                // A box level that already has any drop group, including one from an earlier
                // import, is left untouched and only counted for the summary line.
                if (boxDefinition.DropItems.Any(existing => existing.SourceItemLevel == box.Key.BoxLevel))
                {
                    boxesLeftAlone++;
                    continue;
                }
                var description = $"[{backupId}] Imported Box {box.Key.BoxGroup}:{box.Key.BoxNumber}+{box.Key.BoxLevel}";
                var dropItemGroup = persistenceContext.CreateNew<ItemDropItemGroup>();
                dropItemGroup.Description = new LocalizedString(description);
                dropItemGroup.SourceItemLevel = box.Key.BoxLevel;
                // A chance of 1 means opening the box always draws from this group.
                dropItemGroup.Chance = 1;
                dropItemGroup.ItemType = SpecialItemType.None;
                foreach (var entry in box)
                {
                    var itemDefinition = itemDefinitionByKey[$"{entry.ItemGroup}:{entry.ItemNumber}"];
                    if (!dropItemGroup.PossibleItems.Contains(itemDefinition))
                    {
                        dropItemGroup.PossibleItems.Add(itemDefinition);
                    }
                }
                boxDefinition.DropItems.Add(dropItemGroup);
                backup.CreatedBoxContentTags.Add(description);
                result.AppliedCount++;
            }
            if (boxesLeftAlone > 0)
            {
                result.SummaryLines.Add($"{boxesLeftAlone} boxes keep RENVOLOR's own contents.");
            }
        }

        // -------- Event rewards <-> mini game item rewards ----------------------
        // Each event level's reward list replaces the items of that level's item reward.
        if (options.ImportDropLists && preview.EventRewards.Count > 0)
        {
            foreach (var eventReward in preview.EventRewards.GroupBy(rule => (EventName: rule.EventReward!.Value.TextFile, Level: rule.EventReward.Value.Index)))
            {
                // Only "BloodCastle", in any letter case, maps to Blood Castle; every other reward
                // file name is treated as Chaos Castle.
                var miniGameType = eventReward.Key.EventName.Equals("BloodCastle", StringComparison.OrdinalIgnoreCase) ? MiniGameType.BloodCastle : MiniGameType.ChaosCastle;
                // The first item reward among all rewards of the definitions with that type and
                // level is used. Levels without one are reported and skipped, but not counted.
                var reward = config.MiniGameDefinitions
                    .Where(definition => definition.Type == miniGameType && definition.GameLevel == eventReward.Key.Level)
                    .SelectMany(definition => definition.Rewards)
                    .FirstOrDefault(candidate => candidate.ItemReward is not null)?.ItemReward;
                if (reward is null)
                {
                    result.SummaryLines.Add($"{eventReward.Key.EventName} {eventReward.Key.Level} reward skipped: RENVOLOR has no item reward for it.");
                    continue;
                }
                // The old chance and the item keys (as "group:number") are saved before clearing,
                // so a restore can rebuild the reward.
                backup.PreviousEventRewards.Add(new BackupEventReward
                {
                    MiniGameType = (int)miniGameType,
                    Level = eventReward.Key.Level,
                    Chance = reward.Chance,
                    ItemKeys = reward.PossibleItems.Select(item => $"{item.Group}:{item.Number}").ToList()
                });
                reward.PossibleItems.Clear();
                foreach (var rule in eventReward)
                {
                    var itemDefinition = itemDefinitionByKey[$"{rule.ItemGroup}:{rule.ItemNumber}"];
                    if (!reward.PossibleItems.Contains(itemDefinition))
                    {
                        reward.PossibleItems.Add(itemDefinition);
                    }
                }
                // The chance comes from the first rule's group chance, or 1 when it has none;
                // rules after the first are not read for it. It is clamped into 0.000001..1, so 0
                // becomes 0.000001.
                reward.Chance = Math.Clamp(eventReward.First().GroupChance ?? 1, 0.000001, 1.0);
                result.AppliedCount++;
            }
        }

        // -------- Shops <-> merchant stores -------------------------------------
        // One merchant store per imported shop NPC.
        if (options.ImportShops && preview.Shops.Count > 0)
        {
            foreach (var shop in preview.Shops)
            {
                if (!monsterByNumber.TryGetValue(shop.NpcNumber, out var merchant))
                {
                    continue;
                }
                // An NPC without a store gets a new one. An existing store is emptied, so the
                // imported list replaces the old items rather than merging with them, and the
                // backup above holds those old items.
                merchant.MerchantStore ??= persistenceContext.CreateNew<ItemStorage>();
                merchant.MerchantStore.Items.Clear();
                // Each item takes the first free cell that fits its size.
                var occupied = new bool[15, 8];
                var misplaced = 0;
                foreach (var entry in shop.Items)
                {
                    // Entries whose item definition is unknown are skipped without being counted.
                    if (!itemDefinitionByKey.TryGetValue($"{entry.Group}:{entry.Number}", out var definition))
                    {
                        continue;
                    }
                    // Sizes below 1 are raised to 1, so a definition with width or height 0 still
                    // takes a cell.
                    var slot = TryAllocateSlot(occupied, Math.Max((byte)1, definition.Width), Math.Max((byte)1, definition.Height));
                    if (slot is null)
                    {
                        misplaced++;
                        continue;
                    }
                    var item = persistenceContext.CreateNew<Item>();
                    item.Definition = definition;
                    item.ItemSlot = slot.Value;
                    item.Level = entry.Level;
                    // A durability of 0 in the shop data falls back to the definition's
                    // durability.
                    item.Durability = entry.Durability > 0 ? entry.Durability : definition.Durability;
                    item.HasSkill = entry.Skill;
                    AddItemOptions(persistenceContext, item, entry.Luck, entry.OptionLevel, entry.ExcellentBits);
                    merchant.MerchantStore.Items.Add(item);
                }
                if (misplaced > 0)
                {
                    result.SummaryLines.Add($"Shop NPC #{shop.NpcNumber}: {misplaced} items did not fit in the store window and were left out.");
                }
                // Each store counts once as applied, even when some of its items were left out.
                result.AppliedCount++;
            }
        }

        // -------- Chaos rates <-> simple item-crafting success rates -------------
        if (options.ImportChaosMixRates && preview.ChaosRates.Count > 0)
        {
            // Craftings are gathered from every monster's list, keeping the first per number among
            // those with simple settings. Both lookups below can therefore only find craftings
            // whose settings can be changed.
            var craftingByNumber = config.Monsters
                .SelectMany(monster => monster.ItemCraftings)
                .Where(crafting => crafting.SimpleCraftingSettings is not null)
                .GroupBy(crafting => crafting.Number)
                .ToDictionary(group => group.Key, group => group.First());

            var applied = 0;
            foreach (var rate in preview.ChaosRates)
            {
                // A row that carries a crafting number addresses that crafting directly and
                // changes only its ceiling. The name-pattern rows below set the base and luck
                // rates instead.
                if (rate.MaximumOfCrafting is byte directNumber)
                {
                    if (!craftingByNumber.TryGetValue(directNumber, out var direct))
                    {
                        result.SkippedCount++;
                        continue;
                    }
                    var directSettings = direct.SimpleCraftingSettings!;
                    // A crafting's original rates are backed up only the first time it is touched.
                    // A later row for the same crafting therefore can't overwrite the backup with
                    // an already-imported value.
                    if (backup.PreviousCraftingRates.All(previous => previous.CraftingNumber != directNumber))
                    {
                        backup.PreviousCraftingRates.Add(new BackupCraftingRate
                        {
                            CraftingNumber = directNumber,
                            SuccessPercent = directSettings.SuccessPercent,
                            LuckBonusPercent = directSettings.SuccessPercentageAdditionForLuck,
                            MaximumSuccessPercent = directSettings.MaximumSuccessPercent
                        });
                    }
                    // A row naming a crafting directly sets its success ceiling.
                    directSettings.MaximumSuccessPercent = (byte)Math.Clamp(rate.SuccessPercent, 1, 100);
                    applied++;
                    continue;
                }

                // The name pattern is looked up in AncientBonusOffsetToTemplateDiscriminator to
                // get a crafting number. A missing pattern, or a crafting that isn't in the
                // configuration, is skipped, counted and reported.
                if (!AncientBonusOffsetToTemplateDiscriminator.TryGetValue(rate.CraftNamePattern, out var craftingNumber)
                    || !craftingByNumber.TryGetValue(craftingNumber, out var crafting))
                {
                    result.SkippedCount++;
                    result.SummaryLines.Add($"Chaos rate {rate.Key} skipped: no RENVOLOR crafting for '{rate.CraftNamePattern}'.");
                    continue;
                }

                var settings = crafting.SimpleCraftingSettings!;
                if (backup.PreviousCraftingRates.All(previous => previous.CraftingNumber != craftingNumber))
                {
                    backup.PreviousCraftingRates.Add(new BackupCraftingRate
                    {
                        CraftingNumber = craftingNumber,
                        SuccessPercent = settings.SuccessPercent,
                        LuckBonusPercent = settings.SuccessPercentageAdditionForLuck,
                        MaximumSuccessPercent = settings.MaximumSuccessPercent
                    });
                }

                // Both rates are clamped: a success of 0 becomes 1 and 150 becomes 100, while the
                // luck bonus may be 0. The direct rows above clamp their ceiling the same way,
                // into 1..100.
                settings.SuccessPercent = (byte)Math.Clamp(rate.SuccessPercent, 1, 100);
                settings.SuccessPercentageAdditionForLuck = Math.Clamp(rate.LuckBonusPercent, 0, 100);
                // SimpleCraftingSettings.MaximumSuccessPercent is left as it is.
                applied++;
            }
            // The count is per row, so two rows for the same crafting count twice.
            result.AppliedCount += applied;
        }

        // -------- Event schedules <-> TimetablePlugIn ---------------------------
        if (options.ImportEventSchedules && preview.EventSchedules.Count > 0)
        {
            // Only "imported-" ids are added, and an id already in the custom entries keeps its
            // existing entry. Re-importing therefore neither duplicates nor refreshes those
            // entries. Both language name fields get the same name.
            var timetable = GetPlugInSettings<TimetableConfiguration>(config, typeof(TimetablePlugIn).GUID) ?? new TimetableConfiguration();
            foreach (var schedule in preview.EventSchedules.Where(schedule => schedule.EventId.StartsWith("imported-", StringComparison.Ordinal)))
            {
                if (!timetable.CustomEntries.Any(entry => entry.Id == schedule.EventId))
                {
                    timetable.CustomEntries.Add(new TimetableCustomEntry
                    {
                        Id = schedule.EventId,
                        Enabled = true,
                        Category = "event",
                        NameEn = schedule.Name,
                        NameVi = schedule.Name,
                        ScheduleTimes = schedule.ScheduleTimes,
                        DropsEn = schedule.RewardSummary,
                        DropsVi = schedule.RewardSummary
                    });
                }
            }
            ApplyPlugInSettings(persistenceContext, config, typeof(TimetablePlugIn).GUID, timetable, true);

            // The three event start plug-ins get their times here. A schedule whose parsed and
            // converted time list is empty changes nothing and adds no summary line.
            foreach (var schedule in preview.EventSchedules.Where(schedule => schedule.EventId is "imported-devil-square" or "imported-chaos-castle" or "imported-blood-castle"))
            {
                var starts = ConvertTimes(ParseTimes(schedule.ScheduleTimes), options);
                if (starts.Count > 0)
                {
                    // The event's start plugin runs at the imported times.
                    switch (schedule.EventId)
                    {
                        case "imported-devil-square":
                            ApplyTimetable<DevilSquareStartConfiguration>(persistenceContext, config, typeof(DevilSquareStartPlugIn).GUID, DevilSquareStartConfiguration.Default, starts);
                            break;
                        case "imported-chaos-castle":
                            ApplyTimetable<ChaosCastleStartConfiguration>(persistenceContext, config, typeof(ChaosCastleStartPlugIn).GUID, ChaosCastleStartConfiguration.Default, starts);
                            break;
                        case "imported-blood-castle":
                            ApplyTimetable<BloodCastleStartConfiguration>(persistenceContext, config, typeof(BloodCastleStartPlugIn).GUID, BloodCastleStartConfiguration.Default, starts);
                            break;
                        default:
                            continue;
                    }
                    // Times are printed as HH:mm and joined by commas, for example "starts at
                    // 01:00, 13:00.".
                    result.SummaryLines.Add($"{schedule.Name} starts at " + string.Join(", ", starts.Select(time => time.ToString("HH\\:mm"))) + ".");
                }
            }

            // Bonus events become BonusEventEntry rows.
            var bonusEvents = preview.EventSchedules.Where(schedule => schedule.DayOfWeek >= 0).ToList();
            // Schedules with a non-negative day of week are treated as bonus events; these may
            // also be among the timetable entries added above.
            if (bonusEvents.Count > 0)
            {
                var bonusEventsConfiguration = GetPlugInSettings<BonusEventsConfiguration>(config, typeof(BonusEventsPlugIn).GUID) ?? new BonusEventsConfiguration();
                bonusEventsConfiguration.Enabled = true;
                // The time zone is set to the target only when both the source and the target
                // zones are given; otherwise the stored zone stays. Whichever zone results is the
                // one ConvertToTargetZone receives below.
                if (!string.IsNullOrWhiteSpace(options.SourceTimeZone) && !string.IsNullOrWhiteSpace(options.TargetTimeZone))
                {
                    bonusEventsConfiguration.TimeZone = options.TargetTimeZone!;
                }
                // With an imported base drop rate of 25 percent, an event drop bonus of 50 becomes
                // 50 * 100 / 25 = 200; without a positive base rate, the bonus is kept as it is. A
                // start time that isn't in HH:mm form falls back to 20:00 with no day shift.
                foreach (var bonusEvent in bonusEvents)
                {
                    // The event's drop bonus is taken relative to the imported base drop rate.
                    var dropBonusPercent = preview.Rates?.ItemDropPercent is int ratePercent and > 0
                        ? (int)Math.Round(bonusEvent.DropBonusPercent * 100.0 / ratePercent)
                        : bonusEvent.DropBonusPercent;
                    (TimeOnly NewTime, int DayShift) start = TimeOnly.TryParseExact(bonusEvent.ScheduleTimes, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var startTime)
                        ? ConvertToTargetZone(startTime, options, bonusEventsConfiguration.TimeZone)
                        : (new TimeOnly(20, 0), 0);

                    // A re-imported event file must refresh its own rows, not pile up.
                    bonusEventsConfiguration.Events.RemoveAll(existing => string.Equals(existing.Id, bonusEvent.EventId, StringComparison.OrdinalIgnoreCase));
                    // The day of week is moved by the day shift from the time-zone conversion and
                    // wrapped into 0..6. Sunday (0) shifted by -1 gives ((0 - 1) % 7 + 7) % 7 = 6,
                    // which is Saturday. Days outside 0..6 give an empty day list. The Zen bonus
                    // is always 0.
                    bonusEventsConfiguration.Events.Add(new BonusEventEntry
                    {
                        Id = bonusEvent.EventId,
                        NameEn = bonusEvent.Name,
                        NameVi = bonusEvent.Name,
                        MapNumber = bonusEvent.MapNumber,
                        StartTimeSydney = start.NewTime.ToString("HH:mm", CultureInfo.InvariantCulture),
                        DurationMinutes = bonusEvent.DurationMinutes,
                        ExpBonusPercent = bonusEvent.ExpBonusPercent,
                        ItemDropBonusPercent = dropBonusPercent,
                        ZenDropBonusPercent = 0,
                        DaysOfWeek = bonusEvent.DayOfWeek is >= 0 and <= 6 ? [(DayOfWeek)(((bonusEvent.DayOfWeek + start.DayShift) % 7 + 7) % 7)] : []
                    });
                }
                ApplyPlugInSettings(persistenceContext, config, typeof(BonusEventsPlugIn).GUID, bonusEventsConfiguration, true);
            }

            // Every schedule in the preview is counted as applied here, whichever of the steps
            // above used it.
            result.AppliedCount += preview.EventSchedules.Count;
        }

        // -------- Monster spawns <-> map spawn areas -----------------------------
        if (options.ImportMonsterSpawns && preview.Spawns.Count > 0)
        {
            var existingSpawns = new HashSet<MonsterSpawnArea>();
            var createdSpawns = new HashSet<MonsterSpawnArea>();
            var alreadyExisted = 0;
            var eventMapSkipped = 0;
            foreach (var spawn in preview.Spawns)
            {
                // Spawns that name an unknown map or monster are skipped without being counted or
                // reported.
                if (!mapByNumber.TryGetValue(spawn.MapNumber, out var map) || !monsterByNumber.TryGetValue(spawn.MonsterNumber, out var monster))
                {
                    continue;
                }
                // Event maps get their monsters from the event itself.
                if (IsInsideEvent(map, createdSpawns))
                {
                    eventMapSkipped++;
                    continue;
                }
                // The same monster already spawns in the same area: leave it alone.
                var existing = map.MonsterSpawns.FirstOrDefault(existingArea => existingArea.MonsterDefinition.Number == spawn.MonsterNumber && existingArea.X1 == spawn.X1 && existingArea.Y1 == spawn.Y1 && existingArea.X2 == spawn.X2 && existingArea.Y2 == spawn.Y2);
                // A spawn is a duplicate only when the monster number and all four corners match
                // exactly. Duplicates are counted as skipped, not applied.
                if (existing is not null)
                {
                    existingSpawns.Add(existing);
                    alreadyExisted++;
                    continue;
                }
                var area = persistenceContext.CreateNew<MonsterSpawnArea>();
                area.GameMap = map;
                area.MonsterDefinition = monster;
                area.X1 = spawn.X1;
                area.Y1 = spawn.Y1;
                // Each far corner is raised to at least the near one, so a reversed X1 20, X2 10
                // becomes 20..20, a one-column strip.
                area.X2 = Math.Max(spawn.X1, spawn.X2);
                area.Y2 = Math.Max(spawn.Y1, spawn.Y2);
                // Quantity is held within 1..500, so 0 becomes 1 and 1000 becomes 500.
                area.Quantity = (short)Math.Clamp(spawn.Quantity, 1, 500);
                area.SpawnTrigger = SpawnTrigger.Automatic;
                // The old directions 0..7 become RENVOLOR's 1..8; anything else is random (0).
                area.Direction = (Direction)(spawn.Direction is >= 0 and <= 7 ? spawn.Direction + 1 : 0);
                map.MonsterSpawns.Add(area);
                createdSpawns.Add(area);
                // Only created areas go into the backup, with their adjusted corners and quantity,
                // so an undo can remove exactly those. Skipped spawns leave nothing to undo.
                backup.CreatedSpawnAreas.Add(new BackupSpawnEntry
                {
                    MapNumber = map.Number,
                    MonsterNumber = monster.Number,
                    X1 = area.X1, Y1 = area.Y1, X2 = area.X2, Y2 = area.Y2,
                    Quantity = area.Quantity
                });
                result.AppliedCount++;
            }
            if (alreadyExisted > 0)
            {
                result.SkippedCount += alreadyExisted;
                result.SummaryLines.Add($"{alreadyExisted} spawns skipped: the map already has the same monster or NPC there.");
            }
            if (eventMapSkipped > 0)
            {
                result.SkippedCount += eventMapSkipped;
                result.SummaryLines.Add($"{eventMapSkipped} spawns skipped: they are on event maps (Devil Square, Blood Castle ...), whose monsters come with the event.");
            }
        }

        // -------- Monster stats <-> Monsters -------------------------------------
        foreach (var stats in preview.MonsterStats.Where(stats => stats.Number >= 0))
        {
            // Stats rows with a negative number were filtered out above. Rows for monsters that
            // aren't configured are skipped without being counted.
            if (!monsterByNumber.TryGetValue(stats.Number, out var monster))
            {
                continue;
            }
            // The backup copies the plain fields before they change. Attribute values are added to
            // it below only for attributes the monster already had.
            var previous = new BackupMonsterStats
            {
                Number = monster.Number,
                MoveRange = monster.MoveRange,
                AttackRange = monster.AttackRange,
                ViewRange = monster.ViewRange,
                MoveDelay = monster.MoveDelay,
                AttackDelay = monster.AttackDelay,
                RespawnDelay = monster.RespawnDelay
            };
            foreach (var (attribute, value) in GetMonsterAttributeValues(stats))
            {
                // An existing attribute keeps its entry, and only its value changes, with the old
                // value saved. A missing attribute is added only when the configuration defines
                // it, and it is not recorded in the backup.
                var existing = monster.Attributes.FirstOrDefault(candidate => candidate.AttributeDefinition.Id == attribute.Id);
                if (existing is not null)
                {
                    previous.Attributes[attribute.Id] = existing.Value;
                    existing.Value = value;
                    continue;
                }
                var npcAttribute = config.Attributes.FirstOrDefault(definition => definition.Id == attribute.Id);
                if (npcAttribute is not null)
                {
                    var monsterAttribute = persistenceContext.CreateNew<MonsterAttribute>();
                    monsterAttribute.AttributeDefinition = npcAttribute;
                    monsterAttribute.Value = value;
                    monster.Attributes.Add(monsterAttribute);
                }
            }
            // Ranges are clamped into their field types, so a move range of 300 is stored as 255
            // and -1 as 0.
            monster.MoveRange = (byte)Math.Clamp(stats.MoveRange, 0, 255);
            monster.AttackRange = (byte)Math.Clamp(stats.AttackRange, 0, 255);
            monster.ViewRange = (short)Math.Clamp(stats.ViewRange, 0, short.MaxValue);
            // Delays and the respawn time change only when positive, so a 0 in the old table keeps
            // the current value.
            if (stats.MoveDelayMilliseconds > 0)
            {
                monster.MoveDelay = TimeSpan.FromMilliseconds(stats.MoveDelayMilliseconds);
            }
            if (stats.AttackDelayMilliseconds > 0)
            {
                monster.AttackDelay = TimeSpan.FromMilliseconds(stats.AttackDelayMilliseconds);
            }
            if (stats.RespawnSeconds > 0)
            {
                monster.RespawnDelay = TimeSpan.FromSeconds(stats.RespawnSeconds);
            }
            backup.PreviousMonsterStats.Add(previous);
            result.AppliedCount++;
        }

        // -------- Characters / Accounts / Guilds ---------------------------------
        if (options.ImportDatabaseEntities && preview.DatabaseSnapshot is { } databaseSnapshot)
        {
            // The lists loaded at the start are passed on, so the account, character and guild
            // import works with the same rows whose names fed the preview. It writes into the same
            // backup and result.
            ApplyAccountsCharactersAndGuilds(
                options,
                databaseSnapshot,
                persistenceContext,
                config,
                accounts,
                characters,
                guilds,
                itemDefinitionByKey,
                mapByNumber,
                backup,
                result);
        }
        // SummaryText is set after every section has run, so its counts are final.
        backup.SummaryText = $"{preview.DetectedVersion}: {result.AppliedCount} applied, {result.SkippedCount} skipped";
        // The backup file is written before the context saves, so when the configuration changes
        // reach the store, a backup describing them already exists. If writing the backup throws,
        // SaveChangesAsync is never reached. BackupFilePath is whatever SaveAtomic returns.
        result.BackupFilePath = LegacyImportBackupSnapshot.SaveAtomic(backupDirectory, backup);
        await persistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        return result;
    }
}
