/*
 * Backs the admin panel's Character Tools: it loads one character's snapshot and the pickable
 * maps, classes and buffs, and runs four audited writes (move to town, apply buff, clear buffs,
 * offline stat edit). Each write checks the role and write settings, validates the name and
 * reason, and resolves the account in a throwaway player context. It then hands an audit payload
 * and a delegate to AdminOperationExecutor.ExecuteAsync. Inside the delegate, the login server's
 * snapshot decides between the live route, through the owning game server's administration
 * interface, and the offline route, which reserves the login and edits a fresh context. Each
 * successful write ends with an activity-log entry.
 */
using System.Text.Json.Nodes;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class CharacterToolsOperations
{
    /// <summary>
    /// Source of player contexts; every method opens its own short-lived contexts with using, and
    /// none is kept between calls.
    /// </summary>
    private readonly IPersistenceContextProvider Persistence;
    private readonly IDataSource<GameConfiguration> Configurations;
    /// <summary>
    /// Used for the online snapshot, keyed by login name with the server id as value, and for the
    /// account reservations that guard offline edits.
    /// </summary>
    private readonly ILoginServer Login;
    private readonly IServerProvider Servers;
    private readonly AdminOperationExecutor Executor;
    /// <summary>
    /// Passed with Executor to AdminChangeExecution.RequireAsync by every write method; the two
    /// read methods check only the role through Executor.
    /// </summary>
    private readonly AdminWriteSettings Write;

    public CharacterToolsOperations(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer login,
        IServerProvider servers,
        AdminOperationExecutor executor,
        AdminWriteSettings settings)
        => (Persistence, Configurations, Login, Servers, Executor, Write)
            = (persistence, configurations, login, servers, executor, settings);

    /// <summary>
    /// Read-only lookup, so it needs only the Operator role and skips the write-settings check. The
    /// character is found through its account, then matched by name ignoring case.
    /// </summary>
    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<CharacterToolSnapshot> LoadCharacterAsync(string characterName, CancellationToken cancellationToken = default)
    {
        await Executor.RequireAsync(AdminRoles.Operator, cancellationToken);
        string trimmed = ValidateCharacterName(characterName);
        var master = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);
        using var context = Persistence.CreateNewPlayerContext(master);

        var account = await context.GetAccountByCharacterNameAsync(trimmed, cancellationToken)
            ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
        // Single expects exactly one character on the account with this name ignoring case, and
        // throws if there is none or more than one.
        var ch = account.Characters.Single(c => string.Equals(c.Name, trimmed, StringComparison.OrdinalIgnoreCase));

        // FirstOrDefault on the key/value snapshot yields a default pair with a null Key when the
        // login is absent, which is what the next line tests.
        var online = (await Login.GetSnapshotAsync()).FirstOrDefault(kv => string.Equals(kv.Key, account.LoginName, StringComparison.OrdinalIgnoreCase));
        bool isOnline = online.Key is not null;
        // The server id from the snapshot is passed only when online; offline snapshots carry
        // null.
        return BuildSnapshot(ch, account, isOnline, isOnline ? online.Value : null);
    }

    /// <summary>
    /// Snapshot of every active map that has a spawn gate in configuration,
    /// paired with all character class definitions and magic effect definitions
    /// usable as buffs.
    /// </summary>
    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<(IReadOnlyList<GameMapDefinition> Maps, IReadOnlyList<CharacterClass> Classes, IReadOnlyList<MagicEffectDefinition> Buffs)> LoadCatalogAsync(
        CancellationToken cancellationToken = default)
    {
        // Catalog for the UI pickers; all three lists are read from the game configuration and
        // sorted by Number.
        await Executor.RequireAsync(AdminRoles.Operator, cancellationToken);
        var master = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);

        // Only active maps with at least one spawn gate are offered as move targets.
        var maps = master.Maps
            .Where(m => m.IsActive && m.ExitGates.Any(g => g.IsSpawnGate))
            .OrderBy(m => m.Number)
            .ToList();

        var classes = master.CharacterClasses.OrderBy(c => c.Number).ToList();

        // An effect qualifies only when some power-up has both a boost and a target attribute and
        // its duration has a constant value above zero; an effect with no constant duration counts
        // as 0 and is left out.
        var buffs = master.MagicEffects
            .Where(e => e.PowerUpDefinitions.Any(p => p.Boost != null && p.TargetAttribute != null) && (e.Duration?.ConstantValue?.Value ?? 0) > 0)
            .OrderBy(e => e.Number)
            .ToList();

        return (maps, classes, buffs);
    }

    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<JsonObject> MoveToTownAsync(string characterName, ushort? targetMapNumber, string reason, CancellationToken cancellationToken = default)
    {
        // Write gate: role plus write settings, checked before any input validation or database
        // access.
        await AdminChangeExecution.RequireAsync(Executor, Write, AdminRoles.Operator, cancellationToken);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(reason);
        var config = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);

        // This context only resolves the account and character before execution; the offline
        // branch later re-reads through its own context.
        using var lookup = Persistence.CreateNewPlayerContext(config);
        var account = await lookup.GetAccountByCharacterNameAsync(trimmedName, cancellationToken)
                      ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
        var ch = account.Characters.Single(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));

        GameMapDefinition destination;
        // An explicit target must be an active configured map; unlike the catalog, it is not
        // required to have a spawn gate.
        if (targetMapNumber is not null)
        {
            var num = targetMapNumber.Value;
            destination = config.Maps.FirstOrDefault(m => m.Number == num && m.IsActive)
                          ?? throw new AdminOperationException("Target map was not found or is inactive.", AdminOperationErrorKind.InvalidInput);
        }
        else
        {
            // Without a target, the spawn map comes from the configuration, using the class home
            // map when the character has a class, else null.
            destination = config.GetActiveSpawnMap(ch.CharacterClass?.HomeMap)
                          ?? throw new AdminOperationException("No active town spawn map is configured.", AdminOperationErrorKind.InvalidInput);
        }

        // Coordinates are resolved before ExecuteAsync so they are part of the audit payload.
        var (destX, destY) = ResolveSafeTownCoordinates(destination);

        // The anonymous object is the audit payload under the operation name; the delegate gets
        // the acting admin and its JsonObject becomes the result.
        return await Executor.ExecuteAsync(AdminRoles.Operator, "character_tools_move_town", new
        {
            characterName = ch.Name,
            account = account.LoginName,
            mapNumber = destination.Number,
            x = destX,
            y = destY,
            reason = cleanReason
        }, async actor =>
        {
            // Online status is re-read inside the delegate, at execution time, rather than reused
            // from before.
            var online = (await Login.GetSnapshotAsync()).FirstOrDefault(kv => string.Equals(kv.Key, account.LoginName, StringComparison.OrdinalIgnoreCase));

            if (online.Key is not null)
            {
                // Throws Unavailable when the owning server is missing, not online, or has no
                // administration channel.
                var server = ResolveLiveServer(online.Value);
                var live = await server.GetPlayerAsync(ch.Name, cancellationToken)
                           ?? throw new AdminOperationException("Character is not in an active live map session. Wait or retry.", AdminOperationErrorKind.Conflict);
                // The checked cast throws OverflowException if the map number does not fit a
                // ushort. A teleport failure is surfaced as Conflict, using the server's error
                // text when it has one.
                var moveResult = await server.TeleportAsync(live.Character, live.CharacterId, checked((ushort)destination.Number), destX, destY, cancellationToken);
                if (!moveResult.Succeeded)
                    throw new AdminOperationException(moveResult.Error ?? "Failed to move live character.", AdminOperationErrorKind.Conflict);
            }
            else
            {
                // Offline route: the login reservation is held while the position is written, so
                // the account cannot log in mid-edit.
                await WithOfflineReservationAsync(account.LoginName, async () =>
                {
                    using var edit = Persistence.CreateNewPlayerContext(config);
                    // Re-reads the character in the edit context, since the entity from the lookup
                    // context belongs to a different context.
                    var fresh = (await edit.GetAccountByCharacterNameAsync(ch.Name, cancellationToken)
                                 ?? throw new AdminOperationException("Character no longer exists.", AdminOperationErrorKind.Conflict))
                        .Characters.Single(c => string.Equals(c.Name, ch.Name, StringComparison.OrdinalIgnoreCase));
                    // The map is chosen from the configuration by id; Single throws unless exactly
                    // one map matches.
                    fresh.CurrentMap = config.Maps.Single(m => m.GetId() == destination.GetId());
                    fresh.PositionX = destX;
                    fresh.PositionY = destY;
                    await AdminChangeExecution.SaveAsync(edit, cancellationToken);
                });
            }

            // Moves change no money, so the Zen delta is logged as 0.
            RecordActivity(account.LoginName, ch.Name, actor.Name, 0, $"MoveToTown -> {destination.Name} ({destX},{destY}) | Reason: {cleanReason}");
            return new JsonObject
            {
                ["characterName"] = ch.Name,
                ["mapNumber"] = destination.Number,
                ["mapName"] = destination.Name.ToString(),
                ["x"] = destX,
                ["y"] = destY,
                ["online"] = online.Key is not null,
                ["reason"] = cleanReason
            };
        }, cancellationToken);
    }

    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<JsonObject> ApplyBuffAsync(string characterName, short effectNumber, int durationSeconds, string reason, CancellationToken cancellationToken = default)
    {
        await AdminChangeExecution.RequireAsync(Executor, Write, AdminRoles.Operator, cancellationToken);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(reason);
        // Inclusive bounds: 10 seconds up to 86,400 seconds, that is 24 hours; for example, 5 or
        // 90,000 is rejected.
        if (durationSeconds is < 10 or > 86400)
            throw new AdminOperationException("Buff duration must be between 10 and 86,400 seconds.", AdminOperationErrorKind.InvalidInput);

        var config = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);
        // Any configured effect number is accepted here, including effects that LoadCatalogAsync
        // does not list.
        var effectDef = config.MagicEffects.FirstOrDefault(e => e.Number == effectNumber)
                        ?? throw new AdminOperationException("Selected buff definition not found.", AdminOperationErrorKind.InvalidInput);

        using var lookup = Persistence.CreateNewPlayerContext(config);
        var account = await lookup.GetAccountByCharacterNameAsync(trimmedName, cancellationToken)
                      ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
        var ch = account.Characters.Single(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));

        return await Executor.ExecuteAsync(AdminRoles.Operator, "character_tools_apply_buff", new
        {
            characterName = ch.Name,
            account = account.LoginName,
            effectNumber,
            durationSeconds,
            reason = cleanReason
        }, async actor =>
        {
            var online = (await Login.GetSnapshotAsync()).FirstOrDefault(kv => string.Equals(kv.Key, account.LoginName, StringComparison.OrdinalIgnoreCase));
            // Buffs are live-only; there is no offline route. Being logged out is InvalidInput,
            // while being logged in but not in a map session is Conflict.
            if (online.Key is null)
                throw new AdminOperationException("Character must be online to apply a live buff.", AdminOperationErrorKind.InvalidInput);
            var server = ResolveLiveServer(online.Value);
            var live = await server.GetPlayerAsync(ch.Name, cancellationToken)
                       ?? throw new AdminOperationException("Character is not currently active in a map session.", AdminOperationErrorKind.Conflict);
            // The live player's Character and CharacterId from GetPlayerAsync are what the server
            // uses to target the buff.
            var buffResult = await server.ApplyBuffAsync(live.Character, live.CharacterId, effectNumber, durationSeconds, cancellationToken);
            if (!buffResult.Succeeded)
                throw new AdminOperationException(buffResult.Error ?? "Failed to apply buff.", AdminOperationErrorKind.Conflict);

            RecordActivity(account.LoginName, ch.Name, actor.Name, 0, $"ApplyBuff #{effectNumber} ({effectDef.Name}) {durationSeconds}s | Reason: {cleanReason}");
            return new JsonObject
            {
                ["characterName"] = ch.Name,
                ["effectNumber"] = effectNumber,
                ["effectName"] = effectDef.Name.ToString(),
                ["durationSeconds"] = durationSeconds,
                ["reason"] = cleanReason
            };
        }, cancellationToken);
    }

    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<JsonObject> ClearBuffsAsync(string characterName, string reason, CancellationToken cancellationToken = default)
    {
        // Same gate and validation order as the other write operations.
        await AdminChangeExecution.RequireAsync(Executor, Write, AdminRoles.Operator, cancellationToken);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(reason);
        var config = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);

        using var lookup = Persistence.CreateNewPlayerContext(config);
        var account = await lookup.GetAccountByCharacterNameAsync(trimmedName, cancellationToken)
                      ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
        var ch = account.Characters.Single(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));

        return await Executor.ExecuteAsync(AdminRoles.Operator, "character_tools_clear_buffs", new
        {
            characterName = ch.Name,
            account = account.LoginName,
            reason = cleanReason
        }, async actor =>
        {
            var online = (await Login.GetSnapshotAsync()).FirstOrDefault(kv => string.Equals(kv.Key, account.LoginName, StringComparison.OrdinalIgnoreCase));
            // Clearing is live-only as well; an offline account is refused before any server is
            // contacted.
            if (online.Key is null)
                throw new AdminOperationException("Character must be online to clear live buffs.", AdminOperationErrorKind.InvalidInput);
            var server = ResolveLiveServer(online.Value);
            var live = await server.GetPlayerAsync(ch.Name, cancellationToken)
                       ?? throw new AdminOperationException("Character is not currently active in a map session.", AdminOperationErrorKind.Conflict);
            // A false result is turned into Conflict, with the server's error text when it gives
            // one.
            var clearResult = await server.ClearBuffsAsync(live.Character, live.CharacterId, cancellationToken);
            if (!clearResult.Succeeded)
                throw new AdminOperationException(clearResult.Error ?? "Failed to clear buffs.", AdminOperationErrorKind.Conflict);

            RecordActivity(account.LoginName, ch.Name, actor.Name, 0, $"ClearBuffs | Reason: {cleanReason}");
            return new JsonObject
            {
                ["characterName"] = ch.Name,
                ["cleared"] = true,
                ["reason"] = cleanReason
            };
        }, cancellationToken);
    }

    [NotExposedToAgents("Admin panel Character Tools UI only.")]
    public async ValueTask<JsonObject> EditOfflineCharacterAsync(string characterName, CharacterEditRequest request, CancellationToken cancellationToken = default)
    {
        // The request is null-checked before the role check, so a missing body fails first.
        ArgumentNullException.ThrowIfNull(request);
        await AdminChangeExecution.RequireAsync(Executor, Write, AdminRoles.Operator, cancellationToken);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(request.Reason);
        var config = await Configurations.GetOwnerAsync(cancellationToken: cancellationToken);

        using var lookup = Persistence.CreateNewPlayerContext(config);
        var account = await lookup.GetAccountByCharacterNameAsync(trimmedName, cancellationToken)
                      ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);

        // Early refusal when the login appears online. The reservation taken later still guards
        // against a login between this check and the write.
        var liveSnapshot = await Login.GetSnapshotAsync();
        if (liveSnapshot.Keys.Any(k => string.Equals(k, account.LoginName, StringComparison.OrdinalIgnoreCase)))
            throw new AdminOperationException("Unsafe edit refused: character is currently online. Disconnect them before changing level, stats, Zen, or class.", AdminOperationErrorKind.InvalidInput);

        CharacterClass? requestedClass = null;
        // The class id is resolved up front so an unknown id fails before any audited execution
        // starts.
        if (request.CharacterClassId is { } classId)
        {
            requestedClass = config.CharacterClasses.SingleOrDefault(c => c.GetId() == classId)
                             ?? throw new AdminOperationException("Selected character class was not found in configuration.", AdminOperationErrorKind.InvalidInput);
        }

        // The audit payload records every requested value, nulls included, so unchanged fields
        // show as null.
        return await Executor.ExecuteAsync(AdminRoles.Operator, "character_tools_edit_offline", new
        {
            characterName = trimmedName,
            account = account.LoginName,
            level = request.Level,
            masterLevel = request.MasterLevel,
            resets = request.Resets,
            strength = request.Strength,
            agility = request.Agility,
            vitality = request.Vitality,
            energy = request.Energy,
            leadership = request.Leadership,
            zen = request.Zen,
            classId = request.CharacterClassId,
            reason = cleanReason
        }, async actor =>
        {
            // Filled inside the reservation callback and read after it returns, so the log entry
            // is written only after the reservation is released.
            string summary = string.Empty;
            long zenDelta = 0;
            await WithOfflineReservationAsync(account.LoginName, async () =>
            {
                using var edit = Persistence.CreateNewPlayerContext(config);
                var fresh = (await edit.GetAccountByCharacterNameAsync(trimmedName, cancellationToken)
                             ?? throw new AdminOperationException("Character no longer exists.", AdminOperationErrorKind.Conflict))
                    .Characters.Single(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));
                // Old level, Zen and class are captured before any change for the before/after
                // summary.
                int oldLevel = ReadStat(fresh, Stats.Level);
                int oldZen = fresh.Inventory?.Money ?? 0;
                string oldClass = fresh.CharacterClass?.Name.ToString() ?? string.Empty;

                // Validate level/stat integrity against configuration caps before writing.
                ApplyStatIfSet(fresh, Stats.Level, request.Level, 1, config.MaximumLevel, nameof(request.Level));
                // Master level may be 0 up to the configured maximum.
                ApplyStatIfSet(fresh, Stats.MasterLevel, request.MasterLevel, 0, config.MaximumMasterLevel, nameof(request.MasterLevel));
                // Resets have no practical upper cap; only negatives are rejected.
                ApplyStatIfSet(fresh, Stats.Resets, request.Resets, 0, int.MaxValue, nameof(request.Resets));
                // Base stats are limited to 0–32,767. Each stat is checked as it is applied, so an
                // out-of-range value throws before SaveAsync is reached.
                ApplyStatIfSet(fresh, Stats.BaseStrength, request.Strength, 0, short.MaxValue, nameof(request.Strength));
                ApplyStatIfSet(fresh, Stats.BaseAgility, request.Agility, 0, short.MaxValue, nameof(request.Agility));
                ApplyStatIfSet(fresh, Stats.BaseVitality, request.Vitality, 0, short.MaxValue, nameof(request.Vitality));
                ApplyStatIfSet(fresh, Stats.BaseEnergy, request.Energy, 0, short.MaxValue, nameof(request.Energy));
                ApplyStatIfSet(fresh, Stats.BaseLeadership, request.Leadership, 0, short.MaxValue, nameof(request.Leadership));

                // Worked example: with Money at 5,000 and a requested 12,000, zenDelta is 7,000;
                // lowering it to 2,000 gives -3,000.
                if (request.Zen is { } zen)
                {
                    if (zen < 0 || zen > config.MaximumInventoryMoney)
                        throw new AdminOperationException($"Zen must be between 0 and {config.MaximumInventoryMoney:N0}.", AdminOperationErrorKind.InvalidInput);
                    // A character with no inventory cannot take a Zen value and is reported as
                    // Conflict.
                    var inv = fresh.Inventory ?? throw new AdminOperationException("Character inventory is missing.", AdminOperationErrorKind.Conflict);
                    zenDelta = zen - inv.Money;
                    inv.Money = zen;
                }

                // The class is re-picked from the configuration by id, since requestedClass was
                // found before this callback ran.
                if (requestedClass is not null)
                    fresh.CharacterClass = config.CharacterClasses.Single(c => c.GetId() == requestedClass.GetId());

                // Validation and changes all happen above this single save; nothing is saved if
                // any check threw.
                await AdminChangeExecution.SaveAsync(edit, cancellationToken);
                // Built after the save, so the right-hand values reflect what was written.
                summary = $"EditOffline L:{oldLevel}->{ReadStat(fresh, Stats.Level)} Z:{oldZen}->{fresh.Inventory?.Money ?? 0} C:{oldClass}->{fresh.CharacterClass?.Name} | Reason: {cleanReason}";
            });

            RecordActivity(account.LoginName, trimmedName, actor.Name, zenDelta, summary);

            return new JsonObject
            {
                ["characterName"] = trimmedName,
                ["updated"] = true,
                ["reason"] = cleanReason,
                ["summary"] = summary
            };
        }, cancellationToken);
    }

    /// <summary>
    /// Trims, then requires 1–10 characters; for example, "  Hero  " becomes "Hero", while null or
    /// only whitespace is rejected.
    /// </summary>
    private static string ValidateCharacterName(string? characterName)
    {
        string trimmed = characterName?.Trim() ?? string.Empty;
        if (string.IsNullOrEmpty(trimmed) || trimmed.Length > 10)
            throw new AdminOperationException("A valid character name (1-10 characters) is required.", AdminOperationErrorKind.InvalidInput);
        return trimmed;
    }

    /// <summary>
    /// Needs at least 3 characters after trimming and sets no upper length.
    /// </summary>
    private static string ValidateReason(string? reason)
    {
        string trimmed = reason?.Trim() ?? string.Empty;
        if (trimmed.Length < 3)
            throw new AdminOperationException("An operator reason (at least 3 characters) is required.", AdminOperationErrorKind.InvalidInput);
        return trimmed;
    }

    /// <summary>
    /// The first attribute matching the definition id, cast to int; a missing attribute reads as 0.
    /// </summary>
    private static int ReadStat(Character character, AttributeDefinition def)
        => (int)(character.Attributes.FirstOrDefault(a => a.Definition?.Id == def.Id)?.Value ?? 0);

    /// <summary>
    /// A null target leaves the stat untouched. Bounds are inclusive, so with a maximum of 400,
    /// level 400 passes and 401 is rejected. The attribute must already exist, because none is
    /// created, and SingleOrDefault throws if it appears twice.
    /// </summary>
    private static void ApplyStatIfSet(Character character, AttributeDefinition def, int? target, int min, int max, string label)
    {
        if (target is null) return;
        int t = target.Value;
        if (t < min || t > max)
            throw new AdminOperationException($"{label} must be between {min:N0} and {max:N0}.", AdminOperationErrorKind.InvalidInput);
        var attr = character.Attributes.SingleOrDefault(a => a.Definition?.Id == def.Id)
                   ?? throw new AdminOperationException($"Stat attribute '{label}' is missing on this character.", AdminOperationErrorKind.InvalidInput);
        attr.Value = t;
    }

    /// <summary>
    /// Missing class or map becomes Guid.Empty, "-" and map 0; missing stats read as 0 through
    /// ReadStat, and a missing inventory as 0 Zen.
    /// </summary>
    private static CharacterToolSnapshot BuildSnapshot(Character ch, Account account, bool isOnline, int? serverId)
        => new(
            CharacterId: ch.GetId(),
            CharacterName: ch.Name,
            AccountLogin: account.LoginName,
            IsOnline: isOnline,
            OnlineServerId: serverId,
            CharacterStatusName: ch.CharacterStatus.ToString(),
            CharacterClassId: ch.CharacterClass?.GetId() ?? Guid.Empty,
            CharacterClassName: ch.CharacterClass?.Name.ToString() ?? "-",
            MapNumber: (ushort)(ch.CurrentMap?.Number ?? 0),
            MapName: ch.CurrentMap?.Name.ToString() ?? "-",
            X: ch.PositionX, Y: ch.PositionY,
            Level: ReadStat(ch, Stats.Level),
            MasterLevel: ReadStat(ch, Stats.MasterLevel),
            Resets: ReadStat(ch, Stats.Resets),
            Strength: ReadStat(ch, Stats.BaseStrength),
            Agility: ReadStat(ch, Stats.BaseAgility),
            Vitality: ReadStat(ch, Stats.BaseVitality),
            Energy: ReadStat(ch, Stats.BaseEnergy),
            Leadership: ReadStat(ch, Stats.BaseLeadership),
            Zen: ch.Inventory?.Money ?? 0);

    /// <summary>
    /// Walkable cell on the destination map: prefer the walkable safezone gate
    /// cell, then an explicit safezone-flagged cell, then any walkable cell.
    /// </summary>
    private static (byte X, byte Y) ResolveSafeTownCoordinates(GameMapDefinition map)
    {
        // One terrain object serves the gate lookup and both scans. The scans cover a 256×256 grid
        // row by row, y outer, so the first hit has the lowest y, then the lowest x.
        var terrain = new GameMapTerrain(map);

        // First preference: the safezone gate cell, if it is walkable.
        var safezoneGate = map.GetSafezoneGate(terrain);
        // Only the gate's X1,Y1 corner is tested, not the rest of the gate area.
        if (safezoneGate is not null && terrain.WalkMap[safezoneGate.X1, safezoneGate.Y1])
            return (safezoneGate.X1, safezoneGate.Y1);

        // Second preference is an explicitly safezone-flagged walkable cell
        // anywhere on the terrain.
        for (int y = 0; y < 256; y++)
            for (int x = 0; x < 256; x++)
                if (terrain.SafezoneMap[x, y] && terrain.WalkMap[x, y])
                    return ((byte)x, (byte)y);

        // Fallback: any walkable cell.
        for (int y = 0; y < 256; y++)
            for (int x = 0; x < 256; x++)
                if (terrain.WalkMap[x, y])
                    return ((byte)x, (byte)y);

        // Returned only when no cell on the map is walkable.
        return (125, 125);
    }

    private IGameServerAdministration ResolveLiveServer(int serverId)
    {
        // Matches game servers by id; SingleOrDefault throws if two servers share an id.
        var server = Servers.Servers.OfType<IGameServer>().SingleOrDefault(s => s.Id == serverId);
        // The server must be in the Online state and implement IGameServerAdministration; anything
        // else is reported as Unavailable.
        return server is { ServerState: ServerState.Online } and IGameServerAdministration admin
            ? admin
            : throw new AdminOperationException("The owning game server or live administration channel is unavailable.", AdminOperationErrorKind.Unavailable);
    }

    /// <summary>Short-lived login reservation followed by direct DB work.</summary>
    private async ValueTask WithOfflineReservationAsync(string loginName, Func<ValueTask> work)
    {
        // A random reservation id, 256 or higher and below int.MaxValue, paired with the login
        // name for both reserve and release.
        int reservationId = System.Security.Cryptography.RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // A refused reservation is reported as InvalidInput before the work runs, so nothing is
        // written.
        if (!await Login.TryReserveAccountAsync(loginName, reservationId))
            throw new AdminOperationException("Account is online or reserved. Disconnect the account before editing.", AdminOperationErrorKind.InvalidInput);
        Exception? failure = null;
        // Exceptions from the work are held so the release below always runs.
        try { await work(); } catch (Exception error) { failure = error; }
        try { await Login.ReleaseAccountReservationAsync(loginName, reservationId); }
        catch (Exception releaseError)
        {
            // When the release fails, Uncertain is thrown; it carries the release error alone, or
            // an AggregateException of both when the work also failed.
            throw new AdminOperationException(
                "Offline operation completed, but releasing login reservation failed.",
                AdminOperationErrorKind.Uncertain,
                failure is null ? releaseError : new AggregateException(failure, releaseError));
        }
        // Rethrows the work's original exception with its stack trace kept, and only after the
        // release has succeeded.
        if (failure is not null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
    }

    /// <summary>
    /// The acting admin's name goes into PartnerCharacter and ItemSummary is always
    /// "CharacterTools"; ActivityLogFileName and 30 are passed through to RecordExternal unchanged.
    /// </summary>
    private void RecordActivity(string accountLogin, string characterName, string adminActor, long zenDelta, string details)
        => RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
        {
            TimestampUtc = DateTime.UtcNow,
            Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
            Account = accountLogin,
            Character = characterName,
            PartnerCharacter = adminActor,
            ItemSummary = "CharacterTools",
            ZenDelta = zenDelta,
            Details = details
        }, ActivityLogFileName, 30);

    /// <summary>
    /// Passed as-is to every RecordActivity call, including null when never set.
    /// </summary>
    internal string? ActivityLogFileName { get; set; }
}
