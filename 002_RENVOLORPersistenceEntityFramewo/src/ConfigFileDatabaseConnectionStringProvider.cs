namespace RENVOLOR.Persistence.EntityFramework;

using Npgsql;
using RENVOLOR.Interfaces;

/// <summary>
/// Takes the database connection from the host settings file (<see cref="HostSettingsStore"/>);
/// every context type gets the same database.
/// </summary>
public class ConfigFileDatabaseConnectionStringProvider : IDatabaseConnectionStringProvider
{
    private readonly string _connectionString;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigFileDatabaseConnectionStringProvider"/> class
    /// with the settings file of the application base directory.
    /// </summary>
    public ConfigFileDatabaseConnectionStringProvider()
        : this(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigFileDatabaseConnectionStringProvider"/> class.
    /// </summary>
    /// <param name="settingsPath">The path of the settings file.</param>
    public ConfigFileDatabaseConnectionStringProvider(string settingsPath)
        : this(HostSettingsStore.TryLoad(settingsPath) ?? new HostSettings())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigFileDatabaseConnectionStringProvider"/> class.
    /// </summary>
    /// <param name="settings">The host settings.</param>
    public ConfigFileDatabaseConnectionStringProvider(HostSettings settings)
    {
        _connectionString = new NpgsqlConnectionStringBuilder
        {
            Host = settings.DatabaseHost,
            Port = settings.DatabasePort,
            Database = settings.DatabaseName,
            Username = settings.DatabaseUser,
            Password = settings.DatabasePassword,
        }.ConnectionString;
    }

    /// <inheritdoc />
    public string GetConnectionString(Type contextType) => _connectionString;
}
