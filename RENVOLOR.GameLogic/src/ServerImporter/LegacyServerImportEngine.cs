namespace RENVOLOR.GameLogic.ServerImporter;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BCrypt.Net;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using static RENVOLOR.GameLogic.Attributes.Stats;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Pathfinding;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

/// <summary>
/// Builds dry-run previews and applies additive imports that create missing accounts, characters, and guilds from legacy snapshots.
/// </summary>
public static partial class LegacyServerImportEngine
{
    private const int MaxCharacterLevel = 400;
    private const int StorageColumns = 8;
    private const int StorageRows = 15;

    /// <summary>
    /// Parses the currently selected legacy rows into a normalized preview without mutating live game state.
    /// </summary>
    /// <param name="options">The current import-option selection and source-folder settings.</param>
    /// <param name="config">The currently active runtime configuration used to map legacy references onto AIO entities.</param>
    /// <param name="dbReader">The optional explicitly enabled native MuOnline-compatible database adapter used for account, character, vault, warehouse, and guild rows.</param>
    /// <param name="existingAccounts">The optional live account logins that should be treated as already present during preview classification.</param>
    /// <param name="existingCharacters">The optional live character names that should be treated as already present during preview classification.</param>
    /// <param name="existingGuilds">The optional live guild names that should be treated as already present during preview classification.</param>
    /// <param name="cancellationToken">The cancellation token that aborts long-running file parsing work.</param>
    /// <returns>The aggregate dry-run preview derived from the selected import options and live game-state identifiers.</returns>
    public static async Task<LegacyImportPreview> BuildDryRunPreviewAsync(LegacyImportOptions options, GameConfiguration config, ILegacyDatabaseReader? dbReader = null, IEnumerable<string>? existingAccounts = null, IEnumerable<string>? existingCharacters = null, IEnumerable<string>? existingGuilds = null, CancellationToken cancellationToken = default)
    {
        return await RunAsync(options, config, dbReader, cancellationToken, existingAccounts, existingCharacters, existingGuilds).ConfigureAwait(false);
    }

    /// <summary>
    /// Determines whether more than half of the map's spawn areas that appear in the supplied set are complete placements.
    /// </summary>
    /// <param name="map">The target map definition whose spawn areas should be considered.</param>
    /// <param name="coveredAreas">The set of spawn areas already covered by the existing live map.</param>
    /// <returns><c>true</c> when more than half of the covered areas are complete placements; otherwise, <c>false</c>.</returns>
    private static bool IsMapMostlyCovered(GameMapDefinition map, HashSet<MonsterSpawnArea> coveredAreas)
    {
        // Only spawn areas that appear in coveredAreas are counted, and if none of them do the
        // result is false.
        var areas = map.MonsterSpawns
            .Where(area => coveredAreas.Contains(area))
            .ToList();

        if (areas.Count == 0)
        {
            return false;
        }

        // An area counts as complete only when it has a monster and all four corners are positive.
        // Completeness must be a strict majority: 2 complete out of 4 gives false, and 3 out of 5
        // gives true.
        var completeCount = areas.Count(area => area.MonsterDefinition is not null && area.X1 > 0 && area.Y1 > 0 && area.X2 > 0 && area.Y2 > 0);
        return completeCount * 2 > areas.Count;
    }

    /// <summary>
    /// Determines whether a map belongs to an event: it has spawn areas of its own, besides the ones this import created, and all of them spawn by the event.
    /// </summary>
    /// <param name="map">The target map definition.</param>
    /// <param name="createdSpawns">The spawn areas this import created.</param>
    /// <returns><c>true</c> when the map's own monsters come with an event; otherwise, <c>false</c>.</returns>
    private static bool IsInsideEvent(GameMapDefinition map, HashSet<MonsterSpawnArea> createdSpawns)
    {
        var ownAreas = map.MonsterSpawns.Where(area => !createdSpawns.Contains(area)).ToList();
        return ownAreas.Count > 0 && ownAreas.All(area => area.SpawnTrigger is SpawnTrigger.Event or SpawnTrigger.OnceAtEventStart or SpawnTrigger.SentByEvent);
    }

    /// <summary>
    /// Allocates a contiguous storage slot range for an item of the supplied shape.
    /// </summary>
    /// <param name="occupied">The occupancy grid where <c>true</c> means that the tile is already occupied.</param>
    /// <param name="width">The item width in storage tiles.</param>
    /// <param name="height">The item height in storage tiles.</param>
    /// <returns>The newly assigned top-left slot, or <c>null</c> when no free contiguous range exists.</returns>
    private static byte? TryAllocateSlot(bool[,] occupied, int width, int height)
    {
        // The search is first fit, row by row from the top-left. A shape wider than 8 or taller
        // than 15 never enters the loops and returns null.
        for (var row = 0; row + height <= StorageRows; row++)
        {
            for (var column = 0; column + width <= StorageColumns; column++)
            {
                var isFree = true;
                for (var checkRow = row; checkRow < row + height && isFree; checkRow++)
                {
                    for (var checkColumn = column; checkColumn < column + width && isFree; checkColumn++)
                    {
                        isFree = !occupied[checkRow, checkColumn];
                    }
                }

                if (isFree)
                {
                    // The tiles are marked before returning so that the next call on the same grid
                    // cannot place an item over them.
                    for (var markRow = row; markRow < row + height; markRow++)
                    {
                        for (var markColumn = column; markColumn < column + width; markColumn++)
                        {
                            occupied[markRow, markColumn] = true;
                        }
                    }

                    // The slot index is row * 8 + column. For example, row 2, column 3 gives 19.
                    // The largest possible index is 14 * 8 + 7 = 119, which fits in a byte.
                    return (byte)(row * StorageColumns + column);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Compares one existing spawn area against a legacy spawn row for duplicate detection.
    /// </summary>
    /// <param name="area">The existing live spawn area being evaluated for legacy coverage.</param>
    /// <param name="spawn">The normalized upstream spawn row to compare against.</param>
    /// <returns><c>true</c> when the monster number matches and the area bounds overlap within the usual duplicate-detection tolerance; otherwise, <c>false</c>.</returns>
    private static bool OverlapsSpawn(MonsterSpawnArea area, LegacySpawnEntry spawn)
    {
        // Bounds may be up to 3 tiles apart and still count as overlapping. For example, an area
        // spanning X 10..20 matches a spawn at X 22..30 because 22 - 3 = 19 <= 20, but it does not
        // match a spawn at X 24..30. An area without a monster never matches.
        return area.MonsterDefinition?.Number == spawn.MonsterNumber
            && area.X1 - 3 <= Math.Max(spawn.X1, spawn.X2)
            && spawn.X1 - 3 <= area.X2
            && area.Y1 - 3 <= Math.Max(spawn.Y1, spawn.Y2)
            && spawn.Y1 - 3 <= area.Y2;
    }

    /// <summary>
    /// Reverses one additive backup by deleting the recorded guild, character, and account rows in reverse creation order.
    /// </summary>
    /// <param name="backupId">The import backup token written during the original apply pass.</param>
    /// <param name="backupDirectory">The directory that contains additive import backups.</param>
    /// <param name="persistenceContext">The active persistence context whose repositories should be rolled back.</param>
    /// <param name="config">The live configuration instance that owns the generic version-4 configuration snapshot collection.</param>
    /// <param name="cancellationToken">The cancellation token used while the rollback job is running.</param>
    /// <returns><c>true</c> when the backup exists and rollback succeeds; otherwise, <c>false</c>.</returns>
    public static async Task<bool> UndoBackupAsync(string backupId, string backupDirectory, IContext persistenceContext, GameConfiguration config, CancellationToken cancellationToken = default)
    {
        // A backup that is missing, unreadable, not valid JSON or deserializes to null makes this
        // method return false before any repository or configuration change is made.
        LegacyImportBackupSnapshot backup;
        try
        {
            backup = LegacyImportBackupSnapshot.TryLoad(backupDirectory, backupId) ?? throw new InvalidDataException("The backup payload is empty.");
        }
        catch (Exception)
        {
            return false;
        }


        // Deletion runs guilds first, then characters, then accounts, so guild rows that point at
        // characters and characters that belong to accounts are removed before the rows they refer
        // to.
        if (backup.CreatedGuildNames.Count > 0)
        {
            foreach (var guild in (await persistenceContext.GetAsync<Guild>(cancellationToken).ConfigureAwait(false)).Where(g => backup.CreatedGuildNames.Contains(g.Name)).ToList()) { await persistenceContext.DeleteAsync(guild).ConfigureAwait(false); }
        }

        if (backup.CreatedCharacterNames.Count > 0)
        {
            foreach (var character in (await persistenceContext.GetAsync<Character>(cancellationToken).ConfigureAwait(false)).Where(c => backup.CreatedCharacterNames.Contains(c.Name)).ToList()) { await persistenceContext.DeleteAsync(character).ConfigureAwait(false); }
        }

        if (backup.CreatedAccountLogins.Count > 0)
        {
            foreach (var account in (await persistenceContext.GetAsync<Account>(cancellationToken).ConfigureAwait(false)).Where(a => backup.CreatedAccountLogins.Contains(a.LoginName)).ToList()) { await persistenceContext.DeleteAsync(account).ConfigureAwait(false); }
        }

        // A plug-in row that did not exist before the import is removed again. A row that did
        // exist and is still present gets its earlier active flag and JSON back. A row that
        // existed but is no longer present is not recreated.
        foreach (var previous in backup.PreviousPlugIns)
        {
            var id = previous.TypeId;
            var existing = config.PlugInConfigurations.FirstOrDefault(configuration => configuration.TypeId == id);

            if (!previous.Existed)
            {
                if (existing is not null)
                {
                    config.PlugInConfigurations.Remove(existing);
                }

                continue;
            }

            if (existing is not null)
            {
                existing.IsActive = previous.PreviousIsActive;
                existing.CustomConfiguration = previous.PreviousJson;
            }
        }

        // The entity deletions and the plug-in configuration changes are saved together.
        await persistenceContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Creates new persistence rows only when the selected legacy source contains an account, character or guild that is not already present in live persistence.
    /// </summary>
    /// <param name="options">The active import options that describe which sources are enabled and how passwords should be handled.</param>
    /// <param name="snapshot">The parsed legacy snapshot whose accounts, characters and guilds should be applied.</param>
    /// <param name="context">The persistence context used to create new account, vault, inventory, character and guild rows.</param>
    /// <param name="config">The live runtime configuration used to map legacy rows onto AIO character and inventory structures.</param>
    /// <param name="liveAccounts">The already loaded live account rows that should participate in account de-duplication.</param>
    /// <param name="liveCharacters">The already loaded live character rows that should participate in character de-duplication.</param>
    /// <param name="liveGuilds">The already loaded live guild rows that should participate in guild de-duplication.</param>
    /// <param name="itemDefinitions">The item-definition lookup table used to materialize legacy inventory rows into item entities.</param>
    /// <param name="maps">The map lookup table used to materialize legacy map numbers into runtime map references.</param>
    /// <param name="backup">The backup snapshot that records which accounts and guilds were created by this pass.</param>
    /// <param name="result">The result aggregate that should receive created counts.</param>
    private static void ApplyAccountsCharactersAndGuilds(LegacyImportOptions options, LegacyDatabaseSnapshot snapshot, IContext context, GameConfiguration config, List<Account> liveAccounts, List<Character> liveCharacters, List<Guild> liveGuilds, Dictionary<string, ItemDefinition> itemDefinitions, Dictionary<int, GameMapDefinition> maps, LegacyImportBackupSnapshot backup, LegacyImportApplyResult result)
    {
        // Lookups are case-insensitive, so a legacy login, character or guild whose name differs
        // from a live one only by case counts as already present and is skipped rather than
        // updated.
        var accountsByLogin = liveAccounts.ToDictionary(account => account.LoginName, StringComparer.OrdinalIgnoreCase);
        var charactersByName = liveCharacters.ToDictionary(character => character.Name, StringComparer.OrdinalIgnoreCase);
        var guildsByName = liveGuilds.Where(guild => guild.Name is not null).ToDictionary(guild => guild.Name!, StringComparer.OrdinalIgnoreCase);
        var classesByNumber = config.CharacterClasses.ToDictionary(c => c.Number);
        var defaultClass = config.CharacterClasses.FirstOrDefault();
        var defaultMap = config.Maps.FirstOrDefault(m => m.Number == PlugIns.InvasionEvents.InvasionMaps.Lorencia) ?? config.Maps.FirstOrDefault();
        // When an account has several vault rows, only the last one in snapshot order is used.
        Dictionary<string, LegacyVaultRow> vaultsByAccount = snapshot.Vaults.GroupBy(vault => vault.AccountId, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, group => group.Last(), StringComparer.OrdinalIgnoreCase);

        // Accounts must be processed before characters, because a character is attached only to an
        // account that is live or was created earlier in this pass.
        foreach (var account in snapshot.Accounts)
        {
            if (accountsByLogin.ContainsKey(account.LoginName))
            {
                continue;
            }

            var entity = context.CreateNew<Account>();
            entity.LoginName = account.LoginName;
            entity.EMail = account.Email;
            entity.State = account.IsBanned ? AccountState.Banned : AccountState.Normal;
            // The legacy password is never carried over. Each account gets either the shared
            // temporary passphrase, when that mode is chosen and the passphrase is not blank, or
            // 24 random bytes encoded as a 32-character Base64 string that nobody knows.
            var password = options.PasswordMode == LegacyPasswordMigrationMode.TemporaryPassphrase && !string.IsNullOrWhiteSpace(options.TemporaryPassphrase)
                ? options.TemporaryPassphrase
                : Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));

            entity.PasswordHash = BCrypt.HashPassword(password);

            if (vaultsByAccount.TryGetValue(account.LoginName, out var vaultRow))
            {
                entity.Vault = context.CreateNew<ItemStorage>();
                // A negative legacy balance is stored as zero.
                entity.Vault.Money = Math.Max(0, vaultRow.Money);
                AddItems(entity.Vault, vaultRow.ItemsBlob, context, itemDefinitions);
            }

            // Adding the new account here lets later characters find it, and it also makes a
            // repeated login in the same snapshot count as existing.
            accountsByLogin[account.LoginName] = entity;
            backup.CreatedAccountLogins.Add(account.LoginName);
            result.AppliedCount++;
        }

        foreach (var character in snapshot.Characters)
        {
            if (charactersByName.ContainsKey(character.Name) || !accountsByLogin.TryGetValue(character.AccountId, out var account))
            {
                continue;
            }

            // A legacy class number that is not found in LegacyCharacterClassNumberToRenvolor becomes class 0. If class 0 is not
            // defined either, the first configured class is used, and the character is skipped
            // only when no class exists at all.
            var classNumber = LegacyCharacterClassNumberToRenvolor.TryGetValue(character.ClassNumber, out var mappedClass) ? mappedClass : (byte)0;
            var definition = classesByNumber.GetValueOrDefault(classNumber) ?? defaultClass;
            if (definition is null)
            {
                continue;
            }

            var entity = context.CreateNew<Character>();
            entity.Name = character.Name;
            // The slot is the number of characters the account already has, capped at 4. For
            // example, a sixth character on an account also gets slot 4.
            entity.CharacterSlot = (byte)Math.Min(4, account.Characters.Count);
            // Initialization must run before SetAttribute, because SetAttribute only updates
            // attributes that already exist on the character.
            CharacterInitialization.InitializeNewCharacter(context, entity, definition);
            entity.LevelUpPoints = character.LevelUpPoints;
            entity.Experience = character.Experience;
            entity.CurrentMap = maps.GetValueOrDefault(character.MapNumber) ?? defaultMap!;
            entity.PositionX = character.MapPosX;
            entity.PositionY = character.MapPosY;
            // The level is clamped to 1..400. The base stats and level-up points are copied
            // without any range check.
            SetAttribute(entity, Level.Id, Math.Clamp(character.Level, 1, MaxCharacterLevel));
            SetAttribute(entity, BaseStrength.Id, character.Strength);
            SetAttribute(entity, BaseAgility.Id, character.Agility);
            SetAttribute(entity, BaseVitality.Id, character.Vitality);
            SetAttribute(entity, BaseEnergy.Id, character.Energy);
            SetAttribute(entity, BaseLeadership.Id, character.Leadership);
            // The inventory is created here only when initialization did not already provide one.
            entity.Inventory ??= context.CreateNew<ItemStorage>();
            entity.Inventory.Money = Math.Max(0, character.Money);
            AddItems(entity.Inventory, character.InventoryBlob, context, itemDefinitions);
            account.Characters.Add(entity);
            // Newly created characters are registered here so that guild members in this same pass
            // can be resolved to them.
            charactersByName[character.Name] = entity;
            backup.CreatedCharacterNames.Add(character.Name);
            result.AppliedCount++;
        }

        // The Where is evaluated lazily, so a guild name that appears twice in the snapshot is
        // created only once, because guildsByName is updated inside the loop.
        foreach (var guild in snapshot.Guilds.Where(guild => !guildsByName.ContainsKey(guild.Name)))
        {
            var entity = context.CreateNew<Guild>();
            entity.Name = guild.Name;
            entity.Score = guild.Score;
            entity.Notice = guild.Notice;
            // An empty legacy logo is replaced by 32 zero bytes.
            entity.Logo = guild.Logo.Length > 0 ? guild.Logo : new byte[32];

            foreach (var member in snapshot.GuildMembers.Where(member => string.Equals(member.GuildName, guild.Name, StringComparison.OrdinalIgnoreCase)))
            {
                // Members whose character is neither live nor created in this pass are left out.
                // The guild itself is still created.
                if (!charactersByName.TryGetValue(member.CharacterName, out var character))
                {
                    continue;
                }

                var guildMember = context.CreateNew<GuildMember>();
                guildMember.GetType().GetProperty("Id")?.SetValue(guildMember, character.Id);
                guildMember.GetType().GetProperty("GuildId")?.SetValue(guildMember, entity.GetId());
                // Status 0x80 maps to master, 0x40 to assistant and 0x20 to battle master. Any
                // other value becomes a plain member.
                guildMember.Status = member.Status == 0x80 ? RENVOLOR.Interfaces.GuildPosition.GuildMaster : member.Status == 0x40 ? RENVOLOR.Interfaces.GuildPosition.AssistantMaster : member.Status == 0x20 ? RENVOLOR.Interfaces.GuildPosition.BattleMaster : RENVOLOR.Interfaces.GuildPosition.NormalMember;
                entity.Members.Add(guildMember);
            }

            guildsByName[guild.Name] = entity;
            backup.CreatedGuildNames.Add(guild.Name);
            result.AppliedCount++;
        }
    }

    /// <summary>
    /// Attaches one legacy binary inventory blob to a vault or character inventory and creates item rows only for recognized item definitions.
    /// </summary>
    /// <param name="storage">The target storage that should receive the parsed items.</param>
    /// <param name="blob">The binary blob stored in the upstream account warehouse or character inventory column.</param>
    /// <param name="context">The persistence context used to create nested item and option-link rows.</param>
    /// <param name="definitions">The normalized definition lookup table keyed by <c>Group:Number</c> pairs.</param>
    private static void AddItems(ItemStorage storage, byte[] blob, IContext context, Dictionary<string, ItemDefinition> definitions)
    {
        // Items whose group and number have no definition are dropped. The remaining items keep
        // the slot decoded from the blob; no slot is reallocated here.
        var decodedItems = LegacyFileParsers.ParseLegacyBinaryStorage(blob, LegacyFileParsers.ItemSlotSizeOf(blob));

        foreach (var decoded in decodedItems)
        {
            if (!definitions.TryGetValue($"{decoded.Group}:{decoded.Number}", out var definition))
            {
                continue;
            }

            var item = context.CreateNew<Item>();
            item.Definition = definition;
            item.ItemSlot = decoded.Slot;
            item.Level = decoded.Level;
            // A decoded durability of 0 falls back to the definition's default durability.
            item.Durability = decoded.Durability > 0 ? decoded.Durability : definition.Durability;
            item.HasSkill = decoded.HasSkill;
            AddItemOptions(context, item, decoded.HasLuck, decoded.OptionLevel, decoded.ExcellentFlags);
            storage.Items.Add(item);
        }
    }

    /// <summary>
    /// Links the subset of legacy item-option bits that already have matching AIO item-option definitions.
    /// </summary>
    /// <param name="context">The persistence context used to create nested option-link rows.</param>
    /// <param name="item">The newly created AIO item entity that should receive the decoded options.</param>
    /// <param name="hasLuck">Indicates whether luck was present in the legacy bit layout and should be transferred.</param>
    /// <param name="optionLevel">The legacy additional-option level that maps to the generic increasable option.</param>
    /// <param name="excellentFlags">The raw legacy excellent-ability mask whose bits map to the excellent options.</param>
    private static void AddItemOptions(IContext context, Item item, bool hasLuck, byte optionLevel, byte excellentFlags)
    {
        // Only increasable options are considered, and for luck and the additional option the
        // first match wins.
        var options = item.Definition!.PossibleItemOptions.SelectMany(option => option.PossibleOptions).ToList();

        if (hasLuck)
        {
            var luckOption = options.FirstOrDefault(option => option.OptionType == ItemOptionTypes.Luck);

            if (luckOption is not null)
            {
                var luckLink = context.CreateNew<ItemOptionLink>();
                luckLink.ItemOption = luckOption;
                item.ItemOptions.Add(luckLink);
            }
        }

        if (optionLevel > 0)
        {
            var additionalOption = options.FirstOrDefault(option => option.OptionType == ItemOptionTypes.Option);

            if (additionalOption is not null)
            {
                var additionalLink = context.CreateNew<ItemOptionLink>();
                additionalLink.ItemOption = additionalOption;
                // The additional option level is capped at 7.
                additionalLink.Level = Math.Min(optionLevel, (byte)7);
                item.ItemOptions.Add(additionalLink);
            }
        }

        if (excellentFlags == 0)
        {
            return;
        }

        foreach (var option in options.Where(option => option.OptionType == ItemOptionTypes.Excellent))
        {
            // Option number n is read from bit n - 1. For example, flags 0b0000_0101 select the
            // excellent options numbered 1 and 3.
            if ((excellentFlags & (1 << (option.Number - 1))) == 0)
            {
                continue;
            }

            var excellentLink = context.CreateNew<ItemOptionLink>();
            excellentLink.ItemOption = option;
            item.ItemOptions.Add(excellentLink);
        }
    }

    /// <summary>
    /// Updates one persisted or newly created character attribute by using the well-known attribute identifier.
    /// </summary>
    /// <param name="character">The character entity whose embedded attribute collection should be updated.</param>
    /// <param name="attributeId">The attribute identifier that should be located on the character.</param>
    /// <param name="value">The numeric value that should be assigned to the located attribute.</param>
    private static void SetAttribute(Character character, Guid attributeId, int value)
    {
        var attribute = character.Attributes.FirstOrDefault(attribute => attribute.Definition?.Id == attributeId);
        if (attribute is not null)
        {
            attribute.Value = value;
        }
    }

    /// <summary>
    /// Selects the drop-item group for the requested special item type.
    /// </summary>
    /// <param name="config">The target AIO configuration whose drop-item groups define the usable categories.</param>
    /// <param name="type">The special item type to look for.</param>
    /// <returns>The matching drop-item group, or <c>null</c> when none exists.</returns>
    private static DropItemGroup? FindDropItemGroup(GameConfiguration config, SpecialItemType type)
    {
        return config.DropItemGroups.FirstOrDefault(group => group.ItemType == type);
    }

    /// <summary>
    /// Enumerates the numeric legacy monster statistics that have non-null AIO attribute counterparts.
    /// </summary>
    /// <param name="stats">The imported legacy monster statistics row.</param>
    /// <returns>The non-null value/attribute pairs used by the drift check.</returns>
    private static IEnumerable<(RENVOLOR.AttributeSystem.AttributeDefinition Attribute, float Value)> GetMonsterAttributeValues(LegacyMonsterStats stats)
    {
        // The legacy monster row holds these seven values; rates fill only the PvM attributes.
        yield return (Level, stats.Level);
        yield return (MaximumHealth, stats.Health);
        yield return (MinimumPhysBaseDmg, stats.DamageMin);
        yield return (MaximumPhysBaseDmg, stats.DamageMax);
        yield return (DefenseBase, stats.Defense);
        yield return (AttackRatePvm, stats.AttackRate);
        yield return (DefenseRatePvm, stats.DefenseRate);
    }

    /// <summary>
    /// Determines whether one AIO monster definition differs from the legacy statistics row.
    /// </summary>
    /// <param name="definition">The existing monster definition to compare.</param>
    /// <param name="stats">The legacy monster statistics row to compare against that definition.</param>
    /// <returns><c>true</c> when the imported values are not represented in persistence; otherwise, <c>false</c>.</returns>
    private static bool HasMonsterDrift(MonsterDefinition definition, LegacyMonsterStats stats)
    {
        // An attribute that is missing on the definition compares as null, so it counts as drift.
        // Move delay, attack delay and respawn delay are checked only when the legacy value is
        // positive, and they are compared after truncating to whole milliseconds or whole seconds.
        return GetMonsterAttributeValues(stats).Any(pair => definition.Attributes.FirstOrDefault(attribute => attribute.AttributeDefinition == pair.Attribute)?.Value != pair.Value)
            || definition.MoveRange != stats.MoveRange || definition.AttackRange != stats.AttackRange || definition.ViewRange != stats.ViewRange || (stats.MoveDelayMilliseconds > 0 && (int)definition.MoveDelay.TotalMilliseconds != stats.MoveDelayMilliseconds) || (stats.AttackDelayMilliseconds > 0 && (int)definition.AttackDelay.TotalMilliseconds != stats.AttackDelayMilliseconds) || (stats.RespawnSeconds > 0 && (int)definition.RespawnDelay.TotalSeconds != stats.RespawnSeconds);
    }

    /// <summary>
    /// Converts one source-zone local time into the target zone so imported schedules keep the same wall-clock position after a timezone correction.
    /// </summary>
    /// <param name="time">The date-free local time as interpreted by the source configuration.</param>
    /// <param name="options">The import options carrying the source and target timezone identifiers.</param>
    /// <param name="targetZoneId">The optional target zone identifier that overrides the target zone of the options.</param>
    /// <returns>The shifted time and signed day offset, or the original time with an offset of zero when no source zone is set.</returns>
    private static (TimeOnly Time, int DayOffset) ConvertToTargetZone(TimeOnly time, LegacyImportOptions options, string? targetZoneId = null)
    {
        if (string.IsNullOrWhiteSpace(options.SourceTimeZone))
        {
            return (time, 0);
        }

        var sourceZone = RenvolorStateStore.ResolveTimeZone(options.SourceTimeZone);
        var targetZone = RenvolorStateStore.ResolveTimeZone(string.IsNullOrWhiteSpace(targetZoneId) ? options.TargetTimeZone : targetZoneId);
        // Today's date in the source zone is used, so the conversion applies the offsets,
        // including daylight saving time, that are in effect today.
        var today = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, sourceZone).Date;
        var converted = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(today + time.ToTimeSpan(), DateTimeKind.Unspecified), sourceZone, targetZone);
        // The day offset shows whether the converted time lands on another day. For example, 02:00
        // in a UTC+9 source zone becomes 17:00 in UTC with an offset of -1.
        return (TimeOnly.FromDateTime(converted), (converted.Date - today).Days);
    }

    /// <summary>
    /// Converts clock readings into the target zone and removes duplicates which collapse together after the conversion.
    /// </summary>
    /// <param name="times">The source-zone local times, possibly containing duplicates.</param>
    /// <param name="options">The import options carrying the timezone identifiers.</param>
    /// <returns>The ordered, duplicate-free list of times.</returns>
    private static List<TimeOnly> ConvertTimes(IEnumerable<TimeOnly> times, LegacyImportOptions options)
    {
        // The day offset is discarded here. Source times that convert to the same target time
        // appear only once, and the list is sorted.
        return times.Select(time => ConvertToTargetZone(time, options).Time).Distinct().OrderBy(time => time).ToList();
    }

    /// <summary>
    /// Parses a comma-separated list of clock readings.
    /// </summary>
    /// <param name="text">The comma-separated list of clock readings.</param>
    /// <returns>The readings that parse; unparsable fragments are ignored.</returns>
    private static List<TimeOnly> ParseTimes(string text)
    {
        // Only fragments in the exact "HH:mm" form are kept; for example, "21:30:00" is dropped.
        // Blank input yields an empty list.
        return text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(s => TimeOnly.TryParseExact(s, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? (TimeOnly?)parsed : null).Where(parsed => parsed is not null).Select(parsed => parsed!.Value).Distinct().OrderBy(time => time).ToList();
    }

    /// <summary>
    /// Applies imported timetable readings to one AIO periodic-task configuration, reusing an existing configuration when present.
    /// </summary>
    /// <typeparam name="T">The concrete periodic-task configuration type.</typeparam>
    /// <param name="context">The active persistence context.</param>
    /// <param name="config">The runtime configuration whose plug-in configurations are queried for an existing periodic-task configuration.</param>
    /// <param name="typeId">The periodic-task type identifier to update.</param>
    /// <param name="defaultConfiguration">The configuration used when none exists yet.</param>
    /// <param name="timetable">The imported timetable readings.</param>
    private static void ApplyTimetable<T>(IContext context, GameConfiguration config, Guid typeId, T defaultConfiguration, List<TimeOnly> timetable) where T : PeriodicTaskConfiguration
    {
        // An existing configuration is changed in place. The default is used only when no
        // configuration of this type is found.
        var existing = GetPlugInSettings<T>(config, typeId) ?? defaultConfiguration;
        existing.Timetable = timetable;
        // The last argument is true only when no plug-in row with this type id exists yet.
        ApplyPlugInSettings(context, config, typeId, existing, config.PlugInConfigurations.All(configuration => configuration.TypeId != typeId));
    }

    /// <summary>
    /// Finds the item-option definition used for luck.
    /// </summary>
    /// <param name="config">The runtime configuration whose item options should be searched.</param>
    /// <returns>The matching item-option definition, or <c>null</c> when none exists.</returns>
    private static ItemOptionDefinition? FindLuckOptionDefinition(GameConfiguration config)
    {
        return config.ItemOptions.FirstOrDefault(option => option.PossibleOptions.Any(o => o.OptionType == ItemOptionTypes.Luck));
    }

    /// <summary>
    /// Captures one existing plug-in row immediately before the additive import overwrites its setting.
    /// </summary>
    /// <param name="config">The AIO configuration containing the plug-in rows that are about to be modified.</param>
    /// <param name="typeId">The stable plug-in type identifier that identifies the row to snapshot and possibly restore later.</param>
    /// <param name="backup">The backup snapshot to amend with the row's previous state.</param>
    private static void CapturePlugInState(GameConfiguration config, Guid typeId, LegacyImportBackupSnapshot backup)
    {
        var existing = config.PlugInConfigurations.FirstOrDefault(configuration => configuration.TypeId == typeId);
        // This must run before the plug-in row is changed. When no row existed, Existed is false,
        // the active flag is stored as false and the JSON as null, and undo then removes any row
        // the import added.
        backup.PreviousPlugIns.Add(new BackupPlugInState
        {
            TypeId = typeId,
            Existed = existing is not null,
            PreviousIsActive = existing?.IsActive ?? false,
            PreviousJson = existing?.CustomConfiguration
        });
    }
}
