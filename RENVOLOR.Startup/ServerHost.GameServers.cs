namespace RENVOLOR.Startup;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.PlugIns;
using EventPublisher = RENVOLOR.GameServer.EventPublisher;
using GameServer = RENVOLOR.GameServer.GameServer;
using GuildServer = RENVOLOR.GameServer.GuildServer;

/// <summary>
/// The game servers of the game configuration, one for each server definition, on the port of its
/// endpoint plus the season's offset, and listed by the connect server.
/// </summary>
public sealed partial class ServerHost
{
    /// <summary>Gets the plug-in manager of the game servers, once they are created.</summary>
    public PlugInManager? PlugInManager { get; private set; }

    partial void AddGameServerSteps(List<Func<CancellationToken, Task>> steps) => steps.Add(this.CreateGameServersAsync);

    private async Task CreateGameServersAsync(CancellationToken cancellationToken)
    {
        var configuration = this.Configuration ?? throw new InvalidOperationException("The game configuration is not loaded.");
        var persistence = this.PersistenceContextProvider!;
        var services = this.CreatePlugInServices(configuration);
        var plugInManager = new PlugInManager(configuration.PlugInConfigurations, this._loggerFactory, services);
        plugInManager.CustomConfigReferenceHandler = new ConfigurationReferenceHandler(this.ConfigurationSource!);
        plugInManager.DiscoverAndRegisterPlugIns();
        this.PlugInManager = plugInManager;
        configuration = await this.InstallPlugInConfigurationsAsync(configuration, services, cancellationToken).ConfigureAwait(false);
        configuration = await this.ApplyMandatoryUpdatesAsync(configuration, cancellationToken).ConfigureAwait(false);
        foreach (var plugInConfiguration in configuration.PlugInConfigurations)
        {
            plugInManager.ConfigurePlugIn(plugInConfiguration.TypeId, plugInConfiguration);
        }

        using var context = persistence.CreateNewConfigurationContext();
        var definitions = (await context.GetAsync<GameServerDefinition>(cancellationToken).ConfigureAwait(false)).OrderBy(d => d.ServerID).ToList();
        var offset = RenvolorSeasonInstance.PortOffsetFor(this.Options.Season);
        var guildServer = new GuildServer(persistence, () => this.GameServers.Values.OfType<IGameServerContextProvider>().Select(server => server.Context));
        var eventPublisher = new EventPublisher(this._loggerFactory.CreateLogger<EventPublisher>());
        foreach (var definition in definitions)
        {
            var endpoint = definition.Endpoints.FirstOrDefault();
            if (endpoint is null)
            {
                continue;
            }

            var gameContext = new GameServerContext(definition.ServerID, definition.ServerConfiguration ?? new GameServerConfiguration(), configuration, persistence, plugInManager, this._loggerFactory, guildServer, eventPublisher)
            {
                JoinRequirements = definition.JoinRequirements,
                PvpEnabled = definition.PvpEnabled,
                ServerTimeZone = HostSettings.ResolveTimeZone(this.Settings.TimeZoneId),
            };
            var gameServer = new GameServer(
                definition.ServerID,
                definition.Description,
                endpoint.NetworkPort + offset,
                definition.ServerConfiguration?.MaximumPlayers ?? 0,
                gameContext,
                this.Address.Get,
                this.LoginServer,
                this._loggerFactory);
            this.AddGameServer(gameServer);
        }
    }

    /// <summary>
    /// Applies the mandatory configuration updates which the database lacks; the others wait for the admin panel.
    /// </summary>
    /// <returns>The game configuration, reloaded when an update was applied.</returns>
    private async Task<GameConfiguration> ApplyMandatoryUpdatesAsync(GameConfiguration configuration, CancellationToken cancellationToken)
    {
        var updates = new DataUpdateService(this.PersistenceContextProvider!, this.PlugInManager!, this._loggerFactory.CreateLogger<DataUpdateService>());
        var mandatory = (await updates.DetermineAvailableUpdatesAsync().ConfigureAwait(false)).Where(update => update.IsMandatory).ToList();
        if (mandatory.Count == 0)
        {
            return configuration;
        }

        await updates.ApplyUpdatesAsync(mandatory).ConfigureAwait(false);
        await this.ConfigurationSource!.InvalidateAsync().ConfigureAwait(false);
        return this.Configuration = await this.ConfigurationSource.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Stores a configuration for each known plug-in which has none yet, active as the plug-in manager treats it
    /// without one and with its default settings (of the plug-in made from the services), so that the admin panel's pages
    /// can configure the plug-in; before the mandatory updates, which change stored settings only.
    /// </summary>
    /// <returns>The game configuration, reloaded when configurations were added.</returns>
    private async Task<GameConfiguration> InstallPlugInConfigurationsAsync(GameConfiguration configuration, IServiceProvider services, CancellationToken cancellationToken)
    {
        using var context = this.PersistenceContextProvider!.CreateNewConfigurationContext();
        var stored = (await context.GetAsync<GameConfiguration>(cancellationToken).ConfigureAwait(false)).First();
        var missing = this.PlugInManager!.KnownPlugInTypes.DistinctBy(type => type.GUID).Where(type => stored.PlugInConfigurations.All(c => c.TypeId != type.GUID)).ToList();
        if (missing.Count == 0)
        {
            return configuration;
        }

        foreach (var type in missing)
        {
            var plugInConfiguration = context.CreateNew<PlugInConfiguration>();
            plugInConfiguration.TypeId = type.GUID;
            plugInConfiguration.IsActive = !typeof(IDisabledByDefault).IsAssignableFrom(type);
            if (typeof(ISupportDefaultCustomConfiguration).IsAssignableFrom(type))
            {
                plugInConfiguration.SetConfiguration(((ISupportDefaultCustomConfiguration)ActivatorUtilities.CreateInstance(services, type)).CreateDefaultConfig());
            }

            stored.PlugInConfigurations.Add(plugInConfiguration);
        }

        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        await this.ConfigurationSource!.InvalidateAsync().ConfigureAwait(false);
        return this.Configuration = await this.ConfigurationSource.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates the services from which the plug-ins are created: what this host holds.
    /// </summary>
    private IServiceProvider CreatePlugInServices(GameConfiguration configuration)
    {
        var services = new ServiceCollection();
        services.AddSingleton(this._loggerFactory);
        services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
        services.AddSingleton<IPersistenceContextProvider>(this.PersistenceContextProvider!);
        if (this.PersistenceContextProvider is IMigratableDatabaseContextProvider migratable)
        {
            services.AddSingleton(migratable);
        }

        services.AddSingleton<IDataSource<GameConfiguration>>(this.ConfigurationSource!);
        services.AddSingleton(configuration);
        services.AddSingleton<IServerProvider>(this);
        services.AddSingleton<ILoginServer>(this.LoginServer);
        services.AddSingleton(TimeProvider.System);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Resolves the references of the plug-ins' custom configurations (e.g. the NPC of an NPC talk plug-in) to the
    /// objects of the game configuration; the configuration is loaded again first when the admin panel dropped it
    /// after a change.
    /// </summary>
    private sealed class ConfigurationReferenceHandler(IDataSource<GameConfiguration> source) : ByDataSourceReferenceHandler(source)
    {
        /// <inheritdoc />
        protected override object? ResolveUnknownReference(string referenceId)
        {
            source.GetOwnerAsync().AsTask().GetAwaiter().GetResult();
            return base.ResolveUnknownReference(referenceId);
        }
    }
}
