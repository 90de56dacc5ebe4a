/*
 * Exposes admin-panel actions over a world registry: listing worlds, ensuring the default world,
 * saving, starting or stopping, creating from a template and moving one character between worlds.
 * Each action except `GetTransfers` first passes through the executor with a required admin role.
 * Changing actions go through `ExecuteAsync` with an operation name and an argument object, and
 * their results are wrapped with `AdminReadResult.From`. Before calling the registry, two actions
 * register the "main" world context provider on demand, using this panel's own persistence
 * provider. Saving a world also pushes its rate multipliers to that world's hosted server
 * definitions and to the server rate store.
 */
namespace RENVOLOR.Web.AdminPanel.Operations;

using System.Security.Cryptography;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.Worlds;

/// <summary>Authenticated wiring-level world registry actions.</summary>
public sealed class WorldsOperations
{
    private readonly WorldRegistryService worldRegistry;
    private readonly IServerProvider serverProvider;
    private readonly IPersistenceContextProvider persistenceProvider;
    private readonly AdminOperationExecutor executor;
    /// <summary>
    /// May be null; in that case a character transfer runs without reserving the account first.
    /// </summary>
    private readonly ILoginServer? loginServer;

    public WorldsOperations(
        WorldRegistryService worldRegistry,
        IServerProvider serverProvider,
        IPersistenceContextProvider persistenceProvider,
        AdminOperationExecutor executor,
        ILoginServer? loginServer = null)
    {
        this.worldRegistry = worldRegistry;
        this.serverProvider = serverProvider;
        this.persistenceProvider = persistenceProvider;
        this.executor = executor;
        this.loginServer = loginServer;
    }

    /// <summary>Lists all worlds with live on-line count from running servers.</summary>
    [NotExposedToAgents("World database topology management uses the interactive Admin Panel /worlds page.")]
    public async ValueTask<IReadOnlyList<WorldDefinition>> GetWorldsAsync(CancellationToken cancellationToken = default)
    {
        // Awaited only for the Viewer role requirement; its result is discarded.
        _ = await this.executor.RequireAsync(AdminRoles.Viewer, cancellationToken).ConfigureAwait(false);

        var runningServers = this.serverProvider.Servers.OfType<IGameServer>().ToArray();
        var worlds = this.worldRegistry.GetWorlds();

        // Inject live per-world on-line count from running servers.
        var liveLookup = runningServers.ToDictionary(s => s.Id);
        foreach (var world in worlds)
        {
            var matchingServers = world.ServerIds
                .Where(id => liveLookup.ContainsKey(id))
                .Select(id => liveLookup[id])
                .ToArray();
            // A world with none of its servers running keeps its previous cached count. For
            // example, running servers with 30 and 12 connections give 42.
            if (matchingServers.Length > 0)
            {
                world.CachedOnlinePlayers = matchingServers.Sum(s => s.CurrentConnections);
            }
        }

        return worlds;
    }

    /// <summary>Synchronise the default world from current loaded servers.</summary>
    [NotExposedToAgents("World database topology management uses the interactive Admin Panel /worlds page.")]
    public ValueTask<JsonObject> EnsureDefaultWorldAsync(CancellationToken cancellationToken = default)
        => this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "world_ensure_default",
            new { },
            _ =>
            {
                var servers = this.serverProvider.Servers.OfType<IGameServer>().ToArray();
                // "main" is registered only when at least one game server is loaded and no
                // provider for it exists yet.
                if (servers.Length > 0 && this.worldRegistry.GetWorldContextProvider("main") is null)
                {
                    this.worldRegistry.RegisterWorldContextProvider("main", this.persistenceProvider);
                }

                // Called even with no servers, in which case an empty id sequence is passed.
                this.worldRegistry.EnsureDefaultWorld(servers.Select(s => s.Id));
                return ValueTask.FromResult(AdminReadResult.From(new { Message = "Ensured default world." }));
            },
            cancellationToken);

    /// <summary>Returns recent world transfer records.</summary>
    [NotExposedToAgents("Transfer audit history is inspected directly on the Admin Panel /worlds page.")]
    public IReadOnlyList<WorldTransferRecord> GetTransfers() => this.worldRegistry.GetTransfers();

    /// <summary>Saves a world's configuration. Changes take effect on next server start.</summary>
    [NotExposedToAgents("Modifying world database endpoints and opening dates requires interactive Admin Panel review.")]
    public ValueTask<JsonObject> SaveWorldAsync(WorldDefinition world, CancellationToken cancellationToken = default)
        => this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "world_upsert",
            new { world.WorldId, world.NameEn, world.DatabaseName, world.ExperienceMultiplier, world.DropMultiplier, world.ZenMultiplier, world.TransferEnabled },
            async _ =>
            {
                var saved = this.worldRegistry.UpsertWorld(world);
                // Rates are applied from the registry's returned world, not from the argument.
                await this.ApplyLiveRatesIfHostedAsync(saved, cancellationToken).ConfigureAwait(false);
                return AdminReadResult.From(new { saved.WorldId, saved.DatabaseName, saved.IsRunning, Message = $"Saved world '{saved.WorldId}'." });
            },
            cancellationToken);

    /// <summary>Starts or shuts down all servers assigned to the given world.</summary>
    [NotExposedToAgents("Starting or stopping an entire game world requires interactive Admin Panel confirmation.")]
    public ValueTask<JsonObject> SetWorldRunningAsync(string worldId, bool start, CancellationToken cancellationToken = default)
        => this.executor.ExecuteAsync(
            AdminRoles.Operator,
            "world_toggle_run",
            new { worldId, start },
            async _ =>
            {
                // The registry receives the server provider so it can act on the world's assigned
                // servers.
                var updated = await this.worldRegistry.SetWorldRunningAsync(worldId, start, this.serverProvider).ConfigureAwait(false);
                return AdminReadResult.From(new { updated.WorldId, updated.IsRunning, Message = $"World '{updated.WorldId}' running={updated.IsRunning}." });
            },
            cancellationToken);

    /// <summary>Creates a world from a template. Provisions an empty, attached, or inherited database.</summary>
    [NotExposedToAgents("Provisioning a new world database from a template requires interactive Admin Panel confirmation.")]
    public ValueTask<JsonObject> CreateFromTemplateAsync(WorldTemplateCreateRequest request, CancellationToken cancellationToken = default)
        => this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "world_create_template",
            new { request.SourceWorldId, request.NewWorldId, request.DatabaseName, request.Mode, request.OpeningSydneyText, request.TransferEnabled },
            async _ =>
            {
                // Only a source named "main", compared case-insensitively, is registered on
                // demand; any other missing source is passed to the registry as is.
                if (this.worldRegistry.GetWorldContextProvider(request.SourceWorldId) is null &&
                    string.Equals(request.SourceWorldId, "main", StringComparison.OrdinalIgnoreCase))
                {
                    this.worldRegistry.RegisterWorldContextProvider("main", this.persistenceProvider);
                }

                var created = await this.worldRegistry.CreateWorldFromTemplateAsync(request).ConfigureAwait(false);
                return AdminReadResult.From(new
                {
                    created.WorldId,
                    created.DatabaseName,
                    TemplateMode = created.TemplateMode,
                    OpeningSydney = created.FormatOpeningSydney(),
                });
            },
            cancellationToken);

    /// <summary>Copies one character between eligible, configured world-template databases.</summary>
    [NotExposedToAgents("One-off cross-world character transfers modify separate world databases and require interactive confirmation.")]
    public ValueTask<JsonObject> TransferCharacterOnceAsync(
        string sourceWorldId,
        string targetWorldId,
        string accountLogin,
        string characterName,
        CancellationToken cancellationToken = default)
        => this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "world_transfer_character",
            new { sourceWorldId, targetWorldId, accountLogin, characterName },
            async _ =>
            {
                // The trimmed login is used for both the reservation and its release.
                var login = accountLogin.Trim();
                // A random token from 256 up to `int.MaxValue` - 1 identifies this reservation,
                // and the same value releases it in the finally block.
                var reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
                // A failed reservation aborts with a Conflict error before the registry is
                // touched.
                if (this.loginServer is not null &&
                    !await this.loginServer.TryReserveAccountAsync(login, reservation).ConfigureAwait(false))
                {
                    throw new AdminOperationException(
                        "The account is logged in. Log it out before moving one of its characters.",
                        AdminOperationErrorKind.Conflict);
                }

                // The throw above sits outside this try, so the finally block only releases a
                // reservation that was actually obtained.
                try
                {
                    var record = await this.worldRegistry.TransferCharacterOnceAsync(
                        sourceWorldId,
                        targetWorldId,
                        accountLogin,
                        characterName,
                        "admin",
                        cancellationToken).ConfigureAwait(false);
                    return AdminReadResult.From(new
                    {
                        record.TransferId,
                        record.SourceWorldId,
                        record.TargetWorldId,
                        record.CharacterName,
                        record.TransferredAtUtc,
                    });
                }
                finally
                {
                    // Releases the account whether the transfer succeeded or threw.
                    if (this.loginServer is not null)
                    {
                        await this.loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false);
                    }
                }
            },
            cancellationToken);

    private async ValueTask ApplyLiveRatesIfHostedAsync(WorldDefinition world, CancellationToken cancellationToken)
    {
        // A world with no assigned servers has nothing to update.
        if (world.ServerIds.Count == 0)
        {
            return;
        }

        using var context = this.persistenceProvider.CreateNewContext();
        // All server definitions are loaded, then filtered in memory to those whose id is in the
        // world's server list.
        var own = (await context.GetAsync<GameServerDefinition>(cancellationToken).ConfigureAwait(false))
            .Where(d => world.ServerIds.Contains(d.ServerID)).ToList();
        if (own.Count == 0)
        {
            return;
        }

        // A non-finite multiplier falls back to 1.0, and finite ones are raised to at least 0.1.
        // For example, NaN gives 1.0, 0.05 gives 0.1 and 2.5 stays 2.5.
        var xp = double.IsFinite(world.ExperienceMultiplier)
            ? (float)Math.Max(0.1, world.ExperienceMultiplier) : 1.0f;
        var drop = double.IsFinite(world.DropMultiplier)
            ? (float)Math.Max(0.1, world.DropMultiplier) : 1.0f;
        var zen = double.IsFinite(world.ZenMultiplier)
            ? (float)Math.Max(0.1, world.ZenMultiplier) : 1.0f;

        // Only the experience rate is stored on the server definitions; drop and zen go to the
        // rate store below.
        foreach (var server in own)
        {
            server.ExperienceRate = xp;
        }
        // Saved before the rate store is touched, so a failed save leaves the drop and zen rates
        // unchanged.
        _ = await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

        var store = GameServerRateStore.OpenDefault();
        foreach (var server in own)
        {
            // Each hosted server id receives the same drop and zen values.
            store.SetRates(server.ServerID, drop, zen);
        }
    }
}
