namespace RENVOLOR.Persistence.EntityFramework;

using Npgsql;
using RENVOLOR.Interfaces;

/// <summary>
/// Takes the database connection from the host settings file (<see cref="HostSettingsStore"/>);
/// every context type gets the same database, but the admin panel's, whose accounts are the host's: a season
/// instance's database ("…_s9", "…_arena") has them in the shared one (<see cref="RenvolorSeasonInstance.SharedDatabaseName"/>).
/// </summary>
public class ConfigFileDatabaseConnectionStringProvider : IDatabaseConnectionStringProvider
{
    private readonly string _connectionString;
    private readonly string _adminConnectionString;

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
        // The admin accounts are the host's: a season instance's panel keeps them in the shared database.
        _adminConnectionString = new NpgsqlConnectionStringBuilder(_connectionString) { Database = RenvolorSeasonInstance.SharedDatabaseName(settings.DatabaseName) }.ConnectionString;
    }

    /// <inheritdoc />
    public string GetConnectionString(Type contextType) => contextType == typeof(AdminAuth.AdminPanelContext) ? _adminConnectionString : _connectionString;
}
