namespace RENVOLOR.Persistence;

/// <summary>
/// A context which supports editing configuration data.
/// </summary>
public interface IConfigurationEditContext
{
    /// <summary>
    /// Begins an edit of the configuration data.
    /// </summary>
    public ValueTask BeginConfigurationEditAsync(CancellationToken cancellationToken);
}
