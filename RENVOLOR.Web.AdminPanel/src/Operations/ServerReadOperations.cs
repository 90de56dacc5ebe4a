/*
 * Answers read-only admin queries about the running servers and the database: a host status
 * overview, account and guild statistics, a filtered and paged list of logged-in accounts, and a
 * health check. Every public operation requires the Viewer role and returns either a JSON object
 * built through AdminReadResult or a statistics snapshot. The player listing merges the login
 * server's account-to-server map with live data from each game server, read either through an
 * administration channel or directly from an in-process game context. Database reachability
 * decides whether the pending update count is read at all.
 */
using System.Diagnostics;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class ServerReadOperations
{
    private readonly IServerProvider servers;
    private readonly ILoginServer loginServer;
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> configurations;
    private readonly IAdminReadModel readModel;
    /// <summary>
    /// Optional; when it is null, a guild name cannot be turned into a live guild id, so any guild
    /// filter matches no accounts.
    /// </summary>
    private readonly IGuildServer? guildServer;

    public ServerReadOperations(IServerProvider servers, ILoginServer loginServer, IPersistenceContextProvider persistence, IDataSource<GameConfiguration> configurations, IAdminReadModel readModel, IGuildServer? guildServer = null)
    {
        this.servers = servers;
        this.loginServer = loginServer;
        this.persistence = persistence;
        this.configurations = configurations;
        this.readModel = readModel;
        this.guildServer = guildServer;
    }

    [AdminOperation(AdminRole.Viewer)]
    public async ValueTask<System.Text.Json.Nodes.JsonObject> OverviewAsync(CancellationToken cancellationToken)
    {
        var databaseReachable = await CanConnectAsync(cancellationToken).ConfigureAwait(false);
        // Null rather than zero when the database cannot be reached, so callers can tell "unknown"
        // apart from "none pending".
        var updates = databaseReachable ? await readModel.GetPendingUpdatesAsync(cancellationToken).ConfigureAwait(false) : (int?)null;
        // The process handle is only needed for its start time and is disposed in the finally
        // block once the result is built.
        var process = Process.GetCurrentProcess();
        try
        {
            // Uptime is measured from the process start converted to UTC; the server list is
            // ordered by type, then id, and capped at 100 entries.
            return AdminReadResult.From(new
            {
                note = "Current admin host and server status.",
                version = typeof(ServerReadOperations).Assembly.GetName().Version?.ToString(),
                uptimeSeconds = (DateTime.UtcNow - process.StartTime.ToUniversalTime()).TotalSeconds,
                databaseReachable,
                pendingUpdates = updates,
                servers = servers.Servers.OrderBy(s => s.Type).ThenBy(s => s.Id).Take(100).Select(s => new
                {
                    id = s.Id,
                    description = s.Description,
                    type = s.Type.ToString(),
                    state = s.ServerState.ToString(),
                    currentConnections = s.CurrentConnections,
                    maximumConnections = s.MaximumConnections
                })
            });
        }
        finally { process.Dispose(); }
    }

    [AdminOperation(AdminRole.Viewer)]
    public async ValueTask<AdminStatisticsSnapshot> StatisticsAsync(int newAccountDays, CancellationToken cancellationToken)
    {
        // Inclusive range, so 0 or 366 throws before any database work starts.
        if (newAccountDays is < 1 or > 365)
        {
            throw new ArgumentException("New account period must be between 1 and 365 days.", nameof(newAccountDays));
        }
        var accounts = await ReadAccountStatisticsAsync(newAccountDays, cancellationToken).ConfigureAwait(false);
        var guilds = await ReadGuildStatisticsAsync(cancellationToken).ConfigureAwait(false);
        return new AdminStatisticsSnapshot(
            "Player accounts exclude bots and templates. History starts when the admin host starts.",
            newAccountDays,
            accounts,
            guilds,
            readModel.PlayerHistory);
    }

    [AdminOperation(AdminRole.Viewer)]
    public async ValueTask<System.Text.Json.Nodes.JsonObject> PlayersAsync(int? serverId, ushort? mapNumber, string? guildName, int offset, int limit, CancellationToken cancellationToken)
    {
        // The page is validated before any game server is queried.
        AdminReadResult.ValidatePage(offset, limit);
        // Maps each logged-in account name to the id of the server the login server records it on.
        var stored = await loginServer.GetSnapshotAsync().ConfigureAwait(false);
        // Case-insensitive keys, matching the comparer used for sorting below.
        var live = new Dictionary<string, LivePlayerInfo>(StringComparer.OrdinalIgnoreCase);
        // A server implementing both interfaces takes the administration branch, because that
        // check comes first in the loop.
        var gameServers = servers.Servers.Where(s => s is IGameServerAdministration or IGameServerContextProvider);
        foreach (var server in gameServers)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (serverId.HasValue && server.Id != serverId.Value)
            {
                continue;
            }
            if (server is IGameServerAdministration administration)
            {
                foreach (var player in await administration.GetPlayerSnapshotAsync(cancellationToken).ConfigureAwait(false))
                {
                    // A reported player is kept only if the login server places the account on
                    // this same server, which drops entries from a server that no longer owns the
                    // account.
                    if (stored.TryGetValue(player.Account, out var owningServerId) && owningServerId == server.Id)
                    {
                        live[player.Account] = player;
                    }
                }
                continue;
            }
            if (server is not IGameServerContextProvider executable)
            {
                continue;
            }
            foreach (var player in await executable.Context.GetPlayersAsync().ConfigureAwait(false))
            {
                // Offline players are skipped so they are not listed as connected.
                if (player is RENVOLOR.GameLogic.Offline.OfflinePlayer)
                {
                    continue;
                }
                var account = player.Account?.LoginName;
                if (account is null)
                {
                    continue;
                }
                // Character id falls back to Guid.Empty and master level to 0 when no character or
                // attributes exist; accounts absent from the stored map are never listed, because
                // the result is built from that map.
                live[account] = new LivePlayerInfo(
                    player.SelectedCharacter?.Id ?? Guid.Empty,
                    account,
                    player.Name,
                    player.CurrentMap?.MapId,
                    player.Position.X,
                    player.Position.Y,
                    player.Level,
                    (int)(player.Attributes?[RENVOLOR.GameLogic.Attributes.Stats.MasterLevel] ?? 0),
                    player.GuildStatus?.GuildId,
                    false);
            }
        }

        // Map and guild filters refuse partial results: if filtering on server 2 and one of its
        // three accounts has no live entry yet, the call throws instead of silently leaving that
        // account out.
        if (mapNumber.HasValue || !string.IsNullOrEmpty(guildName))
        {
            if (stored.Where(e => !serverId.HasValue || e.Value == serverId.Value)
                .Any(e => !live.ContainsKey(e.Key)))
            {
                throw new ArgumentException("Map and guild filters require live game server data for every matching account. Wait for character selection or restore the owning server's administration channel.");
            }
        }

        // Created even without a guild filter and disposed when the method returns.
        using var guildContext = persistence.CreateNewGuildContext();
        Guid? persistentGuildId = string.IsNullOrEmpty(guildName) ? null : await guildContext.GetPersistentGuildIdByNameAsync(guildName).ConfigureAwait(false);
        uint? liveGuildId = null;
        // The persistent guild id is translated into the guild server's numeric id, which is what
        // live player entries carry.
        if (persistentGuildId is { } guid && guildServer is not null)
        {
            liveGuildId = await guildServer.GetGuildIdAsync(guid).ConfigureAwait(false);
        }
        // An unknown guild name or a missing guild server leaves liveGuildId null, so the guild
        // filter then returns an empty list; sorting by account gives stable paging.
        var matching = stored.Where(e => !serverId.HasValue || e.Value == serverId.Value)
            .Where(e => !mapNumber.HasValue || (live.TryGetValue(e.Key, out var l) && l.Map == mapNumber.Value))
            .Where(e => string.IsNullOrEmpty(guildName) || (liveGuildId.HasValue && live.TryGetValue(e.Key, out var l) && l.GuildId == liveGuildId.Value))
            .OrderBy(e => e.Key, StringComparer.OrdinalIgnoreCase)
            .ToList();
        // The total count is taken before paging; accounts without live data appear with connected
        // false and null position fields.
        return AdminReadResult.Page(matching.Skip(offset).Take(limit).Select(e =>
        {
            live.TryGetValue(e.Key, out var value);
            return new
            {
                account = e.Key,
                serverId = e.Value,
                connected = value is not null,
                character = value?.Character,
                map = value?.Map,
                x = value?.X,
                y = value?.Y,
                level = value?.Level,
                guildId = value?.GuildId
            };
        }), matching.Count, offset, limit);
    }

    [AdminOperation(AdminRole.Viewer)]
    public async ValueTask<System.Text.Json.Nodes.JsonObject> DiagnosticsAsync(CancellationToken cancellationToken)
    {
        var databaseReachable = await CanConnectAsync(cancellationToken).ConfigureAwait(false);
        // Capped at 100 entries, like the overview list.
        var unavailable = servers.Servers.Where(s => s.ServerState == ServerState.Unavailable)
            .Select(s => new { id = s.Id, type = s.Type.ToString() })
            .Take(100).ToArray();
        // True when at least one game server exists but no connect server is currently available.
        var missingConnectServer = servers.Servers.Any(s => s.Type == ServerType.Game)
            && !servers.Servers.Any(s => s.Type == ServerType.ConnectServer && s.ServerState == ServerState.Available);
        var updates = databaseReachable ? await readModel.GetPendingUpdatesAsync(cancellationToken).ConfigureAwait(false) : (int?)null;
        // Acceptable requires every check to pass and exactly zero pending updates; a null count
        // from an unreachable database fails it as well.
        return AdminReadResult.From(new
        {
            note = "Database, heartbeat, connect server and pending update checks. Verify public connect server addresses from a game client outside the server network.",
            acceptable = databaseReachable && unavailable.Length == 0 && !missingConnectServer && updates == 0,
            databaseReachable,
            unavailableServers = unavailable,
            gameServersWithoutConnectServer = missingConnectServer,
            pendingUpdates = updates,
            publicEndpointProbe = "not_tested"
        });
    }

    /// <summary>
    /// Loads the configuration owner to open a player context; accounts created after now minus the
    /// given number of days (UTC) count as new.
    /// </summary>
    internal async ValueTask<AccountStatistics> ReadAccountStatisticsAsync(int newAccountDays, CancellationToken cancellationToken)
    {
        var owner = await configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(owner);
        return await context.GetAccountStatisticsAsync(DateTime.UtcNow.AddDays(-newAccountDays), cancellationToken).ConfigureAwait(false);
    }

    internal async ValueTask<GuildStatistics> ReadGuildStatisticsAsync(CancellationToken cancellationToken)
    {
        using var context = persistence.CreateNewGuildContext();
        return await context.GetGuildStatisticsAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// A provider that cannot check connectivity is reported as unreachable.
    /// </summary>
    private async ValueTask<bool> CanConnectAsync(CancellationToken cancellationToken)
        => persistence is IMigratableDatabaseContextProvider migratable
           && await migratable.CanConnectToDatabaseAsync(cancellationToken).ConfigureAwait(false);
}
