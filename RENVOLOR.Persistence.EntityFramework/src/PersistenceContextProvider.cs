namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.EntityFramework.TypedContexts;

/// <summary>
/// Provides the contexts on the PostgreSQL database of the <see cref="ConnectionConfigurator"/>,
/// and creates and updates its schema.
/// </summary>
public class PersistenceContextProvider : IMigratableDatabaseContextProvider
{
    /// <summary>
    /// The typed contexts by the entity class they edit.
    /// </summary>
    private static readonly Dictionary<Type, Func<DbContext>> TypedContexts = new()
    {
        { typeof(Model.CastleSiegeGuildRegistration), () => new CastleSiegeGuildRegistrationTypedContext() },
        { typeof(Model.CastleSiegePendingReward), () => new CastleSiegePendingRewardTypedContext() },
        { typeof(Model.CrywolfData), () => new CrywolfDataTypedContext() },
        { typeof(Model.GensAbuse), () => new GensAbuseTypedContext() },
        { typeof(Model.GensMember), () => new GensMemberTypedContext() },
        { typeof(Model.MiniGameRankingEntry), () => new MiniGameRankingEntryTypedContext() },
        { typeof(Model.PlugInConfiguration), () => new PlugInConfigurationTypedContext() },
        { typeof(Model.SystemConfiguration), () => new SystemConfigurationTypedContext() },
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="PersistenceContextProvider"/> class.
    /// </summary>
    /// <param name="connectionStringProvider">The provider of the connection string; without one, the host settings file is used.</param>
    public PersistenceContextProvider(IDatabaseConnectionStringProvider? connectionStringProvider = null)
    {
        if (connectionStringProvider is not null)
        {
            ConnectionConfigurator.Initialize(connectionStringProvider);
        }
        else if (!ConnectionConfigurator.IsInitialized)
        {
            ConnectionConfigurator.Initialize(new ConfigFileDatabaseConnectionStringProvider());
        }

        this.RepositoryProvider = new RepositoryProvider(this);
    }

    /// <inheritdoc />
    public IRepositoryProvider RepositoryProvider { get; }

    /// <inheritdoc />
    public IContext CreateNewContext() => new EntityFrameworkContextBase(new EntityDataContext());

    /// <inheritdoc />
    public IContext CreateNewContext(GameConfiguration gameConfiguration) => new EntityFrameworkContextBase(new EntityDataContext(), gameConfiguration);

    /// <inheritdoc />
    public IConfigurationContext CreateNewConfigurationContext() => new ConfigurationContext(new EntityDataContext());

    /// <inheritdoc />
    public IContext CreateNewTradeContext() => new EntityFrameworkContextBase(new TradeContext());

    /// <inheritdoc />
    public IPlayerContext CreateNewPlayerContext(GameConfiguration gameConfiguration) => new PlayerContext(new EntityDataContext(), gameConfiguration);

    /// <inheritdoc />
    public IFriendServerContext CreateNewFriendServerContext() => new FriendServerContext(new EntityDataContext());

    /// <inheritdoc />
    public IGuildServerContext CreateNewGuildContext() => new GuildServerContext(new EntityDataContext());

    /// <inheritdoc />
    public IContext CreateNewTypedContext(Type editType, bool useCache, GameConfiguration? gameConfiguration = null)
    {
        var modelType = EntityFrameworkContextBase.GetModelType(editType);
        var context = TypedContexts.TryGetValue(modelType, out var create) ? create() : new EntityDataContext();
        return new EntityFrameworkContextBase(context, gameConfiguration);
    }

    /// <summary>
    /// Determines whether the database answers.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Whether a connection to the database can be opened.</returns>
    public async Task<bool> CanConnectToDatabaseAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new EntityDataContext();
        return await context.Database.CanConnectAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Determines whether the database exists and holds the schema.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Whether the database has its tables.</returns>
    public async Task<bool> DatabaseExistsAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new EntityDataContext();
        var creator = context.GetService<IRelationalDatabaseCreator>();
        return await creator.ExistsAsync(cancellationToken).ConfigureAwait(false)
               && await creator.HasTablesAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Determines whether every migration has been applied to the database.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Whether no migration is pending.</returns>
    public async Task<bool> IsDatabaseUpToDateAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new EntityDataContext();
        return !(await context.Database.GetPendingMigrationsAsync(cancellationToken).ConfigureAwait(false)).Any();
    }

    /// <summary>
    /// Brings the database up to date. An empty database, or one which does not exist yet, gets the
    /// schema of the model and every migration is recorded as applied; an existing one gets the
    /// migrations it is missing.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    public async Task ApplyAllPendingUpdatesAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new EntityDataContext();
        var creator = context.GetService<IRelationalDatabaseCreator>();
        if (!await creator.ExistsAsync(cancellationToken).ConfigureAwait(false))
        {
            await creator.CreateAsync(cancellationToken).ConfigureAwait(false);
        }

        if (await creator.HasTablesAsync(cancellationToken).ConfigureAwait(false))
        {
            await context.Database.MigrateAsync(cancellationToken).ConfigureAwait(false);
            return;
        }

        var strategy = context.Database.CreateExecutionStrategy();
        await strategy.ExecuteAsync(async () =>
        {
            await using var transaction = await context.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false);
            await creator.CreateTablesAsync(cancellationToken).ConfigureAwait(false);
            var historyRepository = context.GetService<IHistoryRepository>();
            await context.Database.ExecuteSqlRawAsync(historyRepository.GetCreateIfNotExistsScript(), cancellationToken).ConfigureAwait(false);
            var productVersion = typeof(DbContext).Assembly.GetName().Version?.ToString() ?? string.Empty;
            foreach (var migrationId in context.Database.GetMigrations())
            {
                await context.Database.ExecuteSqlAsync(
                    $"INSERT INTO \"__EFMigrationsHistory\" (\"MigrationId\", \"ProductVersion\") VALUES ({migrationId}, {productVersion})",
                    cancellationToken).ConfigureAwait(false);
            }

            await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }
}
