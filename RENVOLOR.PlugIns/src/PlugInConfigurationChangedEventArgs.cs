namespace RENVOLOR.PlugIns;

/// <summary>
/// Event arguments about a changed configuration of a plug-in.
/// </summary>
public class PlugInConfigurationChangedEventArgs : PlugInEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInConfigurationChangedEventArgs"/> class.
    /// </summary>
    /// <param name="plugInType">The type of the plug-in.</param>
    /// <param name="configuration">The changed configuration.</param>
    public PlugInConfigurationChangedEventArgs(Type plugInType, PlugInConfiguration configuration)
        : base(plugInType)
    {
        this.Configuration = configuration;
    }

    /// <summary>
    /// Gets the changed configuration.
    /// </summary>
    public PlugInConfiguration Configuration { get; }
}
