namespace RENVOLOR.Startup;

using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

/// <summary>
/// The database of the server: created and migrated, filled with the initial data while it is empty,
/// and the game configuration loaded from it.
/// </summary>
public sealed partial class ServerHost
{
    /// <summary>Gets the persistence context provider, once the database is prepared.</summary>
    public PersistenceContextProvider? PersistenceContextProvider { get; private set; }

    /// <summary>Gets the data source of the game configuration, once it is loaded.</summary>
    public GameConfigurationDataSource? ConfigurationSource { get; private set; }

    /// <summary>Gets the game configuration, once it is loaded.</summary>
    public GameConfiguration? Configuration { get; private set; }

    /// <summary>
    /// Lets the server program share the login tickets with the other instances through the shared database, and a
    /// season instance take the accounts from there.
    /// </summary>
    /// <param name="options">The start options.</param>
    /// <param name="settings">The host settings, with the instance's database name.</param>
    public static void UseSharedStores(ServerStartOptions options, HostSettings settings)
    {
        var shared = new ConfigFileDatabaseConnectionStringProvider(settings).GetConnectionString(typeof(RENVOLOR.Persistence.EntityFramework.AdminAuth.AdminPanelContext));
        SharedLoginTicketStore.Current = new PostgresSharedLoginTicketStore(shared);
        SharedAccountStore.Current = options.Season == RenvolorSeasonInstance.SeasonSix ? null : new PostgresSharedAccountStore(shared);
    }

    partial void AddDatabaseSteps(List<Func<CancellationToken, Task>> steps) => steps.Add(this.InitializeDatabaseAsync);

    private async Task InitializeDatabaseAsync(CancellationToken cancellationToken)
    {
        var connections = new ConfigFileDatabaseConnectionStringProvider(this.Settings);
        var persistence = new PersistenceContextProvider(connections);
        this.PersistenceContextProvider = persistence;
        ItemSerials.Configure(new PostgresItemSerialDatabase(connections.GetConnectionString(typeof(ItemSerials))));

        // The arena's points, ratings and schedules are shared by the servers of every season, in the shared database
        // (the season six one), which the provider gives the admin accounts.
        ArenaShared.Current = new PostgresArenaShared(connections.GetConnectionString(typeof(RENVOLOR.Persistence.EntityFramework.AdminAuth.AdminPanelContext)));
        var exists = await persistence.DatabaseExistsAsync(cancellationToken).ConfigureAwait(false);
        if (!exists || !await this.HasConfigurationAsync(persistence, cancellationToken).ConfigureAwait(false))
        {
            this.Print($"The database '{this.Settings.DatabaseName}' is getting (re-)initialized...");
            await persistence.ApplyAllPendingUpdatesAsync(cancellationToken).ConfigureAwait(false);
            await new DataInitialization(persistence, this._loggerFactory).CreateInitialDataAsync(1, false).ConfigureAwait(false);
            this.Print("...initialization finished.");
        }
        else if (!await persistence.IsDatabaseUpToDateAsync(cancellationToken).ConfigureAwait(false))
        {
            this._logger.LogInformation("The database '{Database}' gets its pending updates.", this.Settings.DatabaseName);
            await persistence.ApplyAllPendingUpdatesAsync(cancellationToken).ConfigureAwait(false);
        }

        this.ConfigurationSource = new GameConfigurationDataSource(this._loggerFactory.CreateLogger<GameConfigurationDataSource>(), persistence);
        this.Configuration = await this.ConfigurationSource.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewConfigurationContext();
        var connectServer = (await context.GetAsync<ConnectServerDefinition>(cancellationToken).ConfigureAwait(false)).FirstOrDefault();
        this._connectServerMaximumConnections = connectServer?.MaxConnections ?? 0;
    }

    private async Task<bool> HasConfigurationAsync(PersistenceContextProvider persistence, CancellationToken cancellationToken)
    {
        using var context = persistence.CreateNewConfigurationContext();
        return (await context.GetAsync<GameConfiguration>(cancellationToken).ConfigureAwait(false)).Any();
    }
}
