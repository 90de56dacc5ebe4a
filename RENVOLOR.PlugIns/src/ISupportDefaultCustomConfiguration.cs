namespace RENVOLOR.PlugIns;

/// <summary>
/// A plug-in with a custom configuration which can create its default configuration.
/// </summary>
public interface ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Creates the default configuration.
    /// </summary>
    /// <returns>The default configuration.</returns>
    object? CreateDefaultConfig();
}
