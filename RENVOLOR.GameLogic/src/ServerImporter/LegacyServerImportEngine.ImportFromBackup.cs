/*
 * Rolls a game configuration and the stored account data back to the state recorded in a legacy
 * import backup snapshot, then discards that snapshot. ImportIntoDatabaseAsync loads the snapshot,
 * writes the saved rates, plug-in settings, crafting rates, event rewards, monster stats and
 * merchant shops back onto the in-memory configuration, and removes the drop groups, spawn areas,
 * guilds, characters and accounts the snapshot lists as created. Removals go both through the
 * owning collections and through the persistence context, and a single SaveChangesAsync commits
 * everything before the snapshot file is deleted.
 */
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.ServerImporter;

public static partial class LegacyServerImportEngine
{
    public static async ValueTask<bool> ImportIntoDatabaseAsync(
        IContext persistenceContext,
        GameConfiguration config,
        string backupDirectory,
        string backupId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(persistenceContext);
        ArgumentNullException.ThrowIfNull(config);

        // A missing or unreadable snapshot returns false before anything is touched, so the
        // configuration and database stay unchanged.
        var backup = LegacyImportBackupSnapshot.TryLoad(backupDirectory, backupId);
        if (backup is null)
        {
            return false;
        }

        // Rates are restored only when the snapshot says they were changed; nullable saved values
        // are applied only when present, so an absent value keeps the current setting.
        if (backup.ModifiedRates)
        {
            config.ExperienceRate = backup.PreviousExperienceRate;
            config.MasterExperienceRate = backup.PreviousMasterExperienceRate;
            config.ShouldDropMoney = backup.PreviousShouldDropMoney;
            if (backup.PreviousCommonItemDropChance.HasValue &&
                FindDropItemGroup(config, SpecialItemType.Common) is { } commonGroup)
            {
                commonGroup.Chance = backup.PreviousCommonItemDropChance.Value;
            }

            if (backup.PreviousExcellentItemDropChance.HasValue &&
                FindDropItemGroup(config, SpecialItemType.Excellent) is { } exGroup)
            {
                exGroup.Chance = backup.PreviousExcellentItemDropChance.Value;
            }

            config.MaximumLevel = backup.PreviousMaximumLevel ?? config.MaximumLevel;
            config.MaximumMasterLevel = backup.PreviousMaximumMasterLevel ?? config.MaximumMasterLevel;
            if (backup.PreviousLuckAddChance.HasValue && FindLuckOptionDefinition(config) is { } luckOption)
                luckOption.AddChance = backup.PreviousLuckAddChance.Value;

            foreach (var (mapNumber, exp) in backup.PreviousMapExpMultipliers)
            {
                foreach (var map in config.Maps.Where(m => m.Number == mapNumber))
                    map.ExpMultiplier = exp;
            }
        }

        // A plug-in that did not exist before is removed again; one that did exist but is now gone
        // is skipped rather than recreated.
        foreach (var pluginBackup in backup.PreviousPlugIns)
        {
            var plugin = config.PlugInConfigurations.FirstOrDefault(p => p.TypeId == pluginBackup.TypeId);
            if (!pluginBackup.Existed)
            {
                if (plugin is not null)
                    config.PlugInConfigurations.Remove(plugin);
                continue;
            }

            if (plugin is null)
                continue;

            plugin.IsActive = pluginBackup.PreviousIsActive;
            plugin.CustomConfiguration = pluginBackup.PreviousJson;
        }

        if (backup.PreviousCraftingRates.Count > 0)
        {
            // Crafting numbers of zero or less are ignored, and when several monsters share a
            // number only the first crafting found is restored; for example two entries numbered 5
            // leave the second unchanged.
            var craftingByNumber = config.Monsters
                .SelectMany(m => m.ItemCraftings)
                .Where(c => c.Number > 0)
                .GroupBy(c => c.Number)
                .ToDictionary(g => g.Key, g => g.First());

            foreach (var rate in backup.PreviousCraftingRates)
            {
                if (!craftingByNumber.TryGetValue(rate.CraftingNumber, out var entry))
                    continue;
                entry.SimpleCraftingSettings.SuccessPercent = rate.SuccessPercent;
                entry.SimpleCraftingSettings.SuccessPercentageAdditionForLuck = rate.LuckBonusPercent;
                entry.SimpleCraftingSettings.MaximumSuccessPercent = rate.MaximumSuccessPercent;
            }
        }

        // Items are keyed as "group:number", so group 14 number 13 becomes "14:13"; two items with
        // the same key would make ToDictionary throw.
        var itemByKey = config.Items.ToDictionary(i => $"{i.Group}:{i.Number}", StringComparer.Ordinal);
        foreach (var reward in backup.PreviousEventRewards)
        {
            // Only the first reward with an item group, among the mini-game definitions matching
            // both type and level, is restored.
            var group = config.MiniGameDefinitions
                .Where(d => (int)d.Type == reward.MiniGameType && d.GameLevel == reward.Level)
                .SelectMany(d => d.Rewards)
                .FirstOrDefault(r => r.ItemReward is not null)?
                .ItemReward;
            if (group is null)
                continue;
            // The list is rebuilt from the saved keys; keys with no matching item are dropped, and
            // Chance is still set even if no item resolves.
            group.PossibleItems.Clear();
            foreach (var itemKey in reward.ItemKeys)
            {
                if (itemByKey.TryGetValue(itemKey, out var item))
                    group.PossibleItems.Add(item);
            }

            group.Chance = reward.Chance;
        }

        foreach (var stat in backup.PreviousMonsterStats)
        {
            var monster = config.Monsters.FirstOrDefault(m => m.Number == stat.Number);
            if (monster is null)
                continue;
            monster.MoveRange = stat.MoveRange;
            monster.AttackRange = stat.AttackRange;
            monster.ViewRange = stat.ViewRange;
            monster.MoveDelay = stat.MoveDelay;
            monster.AttackDelay = stat.AttackDelay;
            monster.RespawnDelay = stat.RespawnDelay;
            // The attribute ids come from GetMonsterAttributeValues on a fresh LegacyMonsterStats,
            // so only those attributes are restored or removed; others on the monster are left
            // alone.
            foreach (var attrId in GetMonsterAttributeValues(new LegacyMonsterStats()).Select(a => a.Item1.Id))
            {
                var attr = monster.Attributes.FirstOrDefault(a => a.AttributeDefinition?.Id == attrId);
                if (attr is null)
                    continue;
                if (stat.Attributes.TryGetValue(attrId, out var val))
                    attr.Value = val;
                else
                {
                    // An attribute absent from the saved stats is removed from the monster and
                    // deleted, since it was added after the backup; attributes missing on the
                    // monster are not recreated.
                    monster.Attributes.Remove(attr);
                    await persistenceContext.DeleteAsync(attr).ConfigureAwait(false);
                }
            }
        }

        // Box drop groups are matched by their neutral-language description, with a null
        // description compared as an empty string.
        var createdBoxTags = backup.CreatedBoxContentTags.ToHashSet(StringComparer.Ordinal);
        if (createdBoxTags.Count > 0)
        {
            foreach (var item in config.Items)
            {
                // ToList copies the matches first so removing from DropItems does not change the
                // sequence being enumerated.
                foreach (var stale in item.DropItems.Where(g => createdBoxTags.Contains(g.Description.ValueInNeutralLanguage ?? string.Empty)).ToList())
                {
                    item.DropItems.Remove(stale);
                    await persistenceContext.DeleteAsync(stale).ConfigureAwait(false);
                }
            }
        }

        var createdDropGroupTags = backup.CreatedDropGroupTags.ToHashSet(StringComparer.Ordinal);
        // The matching groups are materialized before removal, and each is unlinked from every
        // monster and map that references it before it is deleted.
        var createdDropGroups = config.DropItemGroups.Where(g => createdDropGroupTags.Contains(g.Description.ValueInNeutralLanguage ?? string.Empty)).ToList();
        foreach (var group in createdDropGroups)
        {
            config.DropItemGroups.Remove(group);
            foreach (var monster in config.Monsters.Where(m => m.DropItemGroups.Contains(group)))
                monster.DropItemGroups.Remove(group);
            foreach (var map in config.Maps.Where(m => m.DropItemGroups.Contains(group)))
                map.DropItemGroups.Remove(group);
            await persistenceContext.DeleteAsync(group).ConfigureAwait(false);
        }

        foreach (var spawnEntry in backup.CreatedSpawnAreas)
        {
            var map = config.Maps.FirstOrDefault(m => m.Number == spawnEntry.MapNumber);
            var area = map?.MonsterSpawns.FirstOrDefault(s => s.MonsterDefinition?.Number == spawnEntry.MonsterNumber && s.X1 == spawnEntry.X1 && s.Y1 == spawnEntry.Y1 && s.X2 == spawnEntry.X2 && s.Y2 == spawnEntry.Y2);
            // Only the first spawn of the backed-up monster and area on that map is removed. A missing
            // map or spawn is skipped.
            if (map is null || area is null)
                continue;
            map.MonsterSpawns.Remove(area);
            await persistenceContext.DeleteAsync(area).ConfigureAwait(false);
        }

        // Monsters are grouped by number so duplicates keep only the first, avoiding a
        // duplicate-key exception in ToDictionary.
        var itemByStorageKey = config.Items
            .ToDictionary(i => $"{i.Group}:{i.Number}", StringComparer.Ordinal);
        var monsterByNumber = config.Monsters
            .GroupBy(m => (int)m.Number)
            .ToDictionary(g => g.Key, g => g.First());
        foreach (var shop in backup.PreviousMerchantShops)
        {
            if (!monsterByNumber.TryGetValue(shop.NpcNumber, out var monster))
                continue;
            if (!shop.HadMerchantStore)
            {
                // An NPC that had no store before loses its store reference; the store entity
                // itself is not passed to DeleteAsync here.
                monster.MerchantStore = null;
                continue;
            }

            // A store is created only when missing, and its current items are cleared so the saved
            // slots replace rather than add to them.
            monster.MerchantStore ??= persistenceContext.CreateNew<ItemStorage>();
            monster.MerchantStore.Items.Clear();
            foreach (var slot in shop.PreviousItems)
            {
                // Slots whose item definition no longer exists are skipped.
                if (!itemByStorageKey.TryGetValue($"{slot.Group}:{slot.Number}", out var definition))
                    continue;
                var item = persistenceContext.CreateNew<Item>();
                item.Definition = definition;
                item.ItemSlot = slot.ItemSlot;
                item.Level = slot.Level;
                item.Durability = slot.Durability;
                item.HasSkill = slot.HasSkill;
                // Luck, option level and excellent bits from the slot are handed to AddItemOptions
                // on the same context.
                AddItemOptions(persistenceContext, item, slot.HasLuck, slot.OptionLevel, slot.ExcellentBits);
                monster.MerchantStore.Items.Add(item);
            }
        }

        if (backup.CreatedGuildNames.Count > 0)
        {
            // Guild, character and account names are matched case-insensitively, and each pass
            // loads every row of that type before filtering.
            var create = new HashSet<string>(backup.CreatedGuildNames, StringComparer.OrdinalIgnoreCase);
            var allGuilds = (await persistenceContext.GetAsync<Guild>(cancellationToken).ConfigureAwait(false)).ToList();
            foreach (var guild in allGuilds.Where(g => create.Contains(g.Name)))
                await persistenceContext.DeleteAsync(guild).ConfigureAwait(false);
        }

        if (backup.CreatedCharacterNames.Count > 0)
        {
            var create = new HashSet<string>(backup.CreatedCharacterNames, StringComparer.OrdinalIgnoreCase);
            var allCharacters = (await persistenceContext.GetAsync<Character>(cancellationToken).ConfigureAwait(false)).ToList();
            foreach (var character in allCharacters.Where(c => create.Contains(c.Name)))
                await persistenceContext.DeleteAsync(character).ConfigureAwait(false);
        }

        if (backup.CreatedAccountLogins.Count > 0)
        {
            var create = new HashSet<string>(backup.CreatedAccountLogins, StringComparer.OrdinalIgnoreCase);
            var allAccounts = (await persistenceContext.GetAsync<Account>(cancellationToken).ConfigureAwait(false)).ToList();
            foreach (var acc in allAccounts.Where(a => create.Contains(a.LoginName)))
                await persistenceContext.DeleteAsync(acc).ConfigureAwait(false);
        }

        // Changes are saved before the snapshot is deleted, so if saving throws the snapshot
        // remains and the rollback can run again.
        await persistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        LegacyImportBackupSnapshot.Delete(backupDirectory, backupId);
        return true;
    }
}
