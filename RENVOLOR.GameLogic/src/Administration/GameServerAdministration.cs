/*
 * Exposes live-server administration for one game context: paged lists of players who have entered
 * the world, actions on a single character, listing and starting mini-game events, and JSON admin
 * operations supplied by plug-ins. Player snapshots and character actions are checked again inside
 * the player's persistence-exclusive section, so a character that left or switched between lookup
 * and action gives a failure result. Plug-in operations are split into read, preview and execute.
 * An execute runs under a per-context lock, repeats the preview and goes ahead only if the new
 * preview equals the one the caller saw. Plug-in input and output are each capped at 16 KiB.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Interfaces;
using Nito.AsyncEx;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>
/// Live-server administration capabilities that are independent from any concrete administration
/// plugin or interface implementation.
/// </summary>
public sealed class GameServerAdministration : IGameServerAdministration, IGameServerPluginOperations
{
    /// <summary>
    /// One async lock per game context, shared by every instance built on that context; the weak
    /// table lets a lock be collected together with its context. It serializes plug-in executions
    /// so that no other execution runs between one's preview comparison and its execute step.
    /// </summary>
    private static readonly ConditionalWeakTable<IGameContext, AsyncLock>
        PluginOperationLocks = new();

    private readonly IGameContext _context;

    public GameServerAdministration(IGameContext context) => _context = context;

    public async ValueTask<LivePlayerPage> GetPlayersAsync(
        ushort? mapNumber,
        uint? guildId,
        int offset,
        int limit,
        CancellationToken cancellationToken)
    {
        // Rejects a negative offset or a page size outside 1 to 100 before any player is read.
        if (offset < 0 || limit is < 1 or > 100)
            throw new ArgumentOutOfRangeException(
                nameof(limit),
                "Use offset >= 0 and limit between 1 and 100.");

        var candidates = await GetPlayerSnapshotAsync(cancellationToken).ConfigureAwait(false);
        // Null filters match every player, so with both null the whole snapshot is kept.
        var matches = candidates.Where(record =>
            (!mapNumber.HasValue || record.Map == mapNumber) &&
            (!guildId.HasValue || record.GuildId == guildId)).ToList();
        // The returned total is the filtered count before paging. For example, 250 matches with
        // offset 200 and limit 100 return 50 players and a total of 250.
        var players = matches.OrderBy(record => record.Character,
                StringComparer.OrdinalIgnoreCase).Skip(offset).Take(limit).ToArray();
        return new(players, matches.Count);
    }

    public async ValueTask<IReadOnlyList<LivePlayerInfo>> GetPlayerSnapshotAsync(
        CancellationToken cancellationToken)
    {
        var snapshot = new List<LivePlayerInfo>();
        // Players that fail the snapshot checks are skipped without error, and cancellation is
        // checked between players.
        foreach (var player in await _context.GetPlayersAsync().ConfigureAwait(false))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (Snapshot(player) is { } record) snapshot.Add(record);
        }

        return snapshot;
    }

    /// <summary>
    /// Returns null when no player has that name; otherwise the snapshot is taken inside the
    /// player's persistence-exclusive section and may still be null.
    /// </summary>
    public ValueTask<LivePlayerInfo?> GetPlayerAsync(
        string characterName,
        CancellationToken cancellationToken)
        => _context.GetPlayerByCharacterName(characterName) is { } player
            ? Snapshot(player, cancellationToken)
            : ValueTask.FromResult<LivePlayerInfo?>(null);

    /// <summary>
    /// Each character action goes through ActOnCharacterAsync, which requires both the name and the
    /// id to still match the live character.
    /// </summary>
    public ValueTask<GameServerAdminResult> TeleportAsync(
        string characterName,
        Guid characterId,
        ushort mapNumber,
        byte x,
        byte y,
        CancellationToken cancellationToken)
        => ActOnCharacterAsync(characterName, characterId,
            player => GameMasterActions.TeleportAsync(player, mapNumber, x, y), cancellationToken);

    public ValueTask<GameServerAdminResult> GiveItemAsync(
        string characterName,
        Guid characterId,
        ItemSpecification item,
        CancellationToken cancellationToken)
        => ActOnCharacterAsync(characterName, characterId,
            player => GameMasterActions.GiveItemAsync(player, item), cancellationToken);

    public ValueTask<GameServerAdminResult> SetLevelAsync(
        string characterName,
        Guid characterId,
        int level,
        bool master,
        CancellationToken cancellationToken)
        => ActOnCharacterAsync(characterName, characterId,
            player => GameMasterActions.SetLevelAsync(player, level, master), cancellationToken);

    public ValueTask<GameServerAdminResult> ApplyBuffAsync(
        string characterName,
        Guid characterId,
        short effectNumber,
        int durationSeconds,
        CancellationToken cancellationToken)
        => ActOnCharacterAsync(characterName, characterId,
            player => GameMasterActions.ApplyBuffAsync(player, effectNumber, durationSeconds),
            cancellationToken);

    public ValueTask<GameServerAdminResult> ClearBuffsAsync(
        string characterName,
        Guid characterId,
        CancellationToken cancellationToken)
        => ActOnCharacterAsync(characterName, characterId,
            GameMasterActions.ClearBuffsAsync, cancellationToken);

    /// <summary>Lists event channels whose exact startup plug-in is registered on this process.</summary>
    public async ValueTask<IReadOnlyList<LiveEventInfo>> GetEventsAsync(CancellationToken cancellationToken)
    {
        var events = new List<LiveEventInfo>();
        // Only the first 100 definitions are considered, and a definition whose type has no
        // registered start plug-in is left out.
        foreach (var definition in _context.Configuration.MiniGameDefinitions.Take(100))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var plugIn = _context.PlugInManager.GetStrategy<MiniGameType,
                IPeriodicMiniGameStartPlugIn>(definition.Type);
            if (plugIn is null) continue;

            // The plug-in's own estimate stands unless the event is idle, enabled and the plug-in
            // has a schedule. In that case the next scheduled UTC start, in the server time zone,
            // replaces it, and having no next start gives null.
            var remaining = await plugIn.GetDurationUntilNextStartAsync(_context, definition)
                .ConfigureAwait(false);
            if (!plugIn.IsEventActive(_context) && plugIn.IsEnabledOn(_context)
                && plugIn is IScheduledPlugIn scheduled)
            {
                var now = DateTime.UtcNow;
                var start = scheduled.GetNextStartUtc(now, _context.ServerTimeZone);
                remaining = start is null ? null : start.Value - now;
            }

            // The type is sent as its enum member name, which StartEventAsync parses back.
            events.Add(new(definition.Type.ToString(), definition.Name, plugIn.IsEnabledOn(_context),
                plugIn.IsEventActive(_context), remaining,
                GameMasterEventActions.GetParticipantCount(_context, definition.Type)));
        }

        return events;
    }

    public ValueTask<GameServerAdminResult> StartEventAsync(
        string eventType,
        bool restart,
        LiveEventInfo expectedEvent,
        CancellationToken cancellationToken)
    {
        // TryParse also accepts numeric text such as "999", so IsDefined rejects values that parse
        // but name no member.
        if (!Enum.TryParse<MiniGameType>(eventType, out var type) ||
            !Enum.IsDefined(type))
            return ValueTask.FromResult(new GameServerAdminResult(
                false, "Unknown event type. Use events_schedule to find its invariant name."));

        return GameMasterEventActions.StartAsync(
            _context, type, restart, cancellationToken, expectedEvent);
    }

    /// <summary>
    /// Excludes offline placeholders and requires a connected player in the world with both a
    /// selected character and an account.
    /// </summary>
    private static bool Available(Player player) =>
        player is not OfflinePlayer && player.IsConnected &&
        player.PlayerState.CurrentState == PlayerState.EnteredWorld &&
        player.SelectedCharacter is not null && player.Account is not null;

    /// <summary>
    /// Reads the player's state, then checks that the character and account are still the same
    /// objects and that the player is still available. Returns null if anything changed while the
    /// values were read.
    /// </summary>
    private static LivePlayerInfo? Snapshot(Player player)
    {
        if (!Available(player) || player.SelectedCharacter is not { } character ||
            player.Account is not { } account) return null;

        var position = player.Position;
        var attributes = player.Attributes;
        // True when the character is in the cash shop, or when the account state is none of
        // Offline, SwitchingCharacter or CashShop.
        var intendedState =
            character.CharacterStatus == CharacterStatus.CashShop ||
            account.State is not AccountState.Offline and not AccountState.SwitchingCharacter
            and not AccountState.CashShop;
        // A null attribute set gives level and master level 0.
        var snapshot = new LivePlayerInfo(
            character.Id, account.LoginName, character.Name, player.CurrentMap?.MapId,
            position.X, position.Y, (int)(attributes?[Stats.Level] ?? 0),
            (int)(attributes?[Stats.MasterLevel] ?? 0), player.GuildStatus?.GuildId,
            intendedState);
        return player.SelectedCharacter == character && player.Account == account &&
            Available(player) ? snapshot : null;
    }

    /// <summary>
    /// Runs the synchronous snapshot inside the persistence-exclusive section so it does not
    /// interleave with a save of the same player.
    /// </summary>
    private ValueTask<LivePlayerInfo?> Snapshot(Player player, CancellationToken cancellationToken)
        => player.RunPersistenceExclusiveAsync(() => ValueTask.FromResult(Snapshot(player)),
            cancellationToken);

    /// <summary>
    /// The name only finds the player. The availability, id and case-insensitive name checks are
    /// repeated inside the exclusive section, and the action runs there too, so a request meant for
    /// one character is never applied to a switched or different one.
    /// </summary>
    private async ValueTask<GameServerAdminResult> ActOnCharacterAsync(
        string characterName,
        Guid characterId,
        Func<Player, ValueTask<GameServerAdminResult>> action,
        CancellationToken cancellationToken)
    {
        var resolved = _context.GetPlayerByCharacterName(characterName);
        if (resolved is null)
            return new(false, "The character is no longer online on this server. Refresh players_list; no change was made.");

        return await resolved.RunPersistenceExclusiveAsync(async () =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!(Available(resolved) && resolved.SelectedCharacter?.Id == characterId &&
                string.Equals(resolved.SelectedCharacter?.Name, characterName,
                    StringComparison.OrdinalIgnoreCase)))
                return new GameServerAdminResult(false,
                    "The live character changed. Refresh players_list and request a new preview.");

            return await action(resolved).ConfigureAwait(false);
        }, cancellationToken).ConfigureAwait(false);
    }

    public ValueTask<IReadOnlyList<AdminPluginOperationInfo>> GetAdminOperationsAsync(
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Keeps only plug-ins that pass IValid, sorts them ordinally by key and returns at most
        // 100. Each schema is deep-cloned, so callers cannot change the plug-in's own schema.
        IReadOnlyList<AdminPluginOperationInfo> operations = _context.PlugInManager
            .GetActivePlugInsOf<IAdminOperationPlugIn>()
            .Where(IValid)
            .OrderBy(plugIn => plugIn.Key, StringComparer.Ordinal)
            .Take(100)
            .Select(plugIn => plugIn.Operation with
            {
                InputSchema = plugIn.Operation.InputSchema.DeepClone().AsObject()
            })
            .ToArray();
        return ValueTask.FromResult(operations);
    }

    public async ValueTask<JsonObject> ReadAdminOperationAsync(
        Guid plugInId,
        string name,
        string? arguments,
        CancellationToken cancellationToken)
    {
        // The read channel serves only read-only operations and passes no expected preview to the
        // plug-in.
        var plugIn = ResolveOperation(plugInId, name);
        if (!plugIn.Operation.ReadOnly)
            throw new ArgumentException("A write operation cannot be invoked through the read channel.", nameof(name));

        return Bounded(await plugIn.ExecuteAsync(
            _context, Arguments(arguments), null, cancellationToken).ConfigureAwait(false));
    }

    public async ValueTask<JsonObject> PreviewAdminOperationAsync(
        Guid plugInId,
        string name,
        string? arguments,
        CancellationToken cancellationToken)
    {
        // Previews are only for write operations; read-only ones go through
        // ReadAdminOperationAsync.
        var plugIn = ResolveOperation(plugInId, name);
        if (plugIn.Operation.ReadOnly)
            throw new ArgumentException("Use the read channel for a read-only operation.", nameof(name));

        return Bounded(await plugIn.PreviewAsync(
            _context, Arguments(arguments), cancellationToken).ConfigureAwait(false));
    }

    public async ValueTask<JsonObject> ExecuteAdminOperationAsync(
        Guid plugInId,
        string name,
        string? arguments,
        JsonObject expectedPreview,
        CancellationToken cancellationToken)
    {
        // The lock is taken before the operation is resolved, so resolving, previewing and
        // executing all happen under one hold of the lock.
        using var scope = await PluginOperationLocks.GetValue(_context, _ => new())
            .LockAsync(cancellationToken).ConfigureAwait(false);
        var plugIn = ResolveOperation(plugInId, name);
        if (plugIn.Operation.ReadOnly)
            throw new ArgumentException("The operation metadata changed. Request a new preview.", nameof(name));

        var requested = Arguments(arguments);
        // The preview gets a clone of the arguments, so any change it makes to them cannot alter
        // what the execute step receives.
        var current = Bounded(await plugIn.PreviewAsync(
            _context, requested.DeepClone().AsObject(), cancellationToken).ConfigureAwait(false));
        // A preview that differs from the caller's in any way throws here, before the plug-in
        // executes.
        if (!JsonNode.DeepEquals(current, expectedPreview))
            throw new ArgumentException("The plugin state changed. Request a new preview.", nameof(expectedPreview));
        // A result over 16 KiB throws only after the plug-in has run, so the write may already
        // have taken effect.
        return Bounded(await plugIn.ExecuteAsync(
            _context, requested, expectedPreview.DeepClone().AsObject(), cancellationToken)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Null input becomes an empty object. The size limit counts UTF-16 characters, and parsing
    /// stops at nesting depth 16. Arrays, scalars and a literal null are rejected, and parse errors
    /// are rethrown as ArgumentException.
    /// </summary>
    private static JsonObject Arguments(string? arguments)
    {
        arguments ??= "{}";
        if (arguments.Length > 16 * 1024) throw new ArgumentException("Plugin input exceeds 16 KiB.", nameof(arguments));
        try
        {
            return JsonNode.Parse(arguments, documentOptions: new() { MaxDepth = 16 }) as JsonObject
                ?? throw new ArgumentException("Plugin input must be a JSON object.", nameof(arguments));
        }
        catch (JsonException exception)
        {
            throw new ArgumentException(
                "Plugin input must be a JSON object of depth at most 16.", nameof(arguments), exception);
        }
    }

    private static JsonObject Bounded(JsonObject value)
    {
        // Measures the serialized form of the object, not its count of nodes.
        if (value.ToJsonString().Length > 16 * 1024)
            throw new InvalidOperationException("The plugin result exceeds 16 KiB; inspect state before retrying a write.");
        return value;
    }

    private static bool IValid(IAdminOperationPlugIn plugIn)
    {
        var operation = plugIn.Operation;
        // Requires the declared id to equal the plug-in type's GUID and not be empty, and the name
        // to equal the key, with 3 to 100 characters from a to z or underscore. For example,
        // "reset_events" passes but "Reset" fails. The description needs 1 to 2000 characters, and
        // the schema at most 16 KiB with type "object". Write operations need Operator or
        // Administrator.
        if (operation.PlugInId != plugIn.GetType().GUID || operation.PlugInId == Guid.Empty ||
            operation.Name != plugIn.Key || operation.Name.Length is < 3 or > 100 ||
            !operation.Name.All(value => value is >= 'a' and <= 'z' or '_') ||
            operation.Description.Length is <= 0 or > 2000 ||
            operation.InputSchema.ToJsonString().Length > 16 * 1024 ||
            operation.InputSchema["type"]?.ToString() != "object" ||
            operation.MinimumRole is not ("Viewer" or "Operator" or "Administrator") ||
            (!operation.ReadOnly && operation.MinimumRole is not ("Operator" or "Administrator")))
            return false;
        return true;
    }

    /// <summary>
    /// The type GUID, key and validity are all checked again on each call. If two active plug-ins
    /// match, SingleOrDefault throws InvalidOperationException instead of picking one.
    /// </summary>
    private IAdminOperationPlugIn ResolveOperation(Guid plugInId, string name) =>
        _context.PlugInManager.GetActivePlugInsOf<IAdminOperationPlugIn>()
            .SingleOrDefault(plugIn => plugIn.GetType().GUID == plugInId &&
                plugIn.Key == name && IValid(plugIn))
        ?? throw new ArgumentException(
            "The operation is inactive, invalid or unavailable. Refresh plugin_operations_list.", nameof(name));
}
