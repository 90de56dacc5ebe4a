namespace RENVOLOR.Persistence;

/// <summary>
/// Additional persistence capabilities that belong specifically to configuration data.
/// </summary>
public interface IConfigurationContext : IContext
{
    /// <summary>
    /// Returns the default game configuration id using this context's database connection information.
    /// </summary>
    public ValueTask<Guid?> GetDefaultGameConfigurationIdAsync(CancellationToken cancellationToken);
}
