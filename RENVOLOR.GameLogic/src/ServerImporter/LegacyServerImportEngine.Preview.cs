/*
 * Builds a LegacyImportPreview from a legacy server folder and, optionally, a legacy database,
 * reading the game configuration only to compare against it. The version is detected first, then
 * items, maps and monsters are indexed by number. Each enabled option runs one step that parses
 * its legacy files and sorts every entry into the preview's lists or into warnings against those
 * indexes. Each step then adds a category with mapped and skipped counts, and the database step
 * counts new and existing names.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence;
using System.Globalization;

namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// Builds an import preview from legacy server data files and, optionally, the legacy database.
/// </summary>
public static partial class LegacyServerImportEngine
{
    /// <summary>
    /// Any of databaseReader and the three name lists may be null. The database step needs a reader
    /// and a non-blank connection string, and null name lists are read as empty.
    /// </summary>
    public static async Task<LegacyImportPreview> RunAsync(LegacyImportOptions options,
        GameConfiguration config, ILegacyDatabaseReader? databaseReader, CancellationToken token,
        IEnumerable<string>? existingAccounts, IEnumerable<string>? existingCharacters, IEnumerable<string>? existingGuilds)
    {
        // Only options and config are checked, because every step reads them; the other nullable
        // arguments are handled where they are used.
        ArgumentNullException.ThrowIfNull(options);
        ArgumentNullException.ThrowIfNull(config);

        var preview = new LegacyImportPreview();
        (LegacyServerVersion version, List<string> signals) = LegacyFileParsers.DetectVersion(options.FolderPath);
        preview.DetectedVersion = version;
        preview.VersionSignals.AddRange(signals);

        // For Season 9 only a warning is added here; the steps below skip Season 9 entries one at
        // a time by their own checks.
        if (version == LegacyServerVersion.Season9)
        {
            preview.UnmappedWarnings.Add("Season 9 server detected: Season 9-only features (Arca, Acheron, Pentagram, Companion/Muun, Master Level > 200, S9 maps) will be listed and skipped so RENVOLOR's Season 6.3 runtime remains stable.");
        }

        // ---------- RENVOLOR target indexes ----------
        var itemIndex = config.Items.ToDictionary(i => $"{i.Group}:{i.Number}", StringComparer.Ordinal);
        // Grouping by number and keeping the first match stops duplicate map or monster numbers
        // from making ToDictionary throw. The item index above does not group, so a duplicated
        // group and number pair throws there.
        var mapsByNumber = config.Maps.GroupBy(m => (int)m.Number).ToDictionary(g => g.Key, g => g.First());
        var monstersByNumber = config.Monsters.GroupBy(m => (int)m.Number).ToDictionary(g => g.Key, g => g.First());

        // ---------- 1. Server rates ----------
        if (options.ImportRates)
        {
            LegacyParsedRates rates = LegacyFileParsers.ParseRates(options.FolderPath);
            preview.Rates = rates;
            var ratesDetails = new List<string>();
            // Counts rate lines found in the legacy files, not values applied; each block below
            // adds at most one.
            int mapped = 0;
            if (rates.ExperienceRate is not null)
            {
                ratesDetails.Add($"EXP: {config.ExperienceRate} -> {rates.ExperienceRate.Value}");
                mapped++;
            }
            if (rates.MasterExperienceRate is not null)
            {
                ratesDetails.Add($"Master EXP: {config.MasterExperienceRate} -> {rates.MasterExperienceRate.Value}");
                mapped++;
            }
            // One drop line is counted when either value is present. For example, a missing drop
            // percent with a zen value of 2 gives "Drop %=-, excellent -/10000" and the zen note,
            // and the count rises by one.
            if (rates.ItemDropPercent is not null || rates.ZenMultiplier is not null)
            {
                ratesDetails.Add($"Drop %={rates.ItemDropPercent?.ToString(CultureInfo.InvariantCulture) ?? "-"}, excellent {rates.ExcellentItemDropPerTenThousand?.ToString(CultureInfo.InvariantCulture) ?? "-"}/10000");
                mapped++;
                if (rates.ZenMultiplier is double zen)
                {
                    // The zen value is only reported, not mapped to any configuration value.
                    ratesDetails.Add("ZenDropMultipler=" + zen.ToString(CultureInfo.InvariantCulture) + ": the master-level zen bonus, not a zen multiplier; not applied");
                }
            }
            // Missing jewel values print as "-", so a file with only a Soul rate still yields one
            // counted line.
            if (rates.SoulSuccessPercent is not null || rates.LifeSuccessPercent is not null)
            {
                ratesDetails.Add($"Jewel of Soul {rates.SoulSuccessPercent?.ToString(CultureInfo.InvariantCulture) ?? "-"}% ({rates.SoulWithLuckSuccessPercent?.ToString(CultureInfo.InvariantCulture) ?? "-"}% with luck), Jewel of Life {rates.LifeSuccessPercent?.ToString(CultureInfo.InvariantCulture) ?? "-"}%");
                mapped++;
            }
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Server Rates (EXP / Drop / Zen)",
                NameVi = "Tỉ Lệ Máy Chủ (EXP / Rơi Đồ / Zen)",
                MappedCount = mapped,
                Details = ratesDetails
            });
        }

        // ---------- 2. Item drop lists ----------
        if (options.ImportDropLists)
        {
            List<LegacyDropRule> drops = LegacyFileParsers.ParseDropLists(options.FolderPath);
            int mapped = 0, skipped = 0;
            // bag name -> rule count for box, event, chaos-mix and NPC item bags that are not monster drops
            var unmappedBags = new SortedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // The checks run in order, so an entry that fails the box or event test falls through
            // to the bag, Season 9, item and monster checks below.
            foreach (LegacyDropRule drop in drops)
            {
                // Box definitions: the drop is one of the box's contents.
                if (drop.BoxItem is (byte bg, short bn, _) && itemIndex.ContainsKey($"{bg}:{bn}")
                    && itemIndex.ContainsKey($"{drop.ItemGroup}:{drop.ItemNumber}")
                    && drop.ElementalAttribute == 0 && drop.CompanionEvolutionGroup is null)
                {
                    // Box contents and event rewards leave the loop before any counter changes, so
                    // they count as neither mapped nor skipped.
                    preview.BoxContents.Add(drop);
                    continue;
                }
                if (drop.EventReward is not null
                    && itemIndex.ContainsKey($"{drop.ItemGroup}:{drop.ItemNumber}")
                    && drop.ElementalAttribute == 0 && drop.CompanionEvolutionGroup is null)
                {
                    preview.EventRewards.Add(drop);
                    continue;
                }

                if (drop.RewardBagName is { } bag)
                {
                    skipped++;
                    // GetValueOrDefault gives 0 the first time, so each bag name collects its rule
                    // count; names differing only by case share one entry.
                    unmappedBags[bag] = unmappedBags.GetValueOrDefault(bag) + 1;
                    continue;
                }
                if (drop.ElementalAttribute > 0 || drop.CompanionEvolutionGroup is not null)
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Drop ({drop.ItemGroup}:{drop.ItemNumber}) uses Season 9 elemental/companion attributes not supported in RENVOLOR.");
                    continue;
                }
                if (!itemIndex.ContainsKey($"{drop.ItemGroup}:{drop.ItemNumber}"))
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Drop ({drop.ItemGroup}:{drop.ItemNumber}) skipped: item definition not found in RENVOLOR configuration.");
                    continue;
                }
                // A negative monster number passes without a lookup, and such rules are left out
                // of the "monsters get their own drops" total.
                if (drop.MonsterNumber >= 0 && !monstersByNumber.ContainsKey(drop.MonsterNumber))
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Drop ({drop.ItemGroup}:{drop.ItemNumber}) for monster #{drop.MonsterNumber} skipped: monster not defined in RENVOLOR.");
                    continue;
                }
                preview.DropRules.Add(drop);
                mapped++;
            }
            if (unmappedBags.Count > 0)
            {
                // Bags are listed in case-insensitive name order with their counts, such as "A
                // (3), B (1)".
                preview.UnmappedWarnings.Add($"{unmappedBags.Count} item bags are box, event, chaos-mix or NPC rewards, not monster drops, and are not imported: {string.Join(", ", unmappedBags.Select(b => $"{b.Key} ({b.Value})"))}.");
            }
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Item Drop Lists",
                NameVi = "Danh Sách Rơi Vật Phẩm",
                MappedCount = mapped,
                SkippedCount = skipped,
                Details = new List<string>(1)
                {
                    $"{preview.DropRules.Select(r => r.MonsterNumber).Where(m => m >= 0).Distinct().Count()} monsters get their own drops; {preview.BoxContents.Select(b => b.BoxItem).Distinct().Count()} boxes get contents; {preview.EventRewards.Select(r => r.EventReward).Distinct().Count()} Blood/Chaos Castle rewards; {unmappedBags.Count} other event, mix and NPC reward bags left out"
                }
            });
        }

        // ---------- 3. NPC Shops ----------
        if (options.ImportShops)
        {
            // A shop is skipped if its NPC is unknown, its file is empty, its NPC was already
            // claimed, or none of its items resolve.
            List<LegacyShopDefinition> shops = LegacyFileParsers.ParseShops(options.FolderPath);
            int mapped = 0, skipped = 0;
            var claimedNpcs = new HashSet<int>();
            foreach (LegacyShopDefinition shop in shops)
            {
                // Only the presence of the NPC is checked; the store itself is not read in this
                // step.
                if (!monstersByNumber.TryGetValue(shop.NpcNumber, out _))
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Shop NPC #{shop.NpcNumber} (map {shop.MapNumber}) skipped: NPC not defined in RENVOLOR.");
                    continue;
                }
                if (shop.Items.Count == 0)
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Shop NPC #{shop.NpcNumber} (map {shop.MapNumber}) skipped: its shop file has no items, RENVOLOR's store is kept.");
                    continue;
                }
                // An NPC number shared by NPCs on several maps keeps only the first shop.
                if (!claimedNpcs.Add(shop.NpcNumber))
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Shop NPC #{shop.NpcNumber} (map {shop.MapNumber}) skipped: the NPC already has a shop from the list.");
                    continue;
                }
                var resolved = new List<LegacyShopItemEntry>();
                foreach (LegacyShopItemEntry item in shop.Items)
                {
                    // Single items that fail here only add a warning; the shop is not counted as
                    // skipped unless every item fails.
                    if (item.ElementalAttribute > 0 || !itemIndex.ContainsKey($"{item.Group}:{item.Number}"))
                    {
                        preview.UnmappedWarnings.Add($"Shop NPC #{shop.NpcNumber} item ({item.Group}:{item.Number}) skipped: unsupported or missing definition.");
                        continue;
                    }
                    resolved.Add(item);
                }
                if (resolved.Count == 0)
                {
                    skipped++;
                    // The claim is released so that a later shop file for the same NPC number, on
                    // another map, can still provide the NPC's shop.
                    claimedNpcs.Remove(shop.NpcNumber);
                    preview.UnmappedWarnings.Add($"Shop NPC #{shop.NpcNumber} (map {shop.MapNumber}) skipped: none of its items can be mapped, RENVOLOR's store is kept.");
                    continue;
                }
                // A new definition holding only the resolved items is stored, so the parsed shop
                // keeps its full item list.
                preview.Shops.Add(new LegacyShopDefinition { NpcNumber = shop.NpcNumber, MapNumber = shop.MapNumber, Items = resolved });
                mapped++;
            }
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "NPC Shops",
                NameVi = "Cửa Hàng NPC",
                MappedCount = mapped,
                SkippedCount = skipped,
                Details = new List<string>(1)
                {
                    $"{preview.Shops.Sum(s => s.Items.Count)} total mappable shop items"
                }
            });
        }

        // ---------- 4. Event schedule and bonus time windows ----------
        if (options.ImportEventSchedules)
        {
            List<LegacyEventScheduleEntry> schedules = LegacyFileParsers.ParseEventSchedules(options.FolderPath);
            int mapped = 0, skipped = 0;
            foreach (LegacyEventScheduleEntry schedule in schedules)
            {
                // Entries flagged Season 9 only are warned about; every other schedule entry is
                // accepted as it is.
                if (schedule.IsSeason9Only)
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Event '{schedule.Name}' skipped: requires Season 9 maps/mechanics not yet in RENVOLOR.");
                    continue;
                }
                preview.EventSchedules.Add(schedule);
                mapped++;
            }
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Event Schedules & Bonus Windows",
                NameVi = "Lịch Sự Kiện & Giờ Vàng",
                MappedCount = mapped,
                SkippedCount = skipped
            });
        }

        // ---------- 5. Chaos Machine (mix) rates ----------
        if (options.ImportChaosMixRates)
        {
            // Chaos rates go through with no check against the configuration, so every parsed
            // entry counts as mapped.
            List<LegacyChaosRateEntry> chaosRates = LegacyFileParsers.ParseChaosMixRates(options.FolderPath);
            preview.ChaosRates.AddRange(chaosRates);
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Chaos Machine Rates",
                NameVi = "Tỉ Lệ Ép Đồ Chaos",
                MappedCount = chaosRates.Count
            });
        }

        // ---------- 6. Monster / NPC spawns ----------
        if (options.ImportMonsterSpawns)
        {
            List<LegacySpawnEntry> spawns = LegacyFileParsers.ParseMonsterSpawns(options.FolderPath);
            int mapped = 0, skipped = 0, eventAndInvasion = 0;
            foreach (LegacySpawnEntry spawn in spawns)
            {
                // The group checks come before the map and monster lookup, so a group of 5 or more
                // is always warned about even if its map and monster exist.
                if (spawn.SpawnGroup >= 5)
                {
                    skipped++;
                    preview.UnmappedWarnings.Add($"Spawn group {spawn.SpawnGroup} for monster #{spawn.MonsterNumber} skipped: fortress/elemental script trigger must be configured natively.");
                    continue;
                }
                // Groups 3 and 4 belong to events and invasions and are left to them.
                if (spawn.SpawnGroup is 3 or 4)
                {
                    // Event and invasion spawns are counted both as skipped and in their own
                    // total, with no warning.
                    skipped++;
                    eventAndInvasion++;
                    continue;
                }
                // Spawns whose map or monster is unknown are skipped without a warning.
                if (!mapsByNumber.TryGetValue(spawn.MapNumber, out _) || !monstersByNumber.TryGetValue(spawn.MonsterNumber, out _))
                {
                    skipped++;
                    continue;
                }
                preview.Spawns.Add(spawn);
                mapped++;
            }
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Monster & NPC Spawns",
                NameVi = "Bãi Quái & NPC",
                MappedCount = mapped,
                SkippedCount = skipped,
                Details = new List<string>(1)
                {
                    $"{eventAndInvasion} event and invasion spawns left to their events; spawns RENVOLOR already has are not added again"
                }
            });
        }

        // ---------- 7. Monster stats ----------
        if (options.ImportMonsterStats)
        {
            List<LegacyMonsterStats> statsList = LegacyFileParsers.ParseMonsterStats(options.FolderPath);
            int mapped = 0, skipped = 0;
            foreach (LegacyMonsterStats stats in statsList)
            {
                // Monsters missing from the configuration are counted as skipped.
                if (!monstersByNumber.TryGetValue(stats.Number, out MonsterDefinition? renvolor))
                {
                    skipped++;
                    continue;
                }
                // Monsters with no difference add to neither count, so mapped plus skipped can be
                // below the number parsed.
                if (!LegacyServerImportEngine.HasMonsterDrift(renvolor, stats))
                {
                    continue; // identical to RENVOLOR: nothing to import or report
                }
                preview.MonsterStats.Add(stats);
                mapped++;
            }
            // The category appears only when the stats files gave any entry. Its detail divides by
            // the monsters found: 10 parsed, 2 missing and 3 differing give "3 of 8".
            if (statsList.Count > 0)
            {
                preview.Categories.Add(new LegacyPreviewCategory
                {
                    NameEn = "Monster Stats",
                    NameVi = "Chỉ Số Quái",
                    MappedCount = mapped,
                    SkippedCount = skipped,
                    Details = new List<string>(1)
                    {
                        $"{mapped} of {statsList.Count - skipped} monsters differ from RENVOLOR's (life, damage, defense, rates, ranges, speeds, respawn); {skipped} are not in RENVOLOR"
                    }
                });
            }
        }

        // ---------- 8. MSSQL -> PostgreSQL entity import ----------
        if (options.ImportDatabaseEntities && !string.IsNullOrWhiteSpace(options.MssqlConnectionString) && databaseReader is not null)
        {
            // The whole snapshot is kept on the preview, not only the counts worked out below.
            LegacyDatabaseSnapshot snapshot = await databaseReader.ReadAsync(options.MssqlConnectionString, token).ConfigureAwait(false);
            preview.DatabaseSnapshot = snapshot;

            // Names are compared case-insensitively, so "Hero" matches "hero"; a null list makes
            // every snapshot entry count as new.
            var accountNames = new HashSet<string>(existingAccounts ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var characterNames = new HashSet<string>(existingCharacters ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var guildNames = new HashSet<string>(existingGuilds ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);

            // New and skipped always add up to the snapshot count: 5 accounts with 2 known logins
            // give 3 new and 2 skipped.
            int accountsNew = snapshot.Accounts.Count(a => !accountNames.Contains(a.LoginName));
            int accountsSkip = snapshot.Accounts.Count - accountsNew;
            int charactersNew = snapshot.Characters.Count(c => !characterNames.Contains(c.Name));
            int charactersSkip = snapshot.Characters.Count - charactersNew;
            int guildsNew = snapshot.Guilds.Count(g => !guildNames.Contains(g.Name));
            int guildsSkip = snapshot.Guilds.Count - guildsNew;

            // Only the temporary-passphrase mode with a blank passphrase adds this warning; other
            // modes add nothing here.
            if (options.PasswordMode == LegacyPasswordMigrationMode.TemporaryPassphrase && string.IsNullOrWhiteSpace(options.TemporaryPassphrase))
            {
                preview.UnmappedWarnings.Add("Temporary passphrase is blank; imported accounts will fall back to forced random BCrypt reset tokens.");
            }

            // Mapped and skipped sum accounts, characters and guilds; vaults are only shown in the
            // details and are not counted.
            preview.Categories.Add(new LegacyPreviewCategory
            {
                NameEn = "Database Entities (MSSQL -> PostgreSQL)",
                NameVi = "Dữ Liệu CSDL (Tài khoản / Nhân vật / Túi / Rương / Guild)",
                MappedCount = accountsNew + charactersNew + guildsNew,
                SkippedCount = accountsSkip + charactersSkip + guildsSkip,
                Details = new List<string>(2)
                {
                    $"Accounts: {accountsNew} new ({accountsSkip} existing skipped), Passwords: BCrypt re-hashed (zero plaintext)",
                    $"Characters: {charactersNew} new ({charactersSkip} skipped), Vaults: {snapshot.Vaults.Count}, Guilds: {guildsNew} new"
                }
            });
        }

        // The preview is returned even when every option is off, holding at least the detected
        // version and its signals.
        return preview;
    }
}
