namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;

/// <summary>
/// Provides the database connection string for a context type.
/// </summary>
public interface IDatabaseConnectionStringProvider
{
    /// <summary>
    /// Gets the connection string for the context of the given type.
    /// </summary>
    /// <param name="contextType">Type of the database context.</param>
    /// <returns>The connection string.</returns>
    string GetConnectionString(Type contextType);
}

/// <summary>
/// Configures the database connection of the contexts of this assembly with the connection string
/// of the provider it has been initialized with.
/// </summary>
public static class ConnectionConfigurator
{
    private static IDatabaseConnectionStringProvider? _provider;

    /// <summary>
    /// Gets a value indicating whether a connection string provider has been set.
    /// </summary>
    public static bool IsInitialized => _provider is not null;

    /// <summary>
    /// Sets the provider of the connection strings.
    /// </summary>
    /// <param name="provider">The provider.</param>
    public static void Initialize(IDatabaseConnectionStringProvider provider)
    {
        _provider = provider;
    }

    /// <summary>
    /// Gets the connection string for the context type.
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    /// <returns>The connection string.</returns>
    public static string GetConnectionString<TContext>()
        where TContext : DbContext
        => GetConnectionString(typeof(TContext));

    /// <summary>
    /// Gets the connection string for the context type.
    /// </summary>
    /// <param name="contextType">The type of the context.</param>
    /// <returns>The connection string.</returns>
    public static string GetConnectionString(Type contextType)
        => (_provider ?? throw new InvalidOperationException("The ConnectionConfigurator is not initialized."))
            .GetConnectionString(contextType);

    /// <summary>
    /// Lets the context use PostgreSQL with the connection string of its type, unless its options
    /// are already configured.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="optionsBuilder">The options builder of the context.</param>
    public static void Configure(DbContext context, DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
        {
            optionsBuilder.UseNpgsql(GetConnectionString(context.GetType()));
        }
    }
}
