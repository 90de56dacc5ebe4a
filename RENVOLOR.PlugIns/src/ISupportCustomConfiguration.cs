namespace RENVOLOR.PlugIns;

/// <summary>
/// A plug-in with a custom configuration, which is stored as JSON in <see cref="PlugInConfiguration.CustomConfiguration"/>
/// and set by the <see cref="PlugInManager"/>.
/// </summary>
/// <typeparam name="T">The type of the configuration.</typeparam>
public interface ISupportCustomConfiguration<T>
{
    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    T? Configuration { get; set; }
}
