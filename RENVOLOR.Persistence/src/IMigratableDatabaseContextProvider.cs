namespace RENVOLOR.Persistence;

/// <summary>
/// A persistence context provider whose database is created and migrated by the server.
/// </summary>
public interface IMigratableDatabaseContextProvider : IPersistenceContextProvider
{
    /// <summary>
    /// Determines whether the database can be reached with the configured connection.
    /// </summary>
    Task<bool> CanConnectToDatabaseAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Determines whether the database exists.
    /// </summary>
    Task<bool> DatabaseExistsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Determines whether all updates of the database schema are applied.
    /// </summary>
    Task<bool> IsDatabaseUpToDateAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates the database if needed and applies all pending updates of its schema.
    /// </summary>
    Task ApplyAllPendingUpdatesAsync(CancellationToken cancellationToken = default);
}
