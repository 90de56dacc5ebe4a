namespace RENVOLOR.Persistence;

/// <summary>
/// A persistence context provider whose database is created and migrated by the server.
/// </summary>
public interface IMigratableDatabaseContextProvider : IPersistenceContextProvider
{
    /// <summary>
    /// Determines whether the database can be reached with the configured connection.
    /// </summary>
    Task<bool> CanConnectToDatabaseAsync(CancellationToken cancellationToken);
}
